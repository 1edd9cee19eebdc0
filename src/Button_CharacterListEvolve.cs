/*
 * Buttons that open the evolve flow, either through the character list or directly from a
 * character detail page. The list route builds a filter of save keys from the player's
 * progression. For each saved character whose database entry has an empty NextEvolutionForm, it
 * collects the save key. It passes that list as a filter before navigating. Both routes wait for
 * the 0.3 s punch-scale to complete.
 */
using System;
using System.Collections.Generic;

using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Button_CharacterListEvolve : MonoBehaviour
{
    public void OnClick_LoadCharacterView()
    {
		MasterAudio.PlaySound("ui_page_onAppear");
        transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.3f, 1, 1).OnComplete(() =>
        {
            MenuScene_InterfaceManager.Instance.SetCharacterListConfig(MenuScene_InterfaceManager.Instance.Page_Lab_EvolveCharacter, Constants.CharacterListActionTypes.SelectCharacterToEvolve);
            MenuScene_InterfaceManager.Instance.SetCharacterListInstructions("Choose Base Material");

            var saveProgressIDs = new List<Guid>();
            var characters = DatabaseManager.Instance.GetAllCharacters();

			// The nested loops compare every progression entry with every database character. A
			// progression entry whose CharacterID matches no database character adds nothing. An
			// empty progression gives an empty key list, which is still passed as the filter.
			foreach (var progress in Reg.Instance.CharacterProgression)
			{
                foreach (var character in characters)
                {
                    if (character.CharacterID == progress.CharacterID && character.NextEvolutionForm == Guid.Empty)
                    {
                        saveProgressIDs.Add(progress.CharacterSaveKey);
                    }
                }
			}

            MenuScene_InterfaceManager.Instance.AddCharacterSaveKeyListFilter(saveProgressIDs);
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Characters_Home); 
        });
    }

    public void OnClick_LoadCharacterView_FromCharacterDetail()
    {
		MasterAudio.PlaySound("ui_page_onAppear");
        transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.3f, 1, 1).OnComplete(() =>
        {
			var character = MenuScene_InterfaceManager.Instance.Page_Characters_CharacterDetail.GetComponent<Page_Characters_CharacterDetail>().GetAssignedCharacter();

            MenuScene_InterfaceManager.Instance.Page_Lab_EvolveCharacter.GetComponent<Page_Lab_EvolveCharacter>().SetCharacter(character);
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Lab_EvolveCharacter);
        });
    }
}
