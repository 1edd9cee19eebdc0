/*
 * Requests a menu page from the interface manager, optionally after a punch-scale tween. It uses
 * the same Reg.Instance.NavigationPageIsTweening flag as the other navigation buttons to ignore
 * clicks while a transition is pending.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class Button_RequestNavigationPage : MonoBehaviour {

    public Transform PanelToShow;
    public bool PunchScaleBeforeTransition = false;
    public bool WaitForPunchToComplete = true;

    public void Button_OnClick()
    {
        //Do nothing if the button can't transition
        if (Reg.Instance.NavigationPageIsTweening)
            return;

        Reg.Instance.NavigationPageIsTweening = true;
        MasterAudio.PlaySound("ui_page_onAppear");
        Sequence buttonTweenSequence = DOTween.Sequence();

        if (PunchScaleBeforeTransition) //Punch scale
        {
            buttonTweenSequence.Append(transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.2f));
        }

        if (WaitForPunchToComplete) //Wait for punch
        {
            // The callback is inserted at 0.2 s, the same length as the punch here, so the page is
            // requested as the punch ends. With no punch, the sequence still waits 0.2 s.
            buttonTweenSequence.InsertCallback(0.2f, delegate () {
                Reg.Instance.NavigationPageIsTweening = false;
                MenuScene_InterfaceManager.Instance.RequestNavigationPage(PanelToShow);
            });
        }
        else //Don't wait for punch
        {
            // Fires at once. Unlike the home-row button, this leaves navigation history untouched.
            buttonTweenSequence.InsertCallback(0f, delegate () {
                Reg.Instance.NavigationPageIsTweening = false;
                MenuScene_InterfaceManager.Instance.RequestNavigationPage(PanelToShow);
            });
        }


    }
}
