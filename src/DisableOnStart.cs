using UnityEngine;
using UnityEngine.UI;

public class DisableOnStart : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Start runs only once per component, so re-enabling the object later keeps it active.
		gameObject.SetActive (false);
	}
}
