/*
 * Serializable progress record for one owned character: its model, experience, socket powers,
 * skill level and save key. CharacterLevel is a cached value that UpdateShortcutProperties derives
 * from the experience.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class ModelData_Character 
{
    public Model_Character CharacterModel { get; set; }
    public int ExperienceGained { get; set; }
    public int NumberOfSocketsUsed { get; set; }
    public int AttackSocketPower { get; set; }
    public int DefenceSocketPower { get; set; }
    public int HealthSocketPower { get; set; }
    public int SkillLevel { get; set; }
    public int CharacterLevel { get; set; }
    public Guid CharacterSaveKey { get; set; }
    /// <summary>
    /// Recomputes CharacterLevel from ExperienceGained, bounded by the model's EvolutionLevel and
    /// MaxLevel. CharacterModel must be set, and the method should run again after experience
    /// changes, or the cached level goes stale.
    /// </summary>
    public void UpdateShortcutProperties()
    {
        this.CharacterLevel = AttributeBodyMath.GetLevelFromExperience(this.ExperienceGained, this.CharacterModel.EvolutionLevel, this.CharacterModel.MaxLevel);
    }

    /// <summary>
    /// Copies every property from the given record, including the cached CharacterLevel and the
    /// save key, so the copy keeps the same identity.
    /// </summary>
    public ModelData_Character(ModelData_Character oldCharacterProgress)
    {
        this.CharacterModel = oldCharacterProgress.CharacterModel;
        this.ExperienceGained = oldCharacterProgress.ExperienceGained;
        this.NumberOfSocketsUsed = oldCharacterProgress.NumberOfSocketsUsed;
        this.AttackSocketPower = oldCharacterProgress.AttackSocketPower;
        this.DefenceSocketPower = oldCharacterProgress.DefenceSocketPower;
        this.HealthSocketPower = oldCharacterProgress.HealthSocketPower;
        this.SkillLevel = oldCharacterProgress.SkillLevel;
        this.CharacterLevel = oldCharacterProgress.CharacterLevel;
        this.CharacterSaveKey = oldCharacterProgress.CharacterSaveKey;
    }

    /// <summary>
    /// Gives serializers a public parameterless constructor; all numbers start at zero,
    /// CharacterModel is null and CharacterSaveKey is Guid.Empty.
    /// </summary>
    public ModelData_Character() { }
}
