using UnityEngine;
using UnityEngine.UI;

public class RigidbodyPause : MonoBehaviour
{
	private Vector2 _velocity;
	private float angularVelocity;

	private Rigidbody2D _rigidbody2d;

	// Use this for initialization
	void Awake()
	{
		_rigidbody2d = GetComponent<Rigidbody2D>();
	}

	public void Pause()
	{
		_velocity = _rigidbody2d.velocity;
		angularVelocity = _rigidbody2d.angularVelocity;
		// Velocity and spin are saved before switching to Static, and UnPause restores them after
		// going back to Dynamic.
		_rigidbody2d.bodyType = RigidbodyType2D.Static;
	}

	public void UnPause()
	{
		if (_rigidbody2d == null)
		{
			_rigidbody2d = GetComponent<Rigidbody2D>();
		}
		_rigidbody2d.bodyType = RigidbodyType2D.Dynamic;
		_rigidbody2d.velocity = _velocity;
		_rigidbody2d.angularVelocity = angularVelocity;
	}
}
