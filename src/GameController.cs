using UnityEngine;
using DG.Tweening;

public class GameController : MonoBehaviour
{
	private static GameController _gameController;

	public static GameController Instance
	{
		get { return _gameController; }
	}

	/// <summary>
	/// Tweens and listeners are cleared first, so nothing from this scene targets destroyed objects
	/// after the switch.
	/// </summary>
	public void StartGame()
	{
		DOTween.KillAll(false);
		Messenger.Cleanup();
		BootController.Instance.SwitchScene(Constants.SceneNames.CharacterMenuScene);
	}

	public void RestartScene()
	{
		DOTween.KillAll(false);
		Messenger.Cleanup();
		// Loading a separate restart scene gives the game scene a real reload; asking for
		// GameScene itself would be ignored, because it is already the current scene.
		BootController.Instance.SwitchScene(Constants.SceneNames.RestartScene);
	}
	
	public void QuitToMenu()
	{
		DOTween.KillAll(false);
		Messenger.Cleanup();
		BootController.Instance.SwitchScene(Constants.SceneNames.CharacterMenuScene);
	}
	#region Unity Game Loops

	// method executes when: object is loaded before Start
	// lifetime: equals object lifetime
	// type: once
	protected void Awake()
	{
		// A duplicate instance logs an error but still overwrites the reference.
		if (_gameController != null) {
			Debug.LogError(name + ": error: already initialized", this);
		}
		_gameController = this;
	}
	
	// method executes when: object is deleted from memory
	// lifetime: once
	// type: once
	protected void OnDestroy()
	{
		if (_gameController != null) {
			_gameController = null;
		}
	}
	#endregion
}
