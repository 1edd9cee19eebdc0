/*
 * Animates an EnergyBar on the same object to show experience being gained. Both Add methods build
 * a DOTween sequence with one block per level crossed. Each block sets the bar range for that
 * level, fills to the top and broadcasts a level-up message with the new level. A final step then
 * sets the target level's range and invokes the caller's callback. SetBarFillFromExperience sets
 * the bar statically without animation.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ExperienceProgressBar : MonoBehaviour
{
    public TextMeshProUGUI CurrentLevelText;
    public TextMeshProUGUI CurrentExperienceText;
    private EnergyBar _experienceBar;
    /// <summary>
    /// Duration in seconds of each per-level fill in AddExperienceToBar only. The rank bar uses a
    /// fixed .8 seconds.
    /// </summary>
    private float _animationTime = 1.5f;

    void Awake()
    {
        _experienceBar = GetComponent<EnergyBar>();
    }

    public void AddExperienceToBar(
        ModelData_Character character,
        int experienceAdded,
        Action onCompleteCallback)
    {
        // The bar is fetched again in case this runs before Awake has cached it.
        if (_experienceBar == null) _experienceBar = GetComponent<EnergyBar>();
        var originalLevel = AttributeBodyMath.GetLevelFromExperience(
            character.ExperienceGained,
            character.CharacterModel.EvolutionLevel,
            character.CharacterModel.MaxLevel);
        var originalExperienceAmount = character.ExperienceGained;
        var targetLevel = AttributeBodyMath.GetLevelFromExperience(
            character.ExperienceGained + experienceAdded,
            character.CharacterModel.EvolutionLevel,
            character.CharacterModel.MaxLevel);
        // The number of level-ups to animate. For example, going from level 3 to level 5 gives two
        // loop blocks, for levels 4 and 5. A gain that stays within the same level gives zero
        // blocks, and only the final step runs.
        var totalLevelRange = targetLevel - originalLevel;

        var fillBarSequence = DOTween.Sequence();
        for (var i = 0; i < totalLevelRange; i++)
        {
            // Declared inside the loop body, so each block's closures capture their own level
            // rather than the last one. With originalLevel 3 and i 0 this is 4, and the range runs
            // from GetMaxExperienceForLevel(2) to GetMaxExperienceForLevel(3).
            var currentLoopLevel = originalLevel + (i + 1);
            var minExperienceForLevel = AttributeBodyMath.GetMaxExperienceForLevel(
                currentLoopLevel - 2, character.CharacterModel.EvolutionLevel);
            var maxExperienceForLevel = AttributeBodyMath.GetMaxExperienceForLevel(
                currentLoopLevel - 1, character.CharacterModel.EvolutionLevel);

            // The range is set inside a callback so it changes when playback reaches this block,
            // not when the sequence is built.
            fillBarSequence.AppendCallback(() =>
            {
                _experienceBar.SetValueMin(minExperienceForLevel);
                _experienceBar.SetValueMax(maxExperienceForLevel);
            });
            fillBarSequence.Append(DOTween.To(() => _experienceBar.valueCurrent,
                x => _experienceBar.valueCurrent = x, maxExperienceForLevel, _animationTime));
            fillBarSequence.AppendCallback(() =>
            {
                //Level up!
                Messenger.Broadcast(Constants.Messages.Character_LeveledUp.ToString(),
                    new GenericMessage {IntValue = currentLoopLevel});
                CurrentLevelText.text = "LEVEL " + currentLoopLevel;
                CurrentLevelText.gameObject.SetActive(true);
                CurrentLevelText.transform.DOPunchScale(new Vector3(.2f, .2f), .5f);
            });
            // The level text stays visible for .8 seconds and is then hidden before the next block
            // starts.
            fillBarSequence.AppendInterval(.8f);
            fillBarSequence.AppendCallback(() => { CurrentLevelText.gameObject.SetActive(false); });
        }

        fillBarSequence.AppendCallback(() =>
        {
            var targetLevelExperienceMin = AttributeBodyMath.GetMaxExperienceForLevel(
                targetLevel - 1,
                character.CharacterModel.EvolutionLevel);
            var targetLevelExperienceMax = AttributeBodyMath.GetMaxExperienceForLevel(
                targetLevel,
                character.CharacterModel.EvolutionLevel);

            _experienceBar.SetValueMin(targetLevelExperienceMin);
            _experienceBar.SetValueMax(targetLevelExperienceMax);

            // The character's stored experience is only updated when playback reaches this final
            // step, not when the method is called.
            character.ExperienceGained = originalExperienceAmount + experienceAdded;

            fillBarSequence.Append(DOTween.To(() => _experienceBar.valueCurrent,
                    x => _experienceBar.valueCurrent = x, character.ExperienceGained, 1f)
                .OnUpdate(() =>
                {
                    if (CurrentExperienceText != null)
                        CurrentExperienceText.text = "Experience: " + _experienceBar.valueCurrent;
                }));

            // The callback runs inside this same step, right after the final range is set. It does
            // not wait for the fill tween built just above.
            onCompleteCallback();
        });

        fillBarSequence.Play();
    }

    /// <summary>
    /// Same sequence shape, but for the player's rank. No stored value is updated here, and the
    /// "Rank." text stays visible after each rank-up instead of being hidden.
    /// </summary>
    public void AddExperienceToPlayerRankBar(
        int originalExperience,
        int experienceAdded,
        Action onCompleteCallback)
    {
        var originalLevel = AttributeBodyMath.GetPlayerRankFromExperience(originalExperience);
        var targetLevel = AttributeBodyMath.GetPlayerRankFromExperience(originalExperience + experienceAdded);
        var totalLevelRange = targetLevel - originalLevel;

        var fillBarSequence = DOTween.Sequence();
        for (var i = 0; i < totalLevelRange; i++)
        {
            var currentLoopLevel = originalLevel + (i + 1);
            var minExperienceForLevel = AttributeBodyMath.GetMaxExperienceForPlayerRank(
                currentLoopLevel - 2);
            var maxExperienceForLevel = AttributeBodyMath.GetMaxExperienceForPlayerRank(
                currentLoopLevel - 1);

            fillBarSequence.AppendCallback(() =>
            {
                _experienceBar.SetValueMin(minExperienceForLevel);
                _experienceBar.SetValueMax(maxExperienceForLevel);
            });
            // Unlike the character bar, the experience label is refreshed on every frame of each
            // per-rank fill.
            fillBarSequence.Append(DOTween.To(() => _experienceBar.valueCurrent,
                x => _experienceBar.valueCurrent = x, maxExperienceForLevel, .8f).OnUpdate(() =>
            {
                if (CurrentExperienceText != null)
                    CurrentExperienceText.text = "Experience: " + _experienceBar.valueCurrent;
            }));
            fillBarSequence.AppendCallback(() =>
            {
                //Level up!
                Messenger.Broadcast(Constants.Messages.Player_RankUp.ToString(),
                    new GenericMessage {IntValue = currentLoopLevel});
                CurrentLevelText.text = "Rank. " + currentLoopLevel;
                CurrentLevelText.transform.DOPunchScale(new Vector3(.2f, .2f), .3f);
            });
            fillBarSequence.AppendInterval(.3f);
        }

        fillBarSequence.AppendCallback(() =>
        {
            var targetLevelExperienceMin = AttributeBodyMath.GetMaxExperienceForPlayerRank(
                targetLevel - 1);
            var targetLevelExperienceMax = AttributeBodyMath.GetMaxExperienceForPlayerRank(
                targetLevel);

            _experienceBar.SetValueMin(targetLevelExperienceMin);
            _experienceBar.SetValueMax(targetLevelExperienceMax);

            fillBarSequence.Append(DOTween.To(() => _experienceBar.valueCurrent,
                x => _experienceBar.valueCurrent = x, originalExperience + experienceAdded, 1f));

            onCompleteCallback();
        });

        fillBarSequence.Play();
    }

    /// <summary>
    /// The bar range runs from the experience for currentLevel − 1 up to that for currentLevel. At
    /// level 10 the bar is drawn full at maxExperience, whatever currentExperience is, while the
    /// label still shows the raw value.
    /// </summary>
    public void SetBarFillFromExperience(int currentLevel, int currentExperience, int evoLevel)
    {
        var minExperience =
            AttributeBodyMath.GetExperiencePointsFromLevel(currentLevel - 1, evoLevel);
        var maxExperience =
            AttributeBodyMath.GetExperiencePointsFromLevel(currentLevel, evoLevel);

        if (CurrentExperienceText != null)
            CurrentExperienceText.text = "Experience: " + currentExperience;

        if (currentLevel == 10)
        {
            _experienceBar.SetValueMin(minExperience);
            _experienceBar.SetValueMax(maxExperience);
            _experienceBar.SetValueCurrent(maxExperience);
        }
        else
        {
            _experienceBar.SetValueMin(minExperience);
            _experienceBar.SetValueMax(maxExperience);
            _experienceBar.SetValueCurrent(currentExperience);
        }
    }

    /// <summary>
    /// Only affects sequences built after this call. A sequence that is already playing keeps the
    /// durations it was built with.
    /// </summary>
    public void SetAnimationTime(float animationTime)
    {
        _animationTime = animationTime;
    }
}
