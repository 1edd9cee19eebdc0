/*
 * Fills a character stats panel from one character's data, or shows the stat changes between two
 * states of a character. The three convenience SetCharacter overloads (save key, bare model, and
 * model with socket count and skill level) each build a ModelData_Character and pass it to the
 * main overload. The main overload computes attributes with AttributeBodyMath.TryGetAttributes,
 * writes each assigned widget and returns those attributes. The two ability-script fields are
 * cleared at the start of each main call and filled lazily, so the description and title blocks
 * share one instance. SetCharacterDifferenceStats reuses the same text fields to show
 * colour-tagged signed gains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Panel_CharacterStats : MonoBehaviour
{
    /// <summary>
    /// When true, stars are set with SetRarityStars; when false, with SetRarityStarsCenterd.
    /// </summary>
    [SerializeField]
    private bool _leftAlignRarityStars;

    [SerializeField]
    private Image _characterIconSprite;

    [SerializeField]
    private Image _characterFullSprite;

    [SerializeField]
    private Image _colourTypeSprite;

    [SerializeField]
    private TextMeshProUGUI _textCharacterName;

    [SerializeField]
    private TextMeshProUGUI _textAttackValue;

    [SerializeField]
    private TextMeshProUGUI _textDefenceValue;

    [SerializeField]
    private TextMeshProUGUI _textHealthValue;

    [SerializeField]
    private TextMeshProUGUI _textLevelValue;

    [SerializeField]
    private TextMeshProUGUI _textLevelMaxValue;

    /// <summary>
    /// Picks whether the level label helper receives 24 and 28 or -1 and -1 as its last two
    /// arguments. The helper decides what those values mean.
    /// </summary>
    [SerializeField]
    private bool _useFormattedTextLevel;

    [SerializeField]
    private TextMeshProUGUI _textSkillLevelValue;

    /// <summary>
    /// When true, the fixed text "   MaxLv.5" is appended after the skill level.
    /// </summary>
    [SerializeField]
    private bool _appendSkillLevelMaxValue;

    [SerializeField]
    private ExperienceProgressBar _experienceProgressBar;

    [SerializeField]
    private List_RarityStars _rarityStarsList;

    [SerializeField]
    private TextMeshProUGUI _textCharacterClass;

    [SerializeField]
    private TextMeshProUGUI _textPSkillTitle;

    [SerializeField]
    private TextMeshProUGUI _textGSkillTitle;

    [SerializeField]
    private TextMeshProUGUI _textPSkillDescription;

    [SerializeField]
    private TextMeshProUGUI _textGSkillDescription;

    [SerializeField]
    private TextMeshProUGUI _socketsUsedCount;

    /// <summary>
    /// Cached ability instances for the current character, created by TryGetPSkillScript and
    /// TryGetGSkillScript only while the field is null.
    /// </summary>
    private BaseAbilityScript _pskillScript;

    private BaseAbilityScript _gskillScript;

    /// <summary>
    /// Each widget is optional: a null reference skips its block, so one component can serve panels
    /// that show any subset of these fields. The returned dictionary is the same one used for the
    /// displayed numbers.
    /// </summary>
    public Dictionary<int, int> SetCharacter(ModelData_Character assignedCharacter)
    {
        // The lazy getters only create an instance while the field is null, so without this reset
        // a second call would show the previous character's abilities.
        _pskillScript = null;
        _gskillScript = null;
        // Attribute values are keyed by Constants.Attributes ids and looked up with FirstOrDefault
        // below.
        Dictionary<int, int> attributes = AttributeBodyMath.TryGetAttributes(assignedCharacter);
        if (_characterIconSprite != null)
        {
            // Sprite names are built by appending the index; SpriteIndex 7 gives
            // "character_icon_7".
            _characterIconSprite.SetSprite("character_icon_" + assignedCharacter.CharacterModel.SpriteIndex);
        }
        if (_characterFullSprite != null)
        {
            _characterFullSprite.SetSprite("character_sprite_" + assignedCharacter.CharacterModel.SpriteIndex);
        }
        if (_colourTypeSprite != null)
        {
            _colourTypeSprite.SetSprite("ElementalTilemap_" + assignedCharacter.CharacterModel.CharacterColour);
        }
        if (_textCharacterName != null)
        {
            _textCharacterName.text = assignedCharacter.CharacterModel.Name;
        }
        if (_textAttackValue != null)
        {
            // Base and bonus values are joined by '+'. A key absent from the dictionary yields the
            // default pair, whose Value is 0. For example, Attack 120 with no BonusAttack entry
            // shows "120+0".
            _textAttackValue.text = $"{attributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.Attack).Value}+{attributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.BonusAttack).Value}";
        }
        if (_textDefenceValue != null)
        {
            _textDefenceValue.text = $"{attributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.Defence).Value}+{attributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.BonusDefence).Value}";
        }
        if (_textHealthValue != null)
        {
            _textHealthValue.text = $"{attributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.Health).Value}+{attributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.BonusHealth).Value}";
        }
        if (_experienceProgressBar != null)
        {
            // The bar receives level, total experience and EvolutionLevel, the same inputs the
            // save-key overload uses to derive the level.
            _experienceProgressBar.SetBarFillFromExperience(assignedCharacter.CharacterLevel, assignedCharacter.ExperienceGained, assignedCharacter.CharacterModel.EvolutionLevel);
        }
        if (_textLevelValue != null)
        {
            if (_useFormattedTextLevel)
            {
                _textLevelValue.text = ResourceStringHelpers.GetCharacterLevelLabelFormatted(assignedCharacter.CharacterLevel, assignedCharacter.CharacterModel.MaxLevel, 24, 28);
            }
            else
            {
                _textLevelValue.text = ResourceStringHelpers.GetCharacterLevelLabelFormatted(assignedCharacter.CharacterLevel, assignedCharacter.CharacterModel.MaxLevel, -1, -1);
            }
        }
        if (_textLevelMaxValue != null)
        {
            _textLevelMaxValue.text = "MaxLv. " + assignedCharacter.CharacterModel.MaxLevel;
        }
        if (_textSkillLevelValue != null)
        {
            // Skill level is read from the attributes dictionary, not from
            // assignedCharacter.SkillLevel.
            _textSkillLevelValue.text = "Skill Lv." + attributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.SkillLevel).Value;
            if (_appendSkillLevelMaxValue)
            {
                _textSkillLevelValue.text += "   MaxLv.5";
            }
        }
        if (_rarityStarsList != null)
        {
            if (_leftAlignRarityStars)
            {
                _rarityStarsList.SetRarityStars(assignedCharacter.CharacterModel.Rarity);
            }
            else
            {
                _rarityStarsList.SetRarityStarsCenterd(assignedCharacter.CharacterModel.Rarity);
            }
        }
        if (_textCharacterClass != null)
        {
            // The character's CharacterClass must match the TypeID of an entry in
            // GetAllCharacterTypes for its Name to be read.
            _textCharacterClass.text = "Type: " + DatabaseManager.Instance.GetAllCharacterTypes().FirstOrDefault((Model_Character_Class q) => q.TypeID == assignedCharacter.CharacterModel.CharacterClass).Name;
        }
        if (_textPSkillDescription != null)
        {
            _textPSkillDescription.text = string.Empty;
            // The description block runs before the title block, so this is normally where the
            // instance is created.
            TryGetPSkillScript(assignedCharacter);
            // As with the G skill below, a model with no PSkill leaves the text blank.
            if (_pskillScript != null)
            {
                _textPSkillDescription.text = _pskillScript.GetAbilityDescription();
            }
        }
        if (_textGSkillDescription != null)
        {
            _textGSkillDescription.text = string.Empty;
            TryGetGSkillScript(assignedCharacter);
            if (_gskillScript != null)
            {
                _textGSkillDescription.text = _gskillScript.GetAbilityDescription();
            }
        }
        if (_textPSkillTitle != null)
        {
            _textPSkillTitle.text = string.Empty;
            // This call does nothing when the description block already created the script. It
            // creates the script only when the description field is unassigned.
            TryGetPSkillScript(assignedCharacter);
            if (_pskillScript != null)
            {
                _textPSkillTitle.text = _pskillScript.GetAbilityName();
            }
        }
        if (_textGSkillTitle != null)
        {
            _textGSkillTitle.text = string.Empty;
            TryGetGSkillScript(assignedCharacter);
            if (_gskillScript != null)
            {
                _textGSkillTitle.text = _gskillScript.GetAbilityName();
            }
        }
        if (_socketsUsedCount != null)
        {
            // Shows used and maximum sockets, for example "2/5". The maximum comes from rarity and
            // HiddenTier.
            _socketsUsedCount.text = assignedCharacter.NumberOfSocketsUsed + "/" + CharacterEvolutionMath.GetMaxSocketCount(assignedCharacter.CharacterModel.Rarity, assignedCharacter.CharacterModel.HiddenTier);
        }
        return attributes;
    }

    /// <summary>
    /// Finds the saved progress entry by key, then the model whose CharacterID it stores. The key
    /// is expected to match a saved entry, and that entry's CharacterID a model.
    /// </summary>
    public Dictionary<int, int> SetCharacter(Guid characterKey)
    {
        Reg.CharacterProgress characterProgress = Reg.Instance.CharacterProgression.FirstOrDefault((Reg.CharacterProgress q) => q.CharacterSaveKey == characterKey);
        Model_Character characterModel = DatabaseManager.Instance.GetAllCharacters().FirstOrDefault((Model_Character q) => q.CharacterID == characterProgress.CharacterID);
        ModelData_Character character = new ModelData_Character();
        character.ExperienceGained = characterProgress.ExperienceGained;
        character.CharacterModel = characterModel;
        // The level is recomputed from stored experience, bounded by the model's EvolutionLevel
        // and MaxLevel, rather than read from the save.
        character.CharacterLevel = AttributeBodyMath.GetLevelFromExperience(character.ExperienceGained, character.CharacterModel.EvolutionLevel, character.CharacterModel.MaxLevel);
        character.CharacterSaveKey = characterProgress.CharacterSaveKey;
        character.NumberOfSocketsUsed = characterProgress.NumberOfSocketsUsed;
        character.AttackSocketPower = characterProgress.AttackSocketPower;
        character.DefenceSocketPower = characterProgress.DefenceSocketPower;
        character.HealthSocketPower = characterProgress.HealthSocketPower;
        character.SkillLevel = characterProgress.SkillLevel;
        return SetCharacter(character);
    }

    public Dictionary<int, int> SetCharacter(Model_Character characterModel)
    {
        // Shows the model at level 1 with no experience. Socket count and skill level keep their
        // defaults.
        ModelData_Character assignedCharacter = new ModelData_Character
        {
            CharacterModel = characterModel,
            CharacterLevel = 1,
            ExperienceGained = 0
        };
        return SetCharacter(assignedCharacter);
    }

    /// <summary>
    /// Preview of a hero with no save data at the given socket count and skill level.
    /// </summary>
    public Dictionary<int, int> SetCharacter(Model_Character characterModel, int numberOfSocketsUsed, int skillLevel)
    {
        ModelData_Character assignedCharacter = new ModelData_Character
        {
            CharacterModel = characterModel,
            CharacterLevel = 1,
            ExperienceGained = 0,
            NumberOfSocketsUsed = numberOfSocketsUsed,
            SkillLevel = skillLevel
        };
        return SetCharacter(assignedCharacter);
    }

    /// <summary>
    /// Only the attack, defence, health, level and skill level texts change. Every other widget
    /// keeps what an earlier SetCharacter call wrote.
    /// </summary>
    public void SetCharacterDifferenceStats(ModelData_Character oldCharacter, ModelData_Character newCharacter)
    {
        Dictionary<int, int> oldAttributes = AttributeBodyMath.TryGetAttributes(oldCharacter);
        Dictionary<int, int> newAttributes = AttributeBodyMath.TryGetAttributes(newCharacter);
        int levelGain = newCharacter.CharacterLevel - oldCharacter.CharacterLevel;
        // Each gain is the difference of one attribute key; missing keys count as 0 on either
        // side.
        int attackGain = newAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.Attack).Value - oldAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.Attack).Value;
        int defenceGain = newAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.Defence).Value - oldAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.Defence).Value;
        int healthGain = newAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.Health).Value - oldAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.Health).Value;
        int bonusAttackGain = newAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.BonusAttack).Value - oldAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.BonusAttack).Value;
        int bonusDefenceGain = newAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.BonusDefence).Value - oldAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.BonusDefence).Value;
        int bonusHealthGain = newAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.BonusHealth).Value - oldAttributes.FirstOrDefault((KeyValuePair<int, int> q) => q.Key == Constants.Attributes.BonusHealth).Value;
        // Base and bonus gains are merged into one number. Attack going from 100+10 to 110+15
        // gives 10 + 5 = 15, shown as a green "+15".
        attackGain += bonusAttackGain;
        defenceGain += bonusDefenceGain;
        healthGain += bonusHealthGain;
        // Skill level gain uses the SkillLevel fields directly, while the main SetCharacter
        // displays the attribute value.
        int skillLevelGain = newCharacter.SkillLevel - oldCharacter.SkillLevel;
        if (_textAttackValue != null)
        {
            // Zero or negative gains use the grey style, signed as they are: a drop of 3 reads "-3".
            _textAttackValue.text = ((attackGain > 0) ? GetImprovedStatColour(attackGain) : GetDefaultStatColur(attackGain));
        }
        if (_textDefenceValue != null)
        {
            _textDefenceValue.text = ((defenceGain > 0) ? GetImprovedStatColour(defenceGain) : GetDefaultStatColur(defenceGain));
        }
        if (_textHealthValue != null)
        {
            _textHealthValue.text = ((healthGain > 0) ? GetImprovedStatColour(healthGain) : GetDefaultStatColur(healthGain));
        }
        if (_textLevelValue != null)
        {
            // When the new character is at its cap, the level label (with -1 arguments) replaces
            // the gain, so a capped character shows its level instead of a difference.
            if (newCharacter.CharacterLevel == newCharacter.CharacterModel.MaxLevel)
            {
                _textLevelValue.text = ResourceStringHelpers.GetCharacterLevelLabelFormatted(newCharacter.CharacterLevel, newCharacter.CharacterModel.MaxLevel, -1, -1);
            }
            else
            {
                _textLevelValue.text = ((levelGain > 0) ? GetImprovedStatColour(levelGain) : GetDefaultStatColur(levelGain));
            }
        }
        if (_textSkillLevelValue != null)
        {
            if (skillLevelGain > 0)
            {
                // Green here matches the colour of GetImprovedStatColour below, written inline with
                // the "Skill Lv." prefix; grey goes through GetDefaultStatColur.
                _textSkillLevelValue.text = "Skill Lv. <color=#00D90AFF>+" + skillLevelGain + "</color>";
            }
            else
            {
                _textSkillLevelValue.text = "Skill Lv. " + GetDefaultStatColur(skillLevelGain);
            }
        }
    }

    /// <summary>
    /// Positive gains only: a literal '+' is prefixed, so 4 becomes "+4" in green.
    /// </summary>
    private string GetImprovedStatColour(int gain)
    {
        return $"<color=#00D90AFF>+{gain}</color>";
    }

    private string GetDefaultStatColur(int gain)
    {
        // The custom format has positive, negative and zero sections. 0 renders as "+0", -3 as
        // "-3" and 2 as "+2", all in grey.
        return $"<color=#4A4A4AFF>{gain:+0;-0;+0}</color>";
    }

    /// <summary>
    /// PSkill is passed as the type name to Activator.CreateInstance. With a null assembly name the
    /// type is resolved in the executing assembly, and Unwrap returns the created object, which
    /// must derive from BaseAbilityScript for the cast to succeed.
    /// </summary>
    private void TryGetPSkillScript(ModelData_Character assignedCharacter)
    {
        if (_pskillScript == null && assignedCharacter.CharacterModel.PSkill != null)
        {
            _pskillScript = (BaseAbilityScript)Activator.CreateInstance(null, assignedCharacter.CharacterModel.PSkill).Unwrap();
        }
    }

    /// <summary>
    /// Mirrors TryGetPSkillScript for the GSkill type name, caching into _gskillScript. A null
    /// GSkill leaves the field null, so callers leave their text blank.
    /// </summary>
    private void TryGetGSkillScript(ModelData_Character assignedCharacter)
    {
        if (_gskillScript == null && assignedCharacter.CharacterModel.GSkill != null)
        {
            _gskillScript = (BaseAbilityScript)Activator.CreateInstance(null, assignedCharacter.CharacterModel.GSkill).Unwrap();
        }
    }
}
