/*
 * Drives a horizontally paged view of six team panels, plus an overview strip that shows the page
 * number and the summed health, attack and defence of the team on that page. Start places the
 * panels 800 units apart and builds their slots. The arrow buttons slide every panel by one page
 * width and keep _currentPanelIndex in step. Reg.Instance.NavigationPageIsTweening is set when a
 * slide starts and cleared by the tween callbacks, and each handler here returns early while it is
 * set. Team membership lives in Reg.Instance.CharacterTeams, where an entry's TeamID equals its
 * panel index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class List_Team : MonoBehaviour
{
    public Transform ListTeamCompactPrefab;
    public TextMeshProUGUI PageNumber;
    public TextMeshProUGUI Attribute_Health;
    public TextMeshProUGUI Attribute_Attack;
    public TextMeshProUGUI Attribute_Defence;
    public CanvasGroup ButtonStartLevelButtonCanvasGroup;
    public CanvasGroup ButtonClearTeamCanvasGroup;
    public Transform ReturnPage;
    private List<Transform> _teamLists;
    /// <summary>
    /// Zero-based index of the panel on screen, from 0 to 5; it is also the TeamID that is read and
    /// cleared.
    /// </summary>
    private int _currentPanelIndex;

    private void Start()
    {
        _teamLists = new List<Transform>();
        for (int i = 0; i < 6; i++)
        {
            Transform teamPanel = Instantiate(ListTeamCompactPrefab, transform.position, Quaternion.identity);
            teamPanel.SetParent(transform, false);
            teamPanel.GetComponent<RectTransform>().localPosition = Vector2.zero;

            var rectTransFormOfPanel = teamPanel.GetComponent<RectTransform>();
            var listTeamComponent = teamPanel.GetComponent<ListItem_Team>();
            listTeamComponent.SetTeamNumber(i);
            // Panel i starts at x = 800 * i, so panel 0 is on screen and panel 3 sits at 2400;
            // each page move shifts every panel by 800 to bring the next one to x = 0.
            rectTransFormOfPanel.anchoredPosition = new Vector3(800 * i, rectTransFormOfPanel.anchoredPosition.y);
            teamPanel.gameObject.SetActive(true);
            _teamLists.Add(teamPanel);

            listTeamComponent.GenerateTeamSlots(ReturnPage);
        }

        UpdateOverviewPanel();
    }

    public void Button_ArrowRight()
    {
        if (Reg.Instance.NavigationPageIsTweening)
            return;

        // The view only moves when another panel exists to the right, so pressing the arrow at
        // index 5 does nothing.
        if (_currentPanelIndex + 1 <= _teamLists.Count() - 1)
        {
            MasterAudio.PlaySound("ui_page_onAppear");
            Reg.Instance.NavigationPageIsTweening = true;
            _currentPanelIndex += 1;

            if (ButtonClearTeamCanvasGroup != null)
            {
                Button clearTeamButton = ButtonClearTeamCanvasGroup.gameObject.GetComponent<Button>();

                // Moving off panel 0 enables the clear-team button; the interactable check keeps
                // it from fading again on every later move.
                if (_currentPanelIndex > 0 && !clearTeamButton.interactable)
                {
                    ButtonClearTeamCanvasGroup.DOFade(1, .2f);
                    ButtonClearTeamCanvasGroup.gameObject.GetComponent<Button>().interactable = true;
                }
            }

            foreach (var team in _teamLists)
            {
                // SetRelative turns -800 into an offset from the current anchored X instead of an
                // absolute target. Every panel's callback clears the shared flag, so input unlocks
                // when the first tween finishes.
                team.GetComponent<RectTransform>()
                .DOAnchorPosX(-800, .5f)
                .SetRelative(true)
                .OnComplete(() =>
                {
                    Reg.Instance.NavigationPageIsTweening = false;
                });
            }

            UpdateOverviewPanel();
        }
    }

    public void Button_ArrowLeft()
    {
        if (Reg.Instance.NavigationPageIsTweening)
            return;

        if (_currentPanelIndex - 1 >= 0)
        {
            MasterAudio.PlaySound("ui_page_onAppear");
            Reg.Instance.NavigationPageIsTweening = true;
            _currentPanelIndex -= 1;

            if (ButtonClearTeamCanvasGroup != null)
            {
                Button clearTeamButton = ButtonClearTeamCanvasGroup.gameObject.GetComponent<Button>();

                // Coming back to panel 0 fades and disables the clear button again, mirroring what
                // the right arrow does.
                if (_currentPanelIndex == 0 && clearTeamButton.interactable)
                {
                    ButtonClearTeamCanvasGroup.DOFade(.5f, .2f);
                    ButtonClearTeamCanvasGroup.gameObject.GetComponent<Button>().interactable = false;
                }
            }

            foreach (var team in _teamLists)
            {
                team.GetComponent<RectTransform>()
                .DOAnchorPosX(800, .5f)
                .SetRelative(true)
                .OnComplete(() =>
                {
                    Reg.Instance.NavigationPageIsTweening = false;
                });
            }
            UpdateOverviewPanel();
        }
    }

    public void OnClick_ClearTeam()
    {
        if (Reg.Instance.NavigationPageIsTweening)
            return;

        var monstersInTeam = Reg.Instance.CharacterTeams.Where(q => q.TeamID == _currentPanelIndex);
        if (monstersInTeam.Any())
        {
            Reg.Instance.CharacterTeams.RemoveAll(q => q.TeamID == _currentPanelIndex);
        }


        // Switching each panel off and on makes its OnDisable and OnEnable handlers run again, so
        // the panels can redraw from the reduced team list.
        foreach (var teamPanel in _teamLists)
        {
            teamPanel.gameObject.SetActive(false);
            teamPanel.gameObject.SetActive(true);
        }
    }

    public void UpdateOverviewPanel()
    {
        PageNumber.text = "Party " + (_currentPanelIndex + 1) + "/6";

        int attributePowerHealth = 0;
        int attributePowerAttack = 0;
        int attributePowerDefence = 0;

        // An empty team disables the start button and leaves all totals at zero; the current team
        // numbers in Reg are only updated for a team that has members.
        var monsterInTeam = Reg.Instance.CharacterTeams.Where(q => q.TeamID == _currentPanelIndex);

        if (!monsterInTeam.Any())
        {
            // start level button - disabled
            if (ButtonStartLevelButtonCanvasGroup != null)
            {
                ButtonStartLevelButtonCanvasGroup.GetComponent<Button>().interactable = false;
                ButtonStartLevelButtonCanvasGroup.DOFade(.5f, .2f);
            }
        }
        else
        {
            Reg.Instance.CurrentTeamNumberOpenOnHomepage = _currentPanelIndex;
            Reg.Instance.CurrentTeamNumberOpen = _currentPanelIndex;

            // start level button - enabled
            if (ButtonStartLevelButtonCanvasGroup != null)
            {
                ButtonStartLevelButtonCanvasGroup.GetComponent<Button>().interactable = true;
                ButtonStartLevelButtonCanvasGroup.DOFade(1, .2f);
            }


            var allCharacters = DatabaseManager.Instance.GetAllCharacters();
            foreach (var characterKeyGuid in monsterInTeam)
            {
                // FirstOrDefault on the dictionary returns a pair whose value is 0 when a key is
                // missing, so an absent attribute adds nothing. Base and bonus values are summed:
                // health 120 plus bonus 30 adds 150 for that member.
                Dictionary<int, int> attributeValues = AttributeBodyMath.TryGetAttributes(characterKeyGuid.CharacterSaveKey, allCharacters);


                attributePowerHealth += attributeValues.FirstOrDefault(q => q.Key == Constants.Attributes.Health).Value;
                attributePowerHealth += attributeValues.FirstOrDefault(q => q.Key == Constants.Attributes.BonusHealth).Value;

                attributePowerAttack += attributeValues.FirstOrDefault(q => q.Key == Constants.Attributes.Attack).Value;
                attributePowerAttack += attributeValues.FirstOrDefault(q => q.Key == Constants.Attributes.BonusAttack).Value;

                attributePowerDefence += attributeValues.FirstOrDefault(q => q.Key == Constants.Attributes.Defence).Value;
                attributePowerDefence += attributeValues.FirstOrDefault(q => q.Key == Constants.Attributes.BonusDefence).Value;
            }
        }


        Attribute_Health.text = attributePowerHealth.ToString();
        Attribute_Attack.text = attributePowerAttack.ToString();
        Attribute_Defence.text = attributePowerDefence.ToString();
    }
}
