/*
 * Fills a debug list at Start with one ListItem_CharacterDebugInfo row per character from the
 * database, in the order GetAllCharacters returns them.
 */
using UnityEngine;
using System.Collections.Generic;

public class List_CharacterDebugInfo : MonoBehaviour
{

    public Transform ListItemCharacterDebugInfo;

    // Use this for initialization
    void Start()
    {
        List<Model_Character> allCharacters = DatabaseManager.Instance.GetAllCharacters();


        foreach (Model_Character characterModel in allCharacters)
        {
            Transform characterDebugInfoItem = Instantiate(ListItemCharacterDebugInfo, Vector2.zero, Quaternion.identity);
            // Passing false keeps the prefab's local position and scale instead of adjusting them
            // to preserve the world position.
            characterDebugInfoItem.SetParent(this.transform, false);

            characterDebugInfoItem.GetComponent<ListItem_CharacterDebugInfo>().SetCharacter(characterModel);
        }
    }
}
