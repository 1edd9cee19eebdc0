/*
 * Builds the campaign list at Start. It creates one ListItem_Campaign per database campaign and
 * shows only the campaigns the player has unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class List_Campaign : MonoBehaviour
{
    public Transform CampaignItemPrefab;

    // Use this for initialization
    void Start()
    {
        List<Model_Campaign> allCampaigns = DatabaseManager.Instance.GetAllCampaigns();

        foreach (Model_Campaign campaignModel in allCampaigns)
        {
            Transform campaignItem = Instantiate(CampaignItemPrefab, this.transform.position, Quaternion.identity);
            campaignItem.SetParent(this.transform, false);

            //Check if campaign is unlocked
            int minQuestLevel = campaignModel.CampaignQuests.Min(q => q.QuestID);
            // A campaign is unlocked when cleared quests plus one reach its lowest QuestID. For
            // example, 4 cleared quests unlock a campaign whose first quest is 5 but not one
            // starting at 6. Min throws for a campaign with no quests.
            int playerClearedQuests = Reg.Instance.QuestProgression.Count;

            if (playerClearedQuests + 1 >= minQuestLevel) //campaign must be unlocked
            {
                campaignItem.gameObject.SetActive(true);
                campaignItem.gameObject.GetComponent<ListItem_Campaign>().SetCampaign(campaignModel);
            }
            else //campaign must be locked
            {
                // Locked campaigns are still instantiated, only hidden.
                campaignItem.gameObject.SetActive(false);
            }
        }


    }
}
