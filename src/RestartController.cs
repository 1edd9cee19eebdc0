using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Loads a relay scene and then immediately requests GameScene again, so the game scene gets a full
/// reload.
/// </summary>
public class RestartController : MonoBehaviour
{
	private static RestartController _restartController;

	public static RestartController Instance
	{
		get { return _restartController; }
	}

	#region Unity Game Loops

	// method executes when: object is loaded before Start
	// lifetime: equals object lifetime
	// type: once
	protected void Awake()
	{
		if (_restartController != null) {
			Debug.LogError(name + ": error: already initialized", this);
		}
		_restartController = this;
	}
	
	// method executes when: object is deleted from memory
	// lifetime: once
	// type: once
	protected void OnDestroy()
	{
		if (_restartController != null) {
			_restartController = null;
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
		// The short delay gives the loader time to leave the load states before the request is
		// made.
		StartCoroutine(WaitAndLoad(0.1f));
	}
	
	IEnumerator WaitAndLoad(float wait)
	{
		yield return new WaitForSeconds(wait);
		// Requests are made only in Run: a request during loading would be overwritten when
		// Postload sets the current scene.
		if (BootController.Instance.GetSceneState() == BootController.SceneState.Run) {
			BootController.Instance.SwitchScene(Constants.SceneNames.GameScene);
		} else {
			// If the loader is not in Run yet, this polls again every 0.1 s until it is.
			StartCoroutine(WaitAndLoad(0.1f));
		}
	}
	#endregion
}
