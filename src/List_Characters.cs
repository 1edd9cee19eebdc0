/*
 * Builds one list entry for each saved character progression record when the object is enabled,
 * and destroys them all when it is disabled. Progression records are copied from Reg, minus any
 * whose save key is in the save-key filter. Each record is matched to its database character model
 * and sorted by character class. Entries whose class is in the class filter are skipped. Filters
 * persist between enables, so callers add them before activating the object and empty them with
 * ClearCharacterListFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class List_Characters : MonoBehaviour
{
    public Transform ListItemCharacterPrefab;
    /// <summary>
    /// Save keys and class ids to hide from the next build; OnDisable does not reset these lists.
    /// </summary>
    private List<Guid> _characterSaveKeysToFilterOut;
    private List<int> _characterClassesToFilterOut;
    private List<GameObject> _gridSquares;

    private void Awake()
    {
        _characterSaveKeysToFilterOut = new List<Guid>();
        _characterClassesToFilterOut = new List<int>();
        _gridSquares = new List<GameObject>();
    }

    private void OnEnable()
    {
        var allCharacters = DatabaseManager.Instance.GetAllCharacters();


        // The records are copied into a new list, so removing filtered records never touches
        // Reg.Instance.CharacterProgression itself.
        var characterProgression = new List<Reg.CharacterProgress>();
        characterProgression.AddRange(Reg.Instance.CharacterProgression);

        if (_characterSaveKeysToFilterOut.Count > 0)
        {
            foreach (var characterFilter in _characterSaveKeysToFilterOut)
            {
                // Only the first record with a filtered key is removed, because FirstOrDefault
                // stops at the first match.
                var progressionToSkip = characterProgression.FirstOrDefault(q => q.CharacterSaveKey == characterFilter);
                if (progressionToSkip != null)
                {
                    characterProgression.Remove(progressionToSkip);
                }
            }
        }

        characterProgression = characterProgression.OrderBy(p => allCharacters.FirstOrDefault(q => q.CharacterID == p.CharacterID).CharacterClass).ToList();

        var characters = new List<Model_Character>();
        for (int i = 0; i < characterProgression.Count(); i++)
        {
            characters.Add(allCharacters.FirstOrDefault(q => q.CharacterID == characterProgression[i].CharacterID));
        }

        // Both lists are sorted on the same class key with a stable OrderBy, so characters[i] and
        // characterProgression[i] stay paired; the loop below relies on that index pairing.
        characters = characters.OrderBy(q => q.CharacterClass).ToList();

        for (int i = 0; i < characters.Count(); i++)
        {
            // Skipping with continue leaves both indexes in step, so the pairing still holds for
            // the entries that follow.
            if (_characterClassesToFilterOut.Contains(characters[i].CharacterClass))
                continue;

            ModelData_Character data = new ModelData_Character();
            data.CharacterModel = new Model_Character();
            data.CharacterModel = characters[i];
            data.ExperienceGained = characterProgression[i].ExperienceGained;
            data.CharacterSaveKey = characterProgression[i].CharacterSaveKey;
            data.NumberOfSocketsUsed = characterProgression[i].NumberOfSocketsUsed;
            data.AttackSocketPower = characterProgression[i].AttackSocketPower;
            data.DefenceSocketPower = characterProgression[i].DefenceSocketPower;
            data.HealthSocketPower = characterProgression[i].HealthSocketPower;
            data.SkillLevel = characterProgression[i].SkillLevel;
            data.CharacterLevel = AttributeBodyMath.GetLevelFromExperience(characterProgression[i].ExperienceGained, characters[i].EvolutionLevel, characters[i].MaxLevel);


            // Every created entry is tracked so that OnDisable can destroy it; otherwise each
            // enable would stack a new copy of the list on top of the old one.
            Transform gridSquare = Instantiate(ListItemCharacterPrefab, transform.position, Quaternion.identity);
            gridSquare.SetParent(transform, false);
            gridSquare.gameObject.SetActive(true);
            _gridSquares.Add(gridSquare.gameObject);

            gridSquare.GetComponent<ListItem_Character>().SetCharacter(data);
        }
    }


    private void OnDisable()
    {
        for (int i = 0; i < _gridSquares.Count; i++)
        {
            Destroy(_gridSquares[i]);
        }
        _gridSquares.Clear();
    }


    public void AddCharacterSaveKeyListFilter(Guid characterIDToFilter)
    {
        if (_characterSaveKeysToFilterOut == null)
            _characterSaveKeysToFilterOut = new List<Guid>();

        _characterSaveKeysToFilterOut.Add(characterIDToFilter);
    }

    public void AddCharacterClassFilter(int classToFilter)
    {
        if (_characterClassesToFilterOut == null)
            _characterClassesToFilterOut = new List<int>();

        _characterClassesToFilterOut.Add(classToFilter);
    }

    public void AddCharacterSaveKeyListFilter(List<Guid> characterSaveKeyToFilter)
    {
        if (_characterSaveKeysToFilterOut == null)
            _characterSaveKeysToFilterOut = new List<Guid>();

        _characterSaveKeysToFilterOut.AddRange(characterSaveKeyToFilter);
    }

    /// <summary>
    /// Empties both filters; entries that are already built stay until the next disable and enable.
    /// </summary>
    public void ClearCharacterListFilter()
    {
        if (_characterSaveKeysToFilterOut != null)
        {
            _characterSaveKeysToFilterOut.Clear();
        }
        if(_characterClassesToFilterOut != null)
        {
            _characterClassesToFilterOut.Clear();
        }
    }
}
