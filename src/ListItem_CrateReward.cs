/*
 * Holds the character rolled for one crate. Revealing hides the crate icon and shows the
 * character's icon, loaded by sprite index. SetCrateReward must be called before
 * AnimateCrateReward, or the reveal reads a null character.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ListItem_CrateReward : MonoBehaviour
{
    public Transform CrateIcon;
    public Image UnlockedSpriteIcon;
    private Model_Character _assignedCharacter;

    public void SetCrateReward(Model_Character assignedCharacter)
    {
        _assignedCharacter = assignedCharacter;
    }

    public void AnimateCrateReward()
    {
        CrateIcon.gameObject.SetActive(false);

        UnlockedSpriteIcon.SetSprite("character_icon_" + _assignedCharacter.SpriteIndex);
        UnlockedSpriteIcon.gameObject.SetActive(true);
    }
}
