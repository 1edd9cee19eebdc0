using UnityEngine;
using DG.Tweening;

/// <summary>
/// Per-scene controller for the character menu, reachable through a static Instance.
/// </summary>
public class CharacterMenuController : MonoBehaviour
{
	private static CharacterMenuController _characterMenuController;

	public static CharacterMenuController Instance
	{
		get { return _characterMenuController; }
	}

	/// <summary>
	/// Kills all tweens and clears message listeners before the switch, so nothing from this scene
	/// runs into the next one.
	/// </summary>
	public void SwitchToGameScene()
	{
		DOTween.KillAll(false);
		Messenger.Cleanup();
		BootController.Instance.SwitchScene(Constants.SceneNames.GameScene);
	}

	#region Unity Game Loops

	// method executes when: object is loaded before Start
	// lifetime: equals object lifetime
	// type: once
	protected void Awake()
	{
		// A second instance only logs the error; the newest one still replaces the first.
		if (_characterMenuController != null) {
			Debug.LogError(name + ": error: already initialized", this);
		}
		_characterMenuController = this;
	}
	
	// method executes when: object is deleted from memory
	// lifetime: once
	// type: once
	protected void OnDestroy()
	{
		// Clears the static reference when this is the registered instance, so Instance returns
		// null once the scene has been unloaded.
		if (_characterMenuController == this) {
			_characterMenuController = null;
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
	}

	#endregion
}
