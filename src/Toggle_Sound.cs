/*
 * On start, the toggle shows the saved SoundEnabled value, and changes are broadcast as
 * Interface_SoundToggled messages carrying the new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toggle_Sound : MonoBehaviour {

    public Toggle ToggleElement;

    // Use this for initialization
    void Start () {

        ToggleElement.isOn = Reg.Instance.SoundEnabled;
	}

    public void ToggleAudio(bool enabled)
    {
        Messenger.Broadcast<GenericMessage>(global::Constants.Messages.Interface_SoundToggled.ToString(), new GenericMessage { BoolValue = enabled });
    }
}
