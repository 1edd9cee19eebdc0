/*
 * Confirmation dialog for placing a chosen character into the team slot given by
 * Reg.Instance.CurrentTeamNumberOpen and CurrentTeamSlotNumberOpen. AssignNewCharacterToModal must
 * run first: it stores the candidate and opens the swap panel, which compares it with the slot's
 * current occupant, or the add panel for an empty slot. Confirming rewrites
 * Reg.Instance.CharacterTeams, saves, goes back on the character page and hides the dialog.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Modal_ConfirmCharacterSwitch : MonoBehaviour
{
    public RectTransform PanelAddCharacter;
    public RectTransform PanelSwapCharacter;
    public Panel_CharacterStats AddCharacterStatsPanel;

    public Panel_CharacterStats CurrentCharacterStatsPanel;
    public Panel_CharacterStats NewCharacterStatsPanel;
    private ModelData_Character _newCharacter;

    public void AssignNewCharacterToModal(ModelData_Character newCharacter)
    {
        _newCharacter = newCharacter;
        NewCharacterStatsPanel.SetCharacter(newCharacter);

        // A team entry matching the open team and slot means the slot is occupied, so the swap
        // view is shown; otherwise the add view is shown.
        var teamMember = Reg.Instance.CharacterTeams.FirstOrDefault(q => q.TeamID == Reg.Instance.CurrentTeamNumberOpen && q.SlotID == Reg.Instance.CurrentTeamSlotNumberOpen);

        if(teamMember != null)
        {
            PanelSwapCharacter.gameObject.SetActive(true);
            CurrentCharacterStatsPanel.SetCharacter(teamMember.CharacterSaveKey);
        }
        else
        {
            PanelAddCharacter.gameObject.SetActive(true);
            AddCharacterStatsPanel.SetCharacter(newCharacter);
        }
    }

    public void ConfirmCharacterSwitch()
    {
        // Removal has to run before the add; in the other order, the key-based removal would
        // delete the entry that was just added.
        RemoveCharacterFromTeam(_newCharacter.CharacterSaveKey);
        AddCharacterToCurrentSlot();
        MenuScene_InterfaceManager.Instance.Page_Characters_Home.GetComponent<Page_Characters_Home>().Button_BackClicked();
        ClosePanel();
    }

    public void CancelCharacterSwitch()
    {
        ClosePanel();
    }

    private void ClosePanel()
    {
        PanelAddCharacter.gameObject.SetActive(false);
        PanelSwapCharacter.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// First clears the open slot, then removes the first entry of the same character within the
    /// open team. A character moved inside a team therefore leaves its old slot instead of
    /// appearing twice.
    /// </summary>
    private void RemoveCharacterFromTeam(System.Guid newCharacterkey)
    {
        var teamMember = Reg.Instance.CharacterTeams.FirstOrDefault(q => q.TeamID == Reg.Instance.CurrentTeamNumberOpen && q.SlotID == Reg.Instance.CurrentTeamSlotNumberOpen);
        if(teamMember != null)
        {
            Reg.Instance.CharacterTeams.Remove(teamMember);
        }

        teamMember = Reg.Instance.CharacterTeams.FirstOrDefault(q => q.TeamID == Reg.Instance.CurrentTeamNumberOpen && q.CharacterSaveKey == newCharacterkey);
        if (teamMember != null)
        {
            Reg.Instance.CharacterTeams.Remove(teamMember);
        }
    }

    private void AddCharacterToCurrentSlot()
    {
        Reg.Instance.CharacterTeams.Add(
            new Reg.CharacterTeam()
            {
                TeamID = Reg.Instance.CurrentTeamNumberOpen,
                SlotID = Reg.Instance.CurrentTeamSlotNumberOpen,
                CharacterSaveKey = _newCharacter.CharacterSaveKey
            });

        // The new assignment is saved right away, so it is kept even if the page closes before any
        // other save.
        Reg.Instance.Save();
    }

}
