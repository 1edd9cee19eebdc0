/*
 * Spawns one crate item per reward under this transform, rolls a character for each, and returns
 * the rolled IDs. AnimateOpeningCrates then reveals the crates in creation order and finally
 * invokes the caller's callback. SetCrates must run first, because it creates the crate list the
 * animation walks.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class List_CrateRewards : MonoBehaviour
{
    public Transform ListItemCratePrefab;
    /// <summary>
    /// Both lists are replaced on every SetCrates call. Items spawned by an earlier call stay in
    /// the hierarchy but are no longer tracked.
    /// </summary>
    private List<ListItem_CrateReward> _crates;
    private List<Guid> _unlockedCharacterIDs;

    /// <summary>
    /// Creates numberOfCrates crates; returns the rolled character IDs in crate order.
    /// </summary>
    public List<Guid> SetCrates(int numberOfCrates)
    {
        var allCharacters = DatabaseManager.Instance.GetAllCharacters();
        _unlockedCharacterIDs = new List<Guid>();

        _crates = new List<ListItem_CrateReward>();
        for (var i = 0; i < numberOfCrates; i++)
        {
            // Passing false to SetParent keeps the prefab's local layout values instead of
            // preserving its world position.
            var newCrateItem = Instantiate(ListItemCratePrefab, Vector3.zero, Quaternion.identity);
            newCrateItem.SetParent(transform, false);
            newCrateItem.gameObject.SetActive(true);

            var newCrateScript = newCrateItem.GetComponent<ListItem_CrateReward>();
            // Each crate is rolled separately using the current quest and the player's account
            // experience.
            var character = CharacterEvolutionMath.GetRandomCharacterFromCrate(allCharacters,
                Reg.Instance.CurrentQuest, Reg.Instance.PlayerAccountProgression.ExperienceGained);
            newCrateScript.SetCrateReward(character);

            _crates.Add(newCrateScript);
            _unlockedCharacterIDs.Add(character.CharacterID);
        }

        // The returned list is the same instance kept in the field, so changes by the caller are
        // visible here.
        return _unlockedCharacterIDs;
    }

    public void AnimateOpeningCrates(Action onCompleteCallback)
    {
        var crateOpenSequence = DOTween.Sequence();

        // Timing: a one-second lead-in, then one crate every .7 seconds. With three crates the
        // reveals happen at 1, 1.7 and 2.4 seconds, and the callback runs at 3.1 seconds.
        crateOpenSequence.AppendInterval(1f);
        foreach (var crate in _crates)
        {
            crateOpenSequence.AppendCallback(() => { crate.AnimateCrateReward(); });
            crateOpenSequence.AppendInterval(.7f);
        }

        crateOpenSequence.AppendCallback(() => { onCompleteCallback(); });
    }
}
