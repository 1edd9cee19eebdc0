/*
 * Compact, text-only version of a queued attack entry. It tints the background with fixed hex
 * colours instead of swapping sprites, and uses material slots 0–4 by colour, with slot 4 shared
 * by Heal and Heart. It hides itself when the player-attacks-started message is broadcast, not at
 * round end.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AttackQueueItem_Compact : MonoBehaviour
{
    public Material[] TextMaterials;
    public TextMeshProUGUI AttackTypeText;
    public Image Background;

    void OnEnable()
    {
        Messenger.AddListener<GenericMessage>(
            Constants.Messages.Battle_Room_PlayerAttacksStarted.ToString(), RoundEnded);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<GenericMessage>(
            Constants.Messages.Battle_Room_PlayerAttacksStarted.ToString(), RoundEnded);
    }

    /// <summary>
    /// Despite its name, this handler is bound to the player-attacks-started message in OnEnable.
    /// </summary>
    void RoundEnded(GenericMessage message)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A type that matches none of the checks leaves the text unchanged. Heal sets the background
    /// and material itself, so calling SetAttackColor afterwards overrides that styling. The order
    /// of the two calls decides the final look.
    /// </summary>
    public void SetAttackType(int attackType, bool colourBonus)
    {
        if (attackType == Constants.AttackTypes.RegularAttack && colourBonus == false) AttackTypeText.text = "Attack";

        if (attackType == Constants.AttackTypes.RegularAttack && colourBonus) AttackTypeText.text = "Color Bonus!";

        if (attackType == Constants.AttackTypes.HealGem)
        {
            AttackTypeText.text = "Heal";
            Background.color = UnityHelper.ConvertHexToColor("FFAEAE");
            AttackTypeText.fontSharedMaterial = TextMaterials[4];
        }

        if (attackType == Constants.AttackTypes.SkillGemAttack) AttackTypeText.text = "G-Skill";
    }

    /// <summary>
    /// Each colour maps to a fixed background hex and a material index from 0 to 4, so
    /// TextMaterials needs at least five entries. A colour value outside these five leaves the
    /// previous background and material in place.
    /// </summary>
    public void SetAttackColor(int colorType)
    {
        if (colorType == Constants.ElementColours.Red)
        {
            Background.color = UnityHelper.ConvertHexToColor("E43232");
            AttackTypeText.fontSharedMaterial = TextMaterials[0];
        }

        if (colorType == Constants.ElementColours.Green)
        {
            Background.color = UnityHelper.ConvertHexToColor("00D775");
            AttackTypeText.fontSharedMaterial = TextMaterials[1];
        }

        if (colorType == Constants.ElementColours.Blue)
        {
            Background.color = UnityHelper.ConvertHexToColor("0075D7");
            AttackTypeText.fontSharedMaterial = TextMaterials[2];
        }

        if (colorType == Constants.ElementColours.Yellow)
        {
            Background.color = UnityHelper.ConvertHexToColor("FBF640");
            AttackTypeText.fontSharedMaterial = TextMaterials[3];
        }

        if (colorType == Constants.ElementColours.Heart)
        {
            Background.color = UnityHelper.ConvertHexToColor("FFBFBF");
            AttackTypeText.fontSharedMaterial = TextMaterials[4];
        }
    }
}
