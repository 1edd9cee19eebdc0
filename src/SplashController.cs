using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class SplashController : MonoBehaviour
{
	private static SplashController _splashController;

	public static SplashController Instance
	{
		get { return _splashController; }
	}

	/// <summary>
	/// Switches scenes straight away, with no check of the loader's state.
	/// </summary>
	public void StartGame()
	{
		BootController.Instance.SwitchScene(Constants.SceneNames.CharacterMenuScene);
	}

	#region Unity Game Loops

	// method executes when: object is loaded before Start
	// lifetime: equals object lifetime
	// type: once
	protected void Awake()
	{
		if (_splashController != null) {
			Debug.LogError(name + ": error: already initialized", this);
		}
		_splashController = this;
	}
	
	// method executes when: object is deleted from memory
	// lifetime: once
	// type: once
	protected void OnDestroy()
	{
		if (_splashController != null) {
			_splashController = null;
		}
	}
	
	// method executes when: object is disabled
	// type: once
	protected void OnDisable()
	{
	}

	// method executes when: object is enabled
	// type: once
	protected void OnEnable()
	{
	}

	// method executes when: before first Update and after all Awake
	// lifetime: once per instance
	// type: once
	protected void Start()
	{
		// Holds the splash screen on view for at least 2 seconds.
		StartCoroutine(WaitAndLoad(2f));
	}
	
	IEnumerator WaitAndLoad(float wait)
	{
		yield return new WaitForSeconds(wait);
		// The menu switch happens only once the loader reaches Run, so the request is not lost
		// mid-load.
		if (BootController.Instance.GetSceneState() == BootController.SceneState.Run) {
			BootController.Instance.SwitchScene(Constants.SceneNames.CharacterMenuScene);
		} else {
			// Later retries use 0.1 s instead of the full 2 s wait.
			StartCoroutine(WaitAndLoad(0.1f));
		}
	}
	#endregion
}
