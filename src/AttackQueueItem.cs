/*
 * Shows one queued attack in the battle UI. SetAttackType writes the heading and sub-label for the
 * attack type, and SetDamage then appends the damage number to that heading. SetSpriteIcon and
 * SetHealIcon choose which icon holder is visible and load a sprite by name. SetAttackColor picks
 * the background sprite and text material by colour index. While enabled, the item listens for the
 * round-ended message and hides itself, so queued entries clear at the end of each round.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AttackQueueItem : MonoBehaviour
{
    public Material[] TextMaterials;
    public Sprite[] Backgrounds;
    public TextMeshProUGUI AttackTypeText;
    public TextMeshProUGUI AttackBonusTypeText;
    public Image SpriteIcon;
    public Image Background;
    public RectTransform CharacterSpriteIcon;
    public RectTransform HealSpriteIcon;
    private int _attackType;

    /// <summary>
    /// The listener is added on enable and removed on disable, so a hidden item gets no messages.
    /// The two calls must keep the same message name and handler, or the removal will not match.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<GenericMessage>(Constants.Messages.Battle_Room_RoundEnded.ToString(),
            RoundEnded);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<GenericMessage>(Constants.Messages.Battle_Room_RoundEnded.ToString(),
            RoundEnded);
    }

    void RoundEnded(GenericMessage message)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The checks are separate ifs with no fallback. An attack type that matches none of them
    /// leaves both labels as they were from the item's last use. For skill attacks, a skillBallSize
    /// outside 1–4 (including the default 0) leaves the bonus label unchanged.
    /// </summary>
    public void SetAttackType(int attackType, bool colourBonus, int skillBallSize = 0)
    {
        if (attackType == Constants.AttackTypes.RegularAttack && colourBonus == false)
        {
            AttackTypeText.text = "<size=40>DAMAGE</size>";
            AttackBonusTypeText.text = "Normal Attack";
        }

        if (attackType == Constants.AttackTypes.RegularAttack && colourBonus)
        {
            AttackTypeText.text = "<size=40>DAMAGE</size>";
            AttackBonusTypeText.text = "Color Bonus!";
        }

        if (attackType == Constants.AttackTypes.HealGem)
        {
            AttackTypeText.text = "<size=40>HEAL</size>";
            AttackBonusTypeText.text = string.Empty;
        }

        if (attackType == Constants.AttackTypes.SkillGemAttack)
        {
            AttackTypeText.text = "<size=40>G-SKILL</size>";

            if (skillBallSize == 1) AttackBonusTypeText.text = "Small";
            else if (skillBallSize == 2) AttackBonusTypeText.text = "large";
            else if (skillBallSize == 3) AttackBonusTypeText.text = "extra-large";
            else if (skillBallSize == 4) AttackBonusTypeText.text = "Special!";
        }

        _attackType = attackType;
    }

    public void SetHealIcon()
    {
        CharacterSpriteIcon.gameObject.SetActive(false);
        HealSpriteIcon.gameObject.SetActive(true);

        SpriteIcon.SetSprite("BallTilemap_" + Constants.ElementColours.Heart);
    }

    public void SetSpriteIcon(int spriteIndex)
    {
        CharacterSpriteIcon.gameObject.SetActive(true);
        HealSpriteIcon.gameObject.SetActive(false);
        SpriteIcon.SetSprite("character_sprite_" + spriteIndex);
    }

    public void SetDamage(int damage)
    {
        // This appends rather than replaces, so it must follow SetAttackType. For example,
        // "<size=40>DAMAGE</size>" with damage 120 becomes "<size=40>DAMAGE</size> 120". A second
        // call without resetting the type adds another number.
        AttackTypeText.text += " " + damage;
    }

    /// <summary>
    /// colorType indexes Backgrounds and TextMaterials directly, so both arrays need an entry at
    /// every colour value passed in.
    /// </summary>
    public void SetAttackColor(int colorType)
    {
        //Choose background to use
        Background.sprite = Backgrounds[colorType];
        
        AttackTypeText.fontSharedMaterial = TextMaterials[colorType];
        AttackBonusTypeText.fontSharedMaterial = TextMaterials[colorType];
    }
}
