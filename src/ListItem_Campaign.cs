/*
 * Shows one campaign row: its ID, its name and how many of its quests appear in the player's quest
 * progression. A click plays a punch tween, then stores the campaign in
 * Reg.Instance.CurrentCampaign and opens the quest-list panel.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System.Linq;
using DarkTonic.MasterAudio;

public class ListItem_Campaign : MonoBehaviour
{
    private Model_Campaign _assignedCampaign;
    private TextMeshProUGUI campaignNameText;
    private TextMeshProUGUI _campaignStatsText;

    // Use this for initialization
    void Awake()
    {
        // The prefab needs children named "Text_Name" and "Text_Stats" that carry TextMeshProUGUI
        // components.
        campaignNameText = transform.FindChild("Text_Name").GetComponent<TextMeshProUGUI>();
        _campaignStatsText = transform.FindChild("Text_Stats").GetComponent<TextMeshProUGUI>();
    }

    public void SetCampaign(Model_Campaign campaign)
    {
        _assignedCampaign = campaign;
        campaignNameText.text = campaign.CampaignID.ToString() + ". " + _assignedCampaign.Name;

        //get progress through campaign
        int questsCleared = 0;
        // Counts each progress entry whose save key matches a quest in this campaign. For example,
        // 3 matching entries for a 5-quest campaign gives "Missions Completed: 3 of 5". Two
        // entries with the same key would each be counted.
        foreach (Reg.QuestProgress questProgress in Reg.Instance.QuestProgression)
        {
            foreach (Model_Campaign_Quest quest in campaign.CampaignQuests)
            {
                if (quest.QuestSaveKey == questProgress.QuestSaveKey)
                {
                    questsCleared += 1;
                }
            }
        }

        _campaignStatsText.text = string.Format("Missions Completed: {0} of {1}", questsCleared, campaign.CampaignQuests.Count);
    }

    public Model_Campaign GetCampaign()
    {
        return _assignedCampaign;
    }

    public void Button_OnClick()
    {
        MasterAudio.PlaySound("ui_page_onAppear");

        transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.3f).OnComplete(delegate ()
        {
            // Set inside OnComplete, so the current campaign changes only after the 0.3 s punch
            // finishes.
            Reg.Instance.CurrentCampaign = _assignedCampaign;
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Panel_Battle_QuestList);
        });
    }
}
