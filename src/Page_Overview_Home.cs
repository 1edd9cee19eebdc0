/*
 * Shows the current team on the home page: each opening rebuilds the slot sprites and a
 * slot-to-character map from saved team and progression data, then fades the page in.
 * Spin-position messages pick a slot from that map, which drives the stats panel and the empty or
 * filled slot panels. The selected character is handed to the detail page when the player opens
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public sealed class Page_Overview_Home : BaseNavigationPage
{
    private CanvasGroup _canvasGroup;
    public Transform TempUcon;

    public SpriteRenderer[] CharacterSprites;

    /// <summary>
    /// Keyed by team slot ID; rebuilt on every appear, so it only reflects the team shown most
    /// recently.
    /// </summary>
    private Dictionary<int, ModelData_Character> _teamCharacters;

    public Sprite EmptyCharacterSlotSprite;
    public RectTransform FullCharacterSlotPanel;
    public RectTransform EmptyCharacterSlotPanel;

    private Panel_CharacterStats _panelCharacterStats;

    public TextMeshProUGUI CurrentTeamNumberText;
    private ModelData_Character _currentSelectedCharacter;

    protected override void OnAwake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _panelCharacterStats = GetComponent<Panel_CharacterStats>();
        // Registered once per page instance, so slot selection follows the spinner even while the
        // page is hidden.
        Messenger.AddListener<GenericMessage>(Constants.Messages.Interface_3DSpin_PositionUpdated.ToString(), Interface_3DSpin_PositionUpdated);
    }

    public override void PanelTransition_OnAppear()
    {
        base.PanelTransition_OnAppear();

        // The team is built before the fade starts, so sprites and stats are already set when the
        // page becomes visible.
        SetTeamMembers();
        _canvasGroup.alpha = 0;
        _canvasGroup.DOFade(1, 0.3f).OnComplete(delegate
        { Reg.Instance.NavigationPageIsTweening = false; Reg.Instance.CurrentNavigationPageOpen = transform; });
    }

    public override void PanelTransition_OnHide(Transform panelToShow)
    {
        base.PanelTransition_OnHide(panelToShow);
        _canvasGroup.DOFade(0, 0.3f).OnComplete(delegate
        {
            // Alpha is put back to 1 after the fade-out, so the hidden page is not left invisible.
            _canvasGroup.alpha = 1;
            // The next page appears only after this fade has finished.
            panelToShow.GetComponent<BaseNavigationPage>().PanelTransition_OnAppear();
            gameObject.SetActive(false);
         });
    }

    private void SetTeamMembers()
    {
        for (var i = 0; i < CharacterSprites.Length; i++)
        {
            // Every slot is first reset to the empty sprite, so slots with no team member in this
            // team keep no old art.
            CharacterSprites[i].sprite = EmptyCharacterSlotSprite;
        }

        _teamCharacters = new Dictionary<int, ModelData_Character>();
        var models = DatabaseManager.Instance.GetAllCharacters();
        CurrentTeamNumberText.text = "Team #" + (Reg.Instance.CurrentTeamNumberOpenOnHomepage + 1);

        // The text above shows the zero-based team number plus one, so team 0 reads "Team #1".
        // Members are ordered by slot, and SlotID must be a valid CharacterSprites index. A
        // repeated SlotID makes the Add below throw.
        foreach (var teamMember in Reg.Instance.CharacterTeams.Where(q => q.TeamID ==Reg.Instance.CurrentTeamNumberOpenOnHomepage).OrderBy(q=>q.SlotID))
        {
            var characterProgress =
                Reg.Instance.CharacterProgression.FirstOrDefault(
                    q => q.CharacterSaveKey == teamMember.CharacterSaveKey);
            // The save key leads to the progression record, and its CharacterID leads to the
            // static model.
            var characterModel = models.FirstOrDefault(q => q.CharacterID == characterProgress.CharacterID);

            ModelData_Character character = new ModelData_Character
            {
                CharacterModel = characterModel,
                CharacterSaveKey = teamMember.CharacterSaveKey,
                ExperienceGained = characterProgress.ExperienceGained,
                AttackSocketPower = characterProgress.AttackSocketPower,
                DefenceSocketPower = characterProgress.DefenceSocketPower,
                HealthSocketPower = characterProgress.HealthSocketPower,
                SkillLevel = characterProgress.SkillLevel,
                CharacterLevel = AttributeBodyMath.GetLevelFromExperience(characterProgress.ExperienceGained, characterModel.EvolutionLevel, characterModel.MaxLevel),
                NumberOfSocketsUsed = characterProgress.NumberOfSocketsUsed
            };

            CharacterSprites[teamMember.SlotID].SetSprite("character_sprite_" + character.CharacterModel.SpriteIndex);
            _teamCharacters.Add(teamMember.SlotID, character);
        }

        // When the team has no members, this is null, and null is also passed to the stats panel.
        _currentSelectedCharacter = _teamCharacters.FirstOrDefault().Value;
        _panelCharacterStats.SetCharacter(_teamCharacters.FirstOrDefault().Value);
    }

    private void Interface_3DSpin_PositionUpdated(GenericMessage message)
    {
        var position = message.IntValue;
        // Spinner positions 2 and 3 map to the opposite slots. For example, message 2 selects the
        // character in slot 3.
        if (position == 2)
        {
            position = 3;
        }
        else if (position == 3)
        {
            position = 2;
        }

        var slotEntry = _teamCharacters.FirstOrDefault(q => q.Key == position);

        // A missing key gives a default entry with a null Value, so it counts as an empty slot.
        if (slotEntry.Value == null)
        {
            _currentSelectedCharacter = null;
            EmptyCharacterSlotPanel.gameObject.SetActive(true);
            FullCharacterSlotPanel.gameObject.SetActive(false);
        }
        else
        {
            _currentSelectedCharacter = slotEntry.Value;
            _panelCharacterStats.SetCharacter(slotEntry.Value);
            EmptyCharacterSlotPanel.gameObject.SetActive(false);
            FullCharacterSlotPanel.gameObject.SetActive(true);
        }
    }

    public void OnClick_GoToTeam()
    {
        MenuScene_InterfaceManager.Instance.RequestNavigationPage(
            MenuScene_InterfaceManager.Instance.Page_Lab_SetupTeam);
    }
    public void OnClick_GoToCharacter()
    {
        // This can be null if the last spin landed on an empty slot.
        MenuScene_InterfaceManager.Instance.Page_Characters_CharacterDetail.GetComponent<Page_Characters_CharacterDetail>().SetCharacter(_currentSelectedCharacter);
        MenuScene_InterfaceManager.Instance.RequestNavigationPage(
            MenuScene_InterfaceManager.Instance.Page_Characters_CharacterDetail);
    }
}
