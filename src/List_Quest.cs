/*
 * Keeps a pool of ten quest list entries created on Awake. On each enable it shows one entry for
 * each quest of the current campaign that the player has reached, and hides the rest.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class List_Quest : MonoBehaviour
{
    public Transform ListItemQuestPrefab;
    private List<ListItem_Quest> _questListItems;

    private void Awake()
    {
        _questListItems = new List<ListItem_Quest>();

        // The pool has a fixed size, and its entries are reused on every enable instead of being
        // recreated.
        for (int i = 0; i < 10; i++)
        {
            Transform questItem = Instantiate(ListItemQuestPrefab, transform.position, Quaternion.identity);
            questItem.SetParent(transform, false);
            questItem.gameObject.SetActive(true);
            _questListItems.Add(questItem.GetComponent<ListItem_Quest>());
        }
    }

    public void OnEnable()
    {
        // With no campaign, the entries keep whatever visibility they had after the last enable.
        if (Reg.Instance.CurrentCampaign == null)
        {
            return;
        }
        if (Reg.Instance.CurrentCampaign.CampaignQuests != null)
        {
            foreach (var item in _questListItems)
            {
                item.gameObject.SetActive(false);
            }

            for (int i = 0; i < Reg.Instance.CurrentCampaign.CampaignQuests.Count; i++)
            {
                int questProgressionCount = Reg.Instance.QuestProgression.Count;

                // Quest i is shown when i is at most the number of progression records, so one
                // quest past the recorded ones is visible: with 2 records, quests 0, 1 and 2 show.
                if (i <= questProgressionCount)
                {
                    _questListItems[i].gameObject.SetActive(true);
                    _questListItems[i].SetQuest(Reg.Instance.CurrentCampaign, Reg.Instance.CurrentCampaign.CampaignQuests[i]);
                }
                else
                {
                    _questListItems[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
