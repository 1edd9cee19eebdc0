/*
 * Confirmation dialog for a character's skill. SetAbility copies the icon, name and description,
 * and remembers the owner's character ID and sprite index. Confirming finds that team character,
 * sets its skill turn counter to maximum, starts the activation intro and closes the dialog.
 * Cancelling re-enables the ball line tracker and closes the dialog.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Modal_ConfirmSkill : MonoBehaviour
{
    public Image SpriteIcon;
    public TextMeshProUGUI SkillTitle;
    public TextMeshProUGUI SkillDescription;

    private int _characterID;
    private int _spriteIndexID;

    public void SetAbility(BaseAbilityScript pSkill)
    {
        _spriteIndexID = pSkill.GetParentEntity().GetSpriteIndex();
        SpriteIcon.SetSprite("character_icon_" + _spriteIndexID);
        SkillTitle.text = pSkill.GetAbilityName();
        SkillDescription.text = pSkill.GetAbilityDescription();
        _characterID = pSkill.GetParentEntity().GetCharacterID();
    }

    public void OnClick_ActivateAbility()
    {
        // Precondition: a current team character must have the remembered ID. Otherwise
        // FirstOrDefault returns null and the next line throws.
        var playerCharacter =
            Reg.Instance.CurrentGameTeamCharacters.FirstOrDefault(q => q.GetCharacterID() == _characterID);
        playerCharacter.SetSkillTurnNumberMax();

        GameScene_InterfaceManager.Instance.RunPSkillActivationIntro(_characterID, _spriteIndexID);

        gameObject.SetActive(false);
    }

    public void OnClick_CancelAbility()
    {
        // Only the cancel path turns the ball line tracker back on. Confirming leaves it as it is.
        Reg.Instance.BallLineTrackerEnabled = true;
        gameObject.SetActive(false);
    }
}
