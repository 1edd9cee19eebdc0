/*
 * Buttons that open the enhance flow. From the lab, one button sets up the character list to pick
 * a base character to enhance, with class filters, and then shows that list. From a character
 * detail page, the other passes the shown character straight to the enhance page. Both play a
 * sound and wait for the 0.2 s punch-scale to finish before changing pages.
 */
using System.Linq;

using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Button_CharacterListEnhance : MonoBehaviour
{
    public void OnClick_LoadCharacterView()
    {
        MasterAudio.PlaySound("ui_page_onAppear");
		// The config, instructions and filters are applied inside OnComplete, so they are set only
		// once the punch ends, just before the list page is requested.
		transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.2f, 1, 1).OnComplete(() =>
		{
			MenuScene_InterfaceManager.Instance.SetCharacterListConfig(MenuScene_InterfaceManager.Instance.Page_Lab_Home, Constants.CharacterListActionTypes.SelectCharacterToEnhance);
			MenuScene_InterfaceManager.Instance.SetCharacterListInstructions("Choose Base Material");

			// Filter by list
			var materials = DatabaseManager.Instance.GetAllCharacters().Where(q => q.CharacterClass == Constants.CharacterClasses.EvolutionMaterial || q.CharacterClass == Constants.CharacterClasses.ExperienceMaterial || q.CharacterClass == Constants.CharacterClasses.SocketMaterial).ToList();
			// Adds one class filter per matching character, so a class shared by several
			// characters is passed to AddCharacterClassFilter once for each of them.
			foreach (var material in materials)
			{
				MenuScene_InterfaceManager.Instance.AddCharacterClassFilter(material.CharacterClass);
			}
			MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Characters_Home); 
		});
	}

    public void OnClick_LoadCharacterView_FromCharacterDetail()
    {
        MasterAudio.PlaySound("ui_page_onAppear");
        transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.2f, 1, 1).OnComplete(() => 
        {
			var character = MenuScene_InterfaceManager.Instance.Page_Characters_CharacterDetail.GetComponent<Page_Characters_CharacterDetail>().GetAssignedCharacter();

            MenuScene_InterfaceManager.Instance.Page_Lab_EnhanceCharacter.GetComponent<Page_Lab_EnhanceCharacter>().SetCharacter(character);
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Lab_EnhanceCharacter);
        });
    }
}
