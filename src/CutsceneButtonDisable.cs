/*
 * Lets a button follow broadcast enable/disable messages. The message's BoolValue sets the
 * button's interactable flag and, when FadeButtonOnDisable is set, fades a CanvasGroup to alpha 1
 * or .6 over .2 seconds. Awake guarantees the CanvasGroup exists before any message arrives.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CutsceneButtonDisable : MonoBehaviour
{
    private Button _button;
    private CanvasGroup _canvasGroup;
    public bool FadeButtonOnDisable = true;

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();

        // A CanvasGroup is added when none exists, so the fade calls always have a target.
        if (_canvasGroup == null)
        {
            gameObject.AddComponent<CanvasGroup>();
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        _button = GetComponent<Button>();

        Messenger.AddListener<GenericMessage>(
            Constants.Messages.Interface_Buttons_SetEnabled.ToString(),
            SetButtonEnabled);
    }

    /// <summary>
    /// The listener is tied to Awake/OnDestroy rather than enable/disable, so the button keeps
    /// reacting to messages while its object is inactive.
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener<GenericMessage>(
            Constants.Messages.Interface_Buttons_SetEnabled.ToString(),
            SetButtonEnabled);
    }

    void SetButtonEnabled(GenericMessage message)
    {
        var interactable = message.BoolValue;

        if (interactable)
        {
            _button.interactable = true;

            if (FadeButtonOnDisable)
            {
                _canvasGroup.DOFade(1f, .2f);
            }
        }
        else
        {
            _button.interactable = false;

            if (FadeButtonOnDisable)
            {
                _canvasGroup.DOFade(.6f, .2f);
            }
        }
    }
}
