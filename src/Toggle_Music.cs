/*
 * On start, sets a UI toggle to the saved music setting, and broadcasts each change as an
 * Interface_MusicToggled message.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toggle_Music : MonoBehaviour {

    public Toggle ToggleElement;

	private void Start()
    {
        ToggleElement.isOn = Reg.Instance.MusicEnabled;
    }

    public void ToggleMusic(bool enabled)
    {
        Messenger.Broadcast<GenericMessage>(Constants.Messages.Interface_MusicToggled.ToString(), new GenericMessage { BoolValue = enabled });
    }
}
