/*
 * Drives a home-row tab button in the menu scene. A click plays a sound and broadcasts a message
 * that deselects every home-row button, including this one. After an optional punch-scale tween,
 * it marks itself selected, asks the interface manager for its page and clears the navigation
 * history. The shared Reg.Instance.NavigationPageIsTweening flag makes further clicks return early
 * until the tween callback clears it. Selection is shown only by swapping the Image sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class Button_HomeRow : MonoBehaviour
{
    public Transform PanelToShow;
    public Sprite ButtonGraphicNotSelected;
    public Sprite ButtonGraphicSelected;
    public bool IsSelected;
    private Button _button;
    public bool PunchScaleBeforeTransition = false;
    public bool WaitForPunchToComplete = true;

    private void Awake()
    {
        _button = GetComponent<Button>();
        // Every home-row button listens on this same message, so one broadcast deselects all of
        // them, the sender included.
        Messenger.AddListener<GenericMessage>(Constants.Messages.Interface_MenuScene_SetHomeRowButtons_Interactive.ToString(), SetButtonInteractive);

        // Applies the selected sprite at start for the button flagged in the inspector; other
        // buttons keep whatever sprite their Image already has.
        if (IsSelected == true)
            SetButtonSelected(true);
    }

    public void Button_OnClick()
    {
        //Do nothing if the button can't transition
        if (Reg.Instance.NavigationPageIsTweening)
        {
            return;
        }

        MasterAudio.PlaySound("ui_page_onAppear");

        //Set all buttons to not selected
        Messenger.Broadcast<GenericMessage>(Constants.Messages.Interface_MenuScene_SetHomeRowButtons_Interactive.ToString(), new GenericMessage() { Origin = this.gameObject });

        // The broadcast above has already deselected this button too. From here until the callback
        // below clears the flag, any click on a navigation button returns early.
        Reg.Instance.NavigationPageIsTweening = true;

        Sequence buttonTweenSequence = DOTween.Sequence();

        if (PunchScaleBeforeTransition) //Punch scale
        {
            buttonTweenSequence.Append(transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.3f));
        }

        if (WaitForPunchToComplete) //Wait for punch
        {
            // AppendCallback runs after everything already in the sequence, so it fires after the
            // 0.3 s punch, or at once when no punch was appended.
            buttonTweenSequence.AppendCallback(delegate ()
            {
                Reg.Instance.NavigationPageIsTweening = false;
                SetButtonSelected(true);
                MenuScene_InterfaceManager.Instance.RequestNavigationPage(PanelToShow);
                // Unlike Button_RequestNavigationPage, a home-row jump also empties the navigation
                // history.
                Reg.Instance.NavigationHistory.Clear();
            });
        }
        else //Don't wait for punch
        {
            // Inserting at time 0 fires the callback at the start of the sequence, so the page
            // request runs alongside the punch rather than after it.
            buttonTweenSequence.InsertCallback(0f, delegate () {
                Reg.Instance.NavigationPageIsTweening = false;
                SetButtonSelected(true);
                MenuScene_InterfaceManager.Instance.RequestNavigationPage(PanelToShow);
                Reg.Instance.NavigationHistory.Clear();
            });

        }
    }

    private void SetButtonSelected(bool isSelected)
    {
        IsSelected = isSelected;

        if (isSelected)
            gameObject.GetComponent<Image>().sprite = ButtonGraphicSelected;
        else
            gameObject.GetComponent<Image>().sprite = ButtonGraphicNotSelected;
    }

    /// <summary>
    /// Handler for the deselect broadcast; the message content, including Origin, is ignored.
    /// </summary>
    private void SetButtonInteractive(GenericMessage message)
    {
        SetButtonSelected(false);
    }
}
