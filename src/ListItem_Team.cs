/*
 * Builds one team row from four ListItem_TeamSlot children created from a prefab. Each slot gets
 * the return page, this row's team number and a slot index from 0 to 3, and the slots are laid out
 * horizontally. SetTeamNumber must be called before GenerateTeamSlots, because the slots copy
 * _teamNumber.
 */
using UnityEngine;

public class ListItem_Team : MonoBehaviour
{
    public Transform ListItemTeamCompactPrefab;

    private int _teamNumber;

    public void SetTeamNumber(int teamNumber)
    {
        _teamNumber = teamNumber;
    }

    public void GenerateTeamSlots(Transform returnPage)
    {
        for (int index = 0; index < 4; index++)
        {
            //Create slot
            Transform teamListCompactItem = Instantiate(ListItemTeamCompactPrefab, this.transform.position, Quaternion.identity);
            // Parenting happens before SetSlotNumber, which reads transform.parent.parent.
            teamListCompactItem.SetParent(this.transform);
            teamListCompactItem.localScale = new Vector3(1f, 1f, 1f);
            teamListCompactItem.GetComponent<RectTransform>().localPosition = Vector2.zero;

            RectTransform listItemTransform = teamListCompactItem.GetComponent<RectTransform>();
            ListItem_TeamSlot teamListItemScript = teamListCompactItem.GetComponent<ListItem_TeamSlot>();
            teamListItemScript.SetReturnPage(returnPage);
            teamListItemScript.SetTeamNumber(_teamNumber);
            teamListItemScript.SetSlotNumber(index);
            teamListItemScript.GenerateSlotInfo();
            teamListCompactItem.gameObject.SetActive(true);

            // Places slots 800 units apart while keeping their existing y; for example, index 3
            // sits at x = 2400.
            listItemTransform.anchoredPosition = new Vector3(800 * index, listItemTransform.anchoredPosition.y);
        }

    }

}
