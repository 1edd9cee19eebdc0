/*
 * Represents one position in a team row. ListItem_Team calls the setters and GenerateSlotInfo, and
 * OnEnable calls GenerateSlotInfo again. SetSlotNumber colours and labels the slot from
 * CharacterTeamSlots and caches the List_Team two levels up. GenerateSlotInfo finds the character
 * in Reg.Instance.CharacterTeams for this team and slot and shows its stats panel. A click records
 * the open team and slot in Reg.Instance and opens the character list, set to confirm a character
 * switch and return to the stored page.
 */
using UnityEngine;
using TMPro;
using System.Linq;
using DarkTonic.MasterAudio;

public class ListItem_TeamSlot : MonoBehaviour
{
    /// <summary>
    /// Details about slot
    /// </summary>
    public Panel_CharacterStats CharacterDetailsFolder;
    public UnityEngine.UI.Image SlotPositionBackground;
    public TextMeshProUGUI SlotPositionText;

    private List_Team _teamList; //List_Team script from parent object
    private int _teamNumber;
    private int _slotNumber;
    private ModelData_Character _assignedCharacter;
    private Transform _returnPage;

    /// <summary>
    /// Hides the details so the slot starts blank until GenerateSlotInfo finds a character for it.
    /// </summary>
    void Awake()
    {
        //Hide details
        CharacterDetailsFolder.gameObject.SetActive(false);
    }

    public void SetReturnPage(Transform returnPage)
    {
        _returnPage = returnPage;
    }

    public void SetTeamNumber(int teamNumber)
    {
        _teamNumber = teamNumber;
    }

    public void SetSlotNumber(int slotNumber)
    {
        // Expects the hierarchy slot → team row → List_Team object, so the slot must already be
        // parented; ListItem_Team parents it before calling this.
        _teamList = transform.parent.parent.GetComponent<List_Team>();  //good god that's awkward - apparently this method happens before start or awake

        _slotNumber = slotNumber;

        // Separate ifs, each matching one enum value. An index that matches none keeps the
        // prefab's colour and text.
        if (_slotNumber == (int)Constants.CharacterTeamSlots.Leader)
        {
            SlotPositionBackground.color = UnityHelper.ConvertHexToColor("FA8306FF");
            SlotPositionText.text = "Leader";
        }
        if (_slotNumber == (int)Constants.CharacterTeamSlots.Second)
        {
            SlotPositionBackground.color = UnityHelper.ConvertHexToColor("0191CDFF");
            SlotPositionText.text = "Second";
        }
        if (_slotNumber == (int)Constants.CharacterTeamSlots.Third)
        {
            SlotPositionBackground.color = UnityHelper.ConvertHexToColor("8C6FB8FF");
            SlotPositionText.text = "Third";
        }
        if (_slotNumber == (int)Constants.CharacterTeamSlots.Fourth)
        {
            SlotPositionBackground.color = UnityHelper.ConvertHexToColor("DD1D90FF");
            SlotPositionText.text = "Fourth";
        }
    }

    public void ClickedTeamListSlot()
    {
        MasterAudio.PlaySound("ui_page_onAppear");
        //update saved values about current team and slot open
        Reg.Instance.CurrentTeamNumberOpen = _teamNumber;
        Reg.Instance.CurrentTeamSlotNumberOpen = _slotNumber;

        // The list is configured before navigating, so the character page opens in switch mode
        // with the right return page.
        MenuScene_InterfaceManager.Instance.SetCharacterListConfig(_returnPage, Constants.CharacterListActionTypes.ConfirmCharacterSwitch);
        MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Characters_Home);
    }

    void OnEnable()
    {
        // Redraws the slot each time it is enabled, so it reflects changes made to
        // Reg.Instance.CharacterTeams while it was hidden.
        GenerateSlotInfo();
    }

    public void GenerateSlotInfo()
    {
        //Check if there is a character assigned to this slot
        Reg.CharacterTeam assignedCharacter = Reg.Instance.CharacterTeams.FirstOrDefault(q => q.TeamID == _teamNumber && q.SlotID == _slotNumber);

        // Only the first entry matching both team and slot is used.
        if (assignedCharacter != null) //if there's a character assigned
        {
            CharacterDetailsFolder.SetCharacter(assignedCharacter.CharacterSaveKey);
            CharacterDetailsFolder.gameObject.SetActive(true);
            // Called only for an occupied slot, and relies on _teamList having been cached by
            // SetSlotNumber.
            _teamList.UpdateOverviewPanel();

        }
        else
        {
            CharacterDetailsFolder.gameObject.SetActive(false);  //hide details
        }

    }
}
