/*
 * Runs every scene change through a per-frame state machine on one persistent object. Its first
 * Update keeps the object across loads, publishes it as Instance, fills a delegate table indexed
 * by SceneState, fixes the frame rate at 60 with vSync off, initialises DOTween, calls
 * Messenger.Cleanup and queues AutoloadScene. Each later Update runs the current state's delegate,
 * which walks Reset, Preload, Load, Unload, Postload, Ready and Run, waiting in Load and Unload
 * for their async operations. Other controllers call SwitchScene, and Run restarts the cycle once
 * the requested name differs from the current one.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class BootController : MonoBehaviour
{
	/// <summary>
	/// Set on the first Update, not in Awake, so Instance stays null until then and again after
	/// OnDestroy.
	/// </summary>
	private static BootController _bootController;
	private string _currentSceneName;
	private string _nextSceneName;
    private AsyncOperation _resourceUnloadTask;
    private AsyncOperation _sceneLoadTask;
    private SceneState _sceneState;
    private UpdateDelegate[] _updateDelegates;
	private bool _sceneHasBooted = false;

    public string AutoloadScene;

	public static BootController Instance
	{
		get { return _bootController; }
	}

	/// <summary>
	/// Only records the request, which Run picks up on a later frame. Calls made before boot, or
	/// naming the current scene, are ignored. A call during a load overwrites _nextSceneName, and
	/// Postload takes whatever it holds at that moment as the current scene.
	/// </summary>
	public void SwitchScene(string nextSceneName)
    {
		if (_bootController != null) {
			if (_bootController._currentSceneName != nextSceneName) {
				_bootController._nextSceneName = nextSceneName;
			}
		}
    }

	protected void Awake()
	{
	}

	protected void OnDestroy()
    {
		if (_updateDelegates != null) {
			for (int i = 0; i < (int) SceneState.Count; ++i) {
				_updateDelegates[i] = null;
			}
			_updateDelegates = null;
		}
		if (_bootController != null) {
			_bootController = null;
		}
	}

	protected void OnDisable()
	{
	}

	protected void OnEnable()
	{
	}

	protected void Start()
	{
	}

    protected void Update()
    {
		if (!_sceneHasBooted) {
			_sceneHasBooted = true;
			DontDestroyOnLoad(gameObject);
			_bootController = this;
			_updateDelegates = new UpdateDelegate[(int) SceneState.Count];
			_updateDelegates[(int) SceneState.Reset] = new UpdateDelegate(UpdateSceneReset);
			_updateDelegates[(int) SceneState.Preload] = new UpdateDelegate(UpdateScenePreload);
			_updateDelegates[(int) SceneState.Load] = new UpdateDelegate(UpdateSceneLoad);
			_updateDelegates[(int) SceneState.Unload] = new UpdateDelegate(UpdateSceneUnload);
			_updateDelegates[(int) SceneState.Postload] = new UpdateDelegate(UpdateScenePostload);
			_updateDelegates[(int) SceneState.Ready] = new UpdateDelegate(UpdateSceneReady);
			_updateDelegates[(int) SceneState.Run] = new UpdateDelegate(UpdateSceneRun);
            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 0;
            DOTween.Init(false, false, LogBehaviour.Verbose); 
            Messenger.Cleanup();
			_nextSceneName = AutoloadScene;
            _sceneState = SceneState.Reset;
        }
		if (_updateDelegates[(int) _sceneState] != null) {
			_updateDelegates[(int) _sceneState]();
		}
    }

	private void UpdateSceneReset()
    {
        GC.Collect();
        _sceneState = SceneState.Preload;
    }

	private void UpdateScenePreload()
    {
		// LoadSceneAsync in single mode replaces the loaded scenes; this object survives only
		// because Update called DontDestroyOnLoad on it.
		_sceneLoadTask = SceneManager.LoadSceneAsync(_nextSceneName);
        _sceneState = SceneState.Load;
    }
    
	private void UpdateSceneLoad()
    {
		if (_sceneLoadTask.isDone) {
            _sceneState = SceneState.Unload;
        }
    }
    
	private void UpdateSceneUnload()
    {
        // Works in two phases: the first frame starts the unload and later frames poll it.
        // Clearing the field afterwards lets the next cycle start a fresh unload.
        if (_resourceUnloadTask == null) {
            _resourceUnloadTask = Resources.UnloadUnusedAssets();
        } else if (_resourceUnloadTask.isDone) {
			_resourceUnloadTask = null;
            _sceneState = SceneState.Postload;
        }
    }
    
	private void UpdateScenePostload()
    {
        _currentSceneName = _nextSceneName;
        _sceneState = SceneState.Ready;
    }
    
	private void UpdateSceneReady()
    {
        _sceneState = SceneState.Run;
    }
    
	private void UpdateSceneRun()
    {
		if (_currentSceneName != _nextSceneName) {
			_sceneState = SceneState.Reset;
		}
    }
	
	public SceneState GetSceneState()
    {
        return _sceneState;
    }
	
    // enums

    public enum SceneState
	{
		Reset,
		Preload,
		Load,
		Unload,
		Postload,
		Ready,
		Run,
		/// <summary>
		/// Count must stay last, because its value sizes the delegate table and bounds the loop in
		/// OnDestroy.
		/// </summary>
		Count,
	}

    // delegates

    private delegate void UpdateDelegate();
}
