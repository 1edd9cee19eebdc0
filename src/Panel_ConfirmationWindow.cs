/*
 * Modal confirmation dialog. Each time it is enabled, it fades a dark overlay to half alpha and
 * bounces the content in from zero scale. SetConfirmationWindowMessage supplies the text and the
 * callback that confirm runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class Panel_ConfirmationWindow : MonoBehaviour {

    public Action OnConfirmClickEvent;
    public TextMeshProUGUI ConfirmationMessage;
    public Image BlackMaskOverlay;
    public RectTransform ContentPanel;
    private void OnEnable()
    {
        BlackMaskOverlay.gameObject.SetActive(true);
        BlackMaskOverlay.DOFade(0.5f, 0.5f);
        ContentPanel.localScale = Vector3.zero;
        ContentPanel.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBounce);
        
    }

    public void OnConfirmButtonClick()
    {
        // Only runs the callback, so the window stays open. A callback must have been set first.
        OnConfirmClickEvent();
    }

    public void OnCancelButtonClick()
    {
        BlackMaskOverlay.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void SetConfirmationWindowMessage(Action callback, string message)
    {
        ConfirmationMessage.text = message;
        OnConfirmClickEvent = callback;
    }
}
