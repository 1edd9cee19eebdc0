/*
 * Buttons that open the socket flow. From the lab, one sets up the character list to pick a
 * character to socket, with the lab home as the configured page and no filters added. From a
 * character detail page, the other passes the shown character to the socket page and navigates
 * there. Both wait for the 0.3 s punch tween to complete before switching pages.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Button_CharacterListSocket : MonoBehaviour
{
    public void OnClick_LoadCharacterView()
    {
        MasterAudio.PlaySound("ui_page_onAppear");
        transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.3f, 1, 1).OnComplete(() =>
        {
            MenuScene_InterfaceManager.Instance.SetCharacterListConfig(MenuScene_InterfaceManager.Instance.Page_Lab_Home, Constants.CharacterListActionTypes.SelectCharacterToSocket);
            MenuScene_InterfaceManager.Instance.SetCharacterListInstructions("Choose Base Material");
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Characters_Home);
        });
    }

    public void OnClick_LoadCharacterView_FromCharacterDetail()
    {
        MasterAudio.PlaySound("ui_page_onAppear");
        transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.3f, 1, 1).OnComplete(() =>
        {
			// The character is read when the tween completes, not at the moment of the click.
			var character = MenuScene_InterfaceManager.Instance.Page_Characters_CharacterDetail.GetComponent<Page_Characters_CharacterDetail>().GetAssignedCharacter();

            MenuScene_InterfaceManager.Instance.Page_Lab_SocketCharacter.GetComponent<Page_Lab_SocketCharacter>().SetCharacter(character);
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Lab_SocketCharacter);
        });
    }
}
