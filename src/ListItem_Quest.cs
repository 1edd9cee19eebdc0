/*
 * Shows one quest row in a campaign's quest list. SetQuest fills in the name, floor count, cleared
 * marker and per-element enemy counts, then builds the energy cost label; only cleared quests cost
 * energy, and uncleared ones show as free. The row listens for Player_Energy_Refreshed to redraw
 * the cost and removes that listener in OnDestroy. A click plays a punch tween, then either opens
 * the spend-prism energy modal or stores the quest in Reg.Instance.CurrentQuest and opens team
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;

public class ListItem_Quest : MonoBehaviour
{
    public Transform FolderQuestCleared;
    /// <summary>
    /// Public, but Awake overwrites it with the "Text_Stats" child's component.
    /// </summary>
    public TextMeshProUGUI _questStatsText;
    public TextMeshProUGUI[] QuestMonsterElements;
    public TextMeshProUGUI EnergyCostText;

    private Button _panelButton;
    private Model_Campaign_Quest _assignedQuest;
    private int _questEnergyCost = 0;
    private TextMeshProUGUI _questNameText;
    private bool _questCleared = false;

    // Use this for initialization
    void Awake()
    {
        _questNameText = transform.FindChild("Text_Name").GetComponent<TextMeshProUGUI>();
        _questStatsText = transform.FindChild("Text_Stats").GetComponent<TextMeshProUGUI>();
        _panelButton = GetComponent<Button>();

        // Added here and removed in OnDestroy, so a destroyed row stops receiving energy updates.
        Messenger.AddListener<GenericMessage>(Constants.Messages.Player_Energy_Refreshed.ToString(), Player_Energy_Refreshed);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<GenericMessage>(Constants.Messages.Player_Energy_Refreshed.ToString(), Player_Energy_Refreshed);
    }

    /// <summary>
    /// Set quest and update the label
    /// </summary>
    public void SetQuest(Model_Campaign currentCampaign, Model_Campaign_Quest quest)
    {      
        List<Model_Character> allMonsters = DatabaseManager.Instance.GetAllCharacters();
        _assignedQuest = quest;
        // For example, campaign 2, quest 5 named "Cave" gives "2-5. Cave".
        _questNameText.text = currentCampaign.CampaignID + "-" + quest.QuestID + ". " + _assignedQuest.Name;
        _questStatsText.text = "Floors: " + quest.QuestFloors.Count;

        // SetQuest only ever turns the marker on and sets the flag to cleared; it never hides the
        // marker or resets the flag.
        if (Reg.Instance.QuestProgression.Any(q => q.QuestSaveKey == quest.QuestSaveKey))
        {
            FolderQuestCleared.gameObject.SetActive(true);
            _questCleared = true;           
        }

        int fireCount = 0;
        int earthCount = 0;
        int waterCount = 0;
        int lightCount = 0;

        // Counts every enemy on every floor, so a monster appearing on two floors counts twice.
        // Each enemy.Enemy string is parsed as a Guid and matched against CharacterID.
        foreach (Model_Campaign_Quest_Room floor in quest.QuestFloors)
        {
            foreach (Model_Campaign_Quest_Room_Enemy enemy in floor.Enemies)
            {
                //Get monster model
                Model_Character monster = allMonsters.FirstOrDefault(q => q.CharacterID == new System.Guid(enemy.Enemy));

                //Check element
                if (monster.CharacterColour == (int)Constants.CharacterColourType.Fire)
                    fireCount += 1;
                // Colours other than these four are not counted.
                if (monster.CharacterColour == (int)Constants.CharacterColourType.Earth)
                    earthCount += 1;
                if (monster.CharacterColour == (int)Constants.CharacterColourType.Water)
                    waterCount += 1;
                if (monster.CharacterColour == (int)Constants.CharacterColourType.Light)
                    lightCount += 1;
            }
        }
        // Labels are filled in the fixed order fire, earth, water, light, so the array needs at
        // least four entries.
        QuestMonsterElements[0].text = string.Format("x{0}", fireCount);
        QuestMonsterElements[1].text = string.Format("x{0}", earthCount);
        QuestMonsterElements[2].text = string.Format("x{0}", waterCount);
        QuestMonsterElements[3].text = string.Format("x{0}", lightCount);

        //Update the energy cost label
        UpdateEnergyCostText();
    }

    private void UpdateEnergyCostText()
    {
        // The cost depends only on the cleared state that SetQuest recorded.
        if (_questCleared)
        {
            _questEnergyCost = _assignedQuest.EnergyCost;
            // The check is strictly greater, so a cost equal to current energy counts as
            // affordable; for example, cost 10 with 10 energy shows plain text.
            if (_questEnergyCost > Reg.Instance.PlayerAccountProgression.CurrentEnergy)
            {
                EnergyCostText.text = "<color=red><b>Energy: " + _questEnergyCost + "</b></color>";
            }
            else
            {
                EnergyCostText.text = "Energy: " + _questEnergyCost;
            }
        }
        else
        {
            _questEnergyCost = 0;
            EnergyCostText.text = "Energy: Free";
        }
    }

    public void Button_OnClick()
    {
        MasterAudio.PlaySound("ui_page_onAppear");

        transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.3f).OnComplete(delegate ()
        {
            // Checks again at click time, after the punch, using the cost cached by
            // UpdateEnergyCostText. A free quest (cost 0) passes whenever energy is zero or more.
            if (_questEnergyCost > Reg.Instance.PlayerAccountProgression.CurrentEnergy)
            {
                MenuScene_InterfaceManager.Instance.ShowModal_SpendPrism_Energy();
            }
            else
            {
                Reg.Instance.CurrentQuest = _assignedQuest;
                MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Panel_Battle_SelectTeam);
            }
        });
    }

    /// <summary>
    /// Ignores the message content and recomputes the label from current energy.
    /// </summary>
    private void Player_Energy_Refreshed(GenericMessage message)
    {
        UpdateEnergyCostText();
    }
}
