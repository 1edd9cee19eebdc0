/*
 * Shows one row of a debug listing of character definitions. It displays the static fields of a
 * Model_Character together with its Health, Attack and Defence at level 1 and at max level, both
 * computed by AttributeBodyMath.GetAttributes.
 */
using UnityEngine;
using TMPro;
using System.Linq;

public class ListItem_CharacterDebugInfo : MonoBehaviour
{
    public UnityEngine.UI.Image CharacterIcon;
    public TextMeshProUGUI TextID;
    public TextMeshProUGUI TextName;
    public TextMeshProUGUI TextRarity;
    public TextMeshProUGUI TextEvoLevel;
    public TextMeshProUGUI TextTier;
    public TextMeshProUGUI TextAlignment;
    public TextMeshProUGUI TextClass;
    public TextMeshProUGUI TextLevelMaxLabel;
    public TextMeshProUGUI Text_Min_HP;
    public TextMeshProUGUI Text_Min_Attack;
    public TextMeshProUGUI Text_Min_Defence;
    public TextMeshProUGUI Text_Max_HP;
    public TextMeshProUGUI Text_Max_Attack;
    public TextMeshProUGUI Text_Max_Defence;

    void Awake()
    {

    }

    public void SetCharacter(Model_Character character)
    {
        // The two calls differ only in the first argument, the level: 1 here and MaxLevel below.
        // Together they bracket the character's stat range.
        System.Collections.Generic.Dictionary<int, int> minAttributes = AttributeBodyMath.GetAttributes(1, character.MaxLevel, character.EvolutionLevel, character.CharacterClass, character.CharacterColour, character.HiddenTier);
        System.Collections.Generic.Dictionary<int, int> maxAttributes = AttributeBodyMath.GetAttributes(character.MaxLevel, character.MaxLevel, character.EvolutionLevel, character.CharacterClass, character.CharacterColour, character.HiddenTier);

        CharacterIcon.SetSprite("character_icon_" + character.SpriteIndex);
                
        TextID.text = character.SpriteIndex.ToString();
        TextName.text = character.Name;
        TextRarity.text = "Rarity: " + character.Rarity;
        TextEvoLevel.text = "Evo: " + character.EvolutionLevel;
        TextTier.text = "Tier: " + character.HiddenTier;
        // Casts the stored int to CharacterColourType to show its name; an int with no matching
        // enum member prints as the number itself.
        TextAlignment.text = ((Constants.CharacterColourType)character.CharacterColour).ToString();
        TextLevelMaxLabel.text = "Lvl. " + character.MaxLevel;
        // FirstOrDefault over a dictionary yields a default pair when the key is absent, so a
        // missing attribute shows "0" instead of throwing.
        Text_Min_HP.text = minAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.Health).Value.ToString();
        Text_Min_Attack.text = minAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.Attack).Value.ToString();
        Text_Min_Defence.text = minAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.Defence).Value.ToString();
        Text_Max_HP.text = maxAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.Health).Value.ToString();
        Text_Max_Attack.text = maxAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.Attack).Value.ToString();
        Text_Max_Defence.text = maxAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.Defence).Value.ToString();



    }
}
