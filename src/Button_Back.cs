/*
 * Drives a back button that returns to the newest page in Reg.Instance.NavigationHistory. The
 * button can be pressed only when the history has entries. A press plays a sound and a
 * punch-scale, raises the back-click flag, removes the last history entry and asks the interface
 * manager to navigate to that page.
 */
using System.Collections.Generic;
using System.Linq;

using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Button_Back : MonoBehaviour
{
    private Button _backButton;

	private void Awake()
    {
        _backButton = GetComponent<Button>();
        _backButton.interactable = false;
	}

    private void OnEnable()
    {
        TryEnableBackButton();
    }

    private void TryEnableBackButton()
    {
        // The history is checked only when the button is enabled, so the button keeps the state
        // the history had at that moment.
        _backButton.interactable = (Reg.Instance.NavigationHistory.Count > 0);
    }
     
    public void OnInputDown_NavigateBack()
    {
        // Presses are ignored while a page transition tween is running, so the sound, the flag and
        // the history stay unchanged mid-transition.
        if (Reg.Instance.NavigationPageIsTweening)
        {
            return;
        }

        MasterAudio.PlaySound("ui_subpage_onAppear");
        transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.2f, 1, 1);
        Reg.Instance.NavigationBackButtonClicked = true;

        var previousPage = Reg.Instance.NavigationHistory.LastOrDefault();
        if (previousPage != null)
        {
            Reg.Instance.NavigationHistory.Remove(Reg.Instance.NavigationHistory.LastOrDefault());
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(previousPage.transform);
        }
        else
        {
            GameManager.Instance.PrintDebug("#ERROR# Back button had null error");
        }
    }
}
