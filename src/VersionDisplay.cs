/*
 * At Start, shows the application version with a "v" prefix in a TextMeshPro label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VersionDisplay : MonoBehaviour
{
  public TextMeshProUGUI CurrentVersionNumber;
	
	// Use this for initialization
	void Start ()
	{
	  CurrentVersionNumber.text = $"v{Application.version}";
	}
}
