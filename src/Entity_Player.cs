/*
 * Drives one team member's battle card. SetTeamMember loads the member's level, attribute values
 * and element colour, and tints the turn background. Attack and defence labels show a base value
 * plus a bonus, where the bonus combines the member's bonus attribute with flat bonuses added by
 * skills during the battle. The Messenger refreshes these labels when attributes change and clears
 * the skill bonuses when a floor intro starts. A skill countdown set by SetPSkill is stepped down
 * by IncrementSkillTurnNumber until the skill panel opens, and SetSkillTurnNumberMax restores it.
 * SetTeamMember has to run before anything reads attributes, because _attributes is only assigned
 * there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Entity_Player : MonoBehaviour {
    public Image CharacterIcon;
    public Image TurnBackground;
    public Transform StatsPanel;
    public Transform SkillPanel;

    public TMPro.TextMeshProUGUI TextAttributeAttack;
    public TMPro.TextMeshProUGUI TextAttributeDefence;

    public Transform NonLeaderBackground;

    public Transform TurnsToActivatePanel;
    public TMPro.TextMeshProUGUI TextTurnsToActivate;

    public BaseAbilityScript PSkill;
    public BaseAbilityScript GSkill;

    public RectTransform[] SkillReadyEffects;

    private int _slotNumber;

    /// <summary>
    /// Maps attribute ID to value, taken from AttributeBodyMath.TryGetAttributes in SetTeamMember.
    /// </summary>
    private Dictionary<int, int> _attributes;
    /// <summary>
    /// Flat bonuses that skills add during a battle. They are summed on top of the attribute values
    /// and emptied when a floor intro starts.
    /// </summary>
    private List<AttributeBonus> _attributeBonuses;
    private int _elementType;
    private int _level;

    private int _spriteIndex;
    private int _characterID;
    private int _characterType;

    /// <summary>
    /// The full countdown length, kept so SetSkillTurnNumberMax can restore it. The field below
    /// holds the turns still remaining.
    /// </summary>
    private int _numberOfTurnsToSkill;
    private int _currentNumberOfTurnsToSkill;

    private void Awake() {
        // The skill panel stays hidden until the countdown reaches zero in
        // IncrementSkillTurnNumber.
        SkillPanel.gameObject.SetActive(false);
        _attributeBonuses = new List<AttributeBonus>();
        Messenger.AddListener<GenericMessage>(Constants.Messages.Player_Attributes_Updated.ToString(), UpdateAttributesTextValuesMessage);
        Messenger.AddListener<GenericMessage>(Constants.Messages.Battle_Floor_Intro_Started.ToString(), ResetAttributeBonuses);
    }

    public void SetTeamMember(ModelData_Character character) {
        CharacterIcon.SetSprite("character_icon_" + character.CharacterModel.SpriteIndex);

        _level = AttributeBodyMath.GetLevelFromExperience(character.ExperienceGained, character.CharacterModel.EvolutionLevel, character.CharacterModel.MaxLevel);
        _attributes = AttributeBodyMath.TryGetAttributes(character);
        _elementType = character.CharacterModel.CharacterColour;
        _spriteIndex = character.CharacterModel.SpriteIndex;

        // The labels are filled from the newly loaded attributes, with whatever skill bonuses are
        // already in the list.
        UpdateAttributeTextValues();

        // The checks are independent. If the colour matches none of the four, TurnBackground keeps
        // its previous colour.
        if (character.CharacterModel.CharacterColour == Constants.ElementColours.Red) {
            TurnBackground.color = Color.red;
        }
        if (character.CharacterModel.CharacterColour == Constants.ElementColours.Green) {
            TurnBackground.color = UnityHelper.ConvertHexToColor("51d995");
        }
        if (character.CharacterModel.CharacterColour == Constants.ElementColours.Blue) {
            TurnBackground.color = UnityHelper.ConvertHexToColor("0495ff");
        }
        if (character.CharacterModel.CharacterColour == Constants.ElementColours.Yellow) {
            TurnBackground.color = UnityHelper.ConvertHexToColor("CCB418");
        }
    }

    /// <summary>
    /// Runs on the floor intro message. With the list empty, each bonus label falls back to the
    /// bonus attribute alone.
    /// </summary>
    private void ResetAttributeBonuses(GenericMessage message) {
        _attributeBonuses.Clear();
        UpdateAttributeTextValues();
    }

    private void UpdateAttributesTextValuesMessage(GenericMessage message) {
        UpdateAttributeTextValues();
    }

    /// <summary>
    /// Labels read "base+bonus". For example, attack 120 with a BonusAttack attribute of 10 and two
    /// skill bonuses of 5 shows "120+20".
    /// </summary>
    private void UpdateAttributeTextValues() {
        TextAttributeAttack.text = string.Format("{0}+{1}", GetAttackAttribute(), GetBonusAttackAttribute());
        TextAttributeDefence.text = string.Format("{0}+{1}", GetDefenceAttribute(), GetBonusDefenceAttribute());
    }

    /// <summary>
    /// Slot 0 counts as the leader, showing the stats panel and hiding the non-leader background.
    /// Every other slot reverses both.
    /// </summary>
    public void SetSlotNumber(int slotNumber) {
        _slotNumber = slotNumber;
        if (slotNumber == 0) {
            SetStatsPanelEnabled(true);
            NonLeaderBackground.gameObject.SetActive(false);
        }
        else {
            SetStatsPanelEnabled(false);
            NonLeaderBackground.gameObject.SetActive(true);
        }
    }

    public int GetSlotNumber() {
        return _slotNumber;
    }

    public void SetStatsPanelEnabled(bool panelEnabled) {
        StatsPanel.gameObject.SetActive(panelEnabled);
    }

    public int GetElementalType() {
        return _elementType;
    }

    public int GetCharacterID() {
        return _characterID;
    }

    public int GetSpriteIndex() {
        return _spriteIndex;
    }

    public int GetCharacterType() {
        return _characterType;
    }

    public void SetCharacterID(int charID) {
        _characterID = charID;
    }

    public int GetAttackAttribute() {
        // A missing key makes FirstOrDefault return a default pair, so the value is 0. If
        // _attributes is still null, Where throws.
        return _attributes.Where(q => q.Key == Constants.Attributes.Attack).FirstOrDefault().Value;
    }

    public int GetHealthAttribute() {
        return _attributes.Where(q => q.Key == Constants.Attributes.Health).FirstOrDefault().Value;
    }

    public int GetDefenceAttribute() {
        return _attributes.Where(q => q.Key == Constants.Attributes.Defence).FirstOrDefault().Value;
    }

    public int GetBonusAttackAttribute() {
        // The bonus attribute value and every flat bonus recorded for the BonusAttack ID are added
        // together.
        int baseAttackFromAttributes = _attributes.Where(q => q.Key == Constants.Attributes.BonusAttack).FirstOrDefault().Value;
        int bonusAttackFromSkills = _attributeBonuses.Where(q => q.AttributeID == Constants.Attributes.BonusAttack).Sum(q => q.FlatBonusValue);
        return baseAttackFromAttributes + bonusAttackFromSkills;
    }

    /// <summary>
    /// Same sum as bonus attack but for key 5, bonus defence.
    /// </summary>
    public int GetBonusDefenceAttribute() {
        // A missing bonus-defence key contributes 0, exactly as in the attack version.
        int baseDefenceFromAttributes = _attributes.Where(q => q.Key == Constants.Attributes.BonusDefence).FirstOrDefault().Value;
        int bonusDefenceFromSkills = _attributeBonuses.Where(q => q.AttributeID == Constants.Attributes.BonusDefence).Sum(q => q.FlatBonusValue);
        return baseDefenceFromAttributes + bonusDefenceFromSkills;
    }

    public void OnClick_TryActivateSkill() {
        // Opens the confirmation window for PSkill whatever the countdown stands at. This method
        // does not check readiness.
        GameScene_InterfaceManager.Instance.ShowAbilityConfirmationWindow(PSkill);
    }

    public void SetPSkill(BaseAbilityScript abilityScript) {
        PSkill = abilityScript;
        // Both counters start at the skill's turn count. The first keeps the full length, and the
        // second counts down.
        _numberOfTurnsToSkill = PSkill.GetTurnsToActivate();
        _currentNumberOfTurnsToSkill = PSkill.GetTurnsToActivate();
        TextTurnsToActivate.text = _currentNumberOfTurnsToSkill.ToString();
    }

    public void SetGSkill(BaseAbilityScript abilityScript) {
        GSkill = abilityScript;
    }

    /// <summary>
    /// Counts down, despite the name. Only the call that lands exactly on zero swaps panels. With 3
    /// turns, the third call opens the skill panel, and any later calls go below zero without
    /// swapping again.
    /// </summary>
    public void IncrementSkillTurnNumber() {
        _currentNumberOfTurnsToSkill--;
        if (_currentNumberOfTurnsToSkill == 0) {
            TurnsToActivatePanel.gameObject.SetActive(false);
            SkillPanel.gameObject.SetActive(true);
            // SkillReadyEffects is indexed by element type, so it needs an entry for each element
            // colour value.
            SkillReadyEffects[_elementType].gameObject.SetActive(true);
        }
        TextTurnsToActivate.text = _currentNumberOfTurnsToSkill.ToString();
    }

    /// <summary>
    /// Restores the full countdown, shows the countdown panel and hides the skill panel. It also
    /// hides every ready effect, not just the one for this element.
    /// </summary>
    public void SetSkillTurnNumberMax() {
        _currentNumberOfTurnsToSkill = _numberOfTurnsToSkill;
        TurnsToActivatePanel.gameObject.SetActive(true);
        SkillPanel.gameObject.SetActive(false);

        for (int i = 0; i < SkillReadyEffects.Length; i++) {
            SkillReadyEffects[i].gameObject.SetActive(false);
        }

        TextTurnsToActivate.text = _currentNumberOfTurnsToSkill.ToString();
    }

    public void AddFlatBonusToAttribute(int attributeID, int flatBonus) {
        // Bonuses build up and duplicates are kept. Two bonuses of 5 on the same ID add 10.
        _attributeBonuses.Add(new AttributeBonus() { AttributeID = attributeID, FlatBonusValue = flatBonus });
    }

    public List<AttributeBonus> GetFlatBonusAttributes() {
        // Returns the live list, so a caller's changes show up in later bonus sums.
        return this._attributeBonuses;
    }
}

/// <summary>
/// A single flat bonus for one attribute ID, summed by the bonus getters.
/// </summary>
public class AttributeBonus {
    public int AttributeID { get; set; }
    public int FlatBonusValue { get; set; }
}
