/*
 * While the menu home page is active, darkens a sprite by its distance from a camera and tweens it
 * back to white when close.
 */
using DG.Tweening;
using UnityEngine;

public class TintFromCameraDistance : MonoBehaviour 
{

	public Camera PerspecticeCamera;
	public float DistanceFactor = 2000.0f;
	private SpriteRenderer _spriteRenderer;

	void Awake ()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
	}


	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	    if (!MenuScene_InterfaceManager.Instance.Page_Overview_Home.gameObject.activeInHierarchy)
	        return;

		float distance = Vector3.Distance(transform.position, PerspecticeCamera.transform.position);
		 
		// Distance grows tint loss cubically; distance 10 with factor 2000 gives 1000 × 0.5 / 2000
		// = 0.25, so tint 0.75.
		float tint = 1.0f - Mathf.Clamp(distance*distance*distance*0.5f /DistanceFactor, 0, 1);

	    if (tint > .9)
	    {
	        _spriteRenderer.DOColor(Color.white, .2f);
	    }
	    else
	    {
            // The running colour tween is stopped so it cannot overwrite the grey set below.
            _spriteRenderer.DOKill();
            _spriteRenderer.color = new Color(tint, tint, tint);
	    }

	}
}
