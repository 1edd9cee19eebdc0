/*
 * Event payload classes that hold only auto-properties. Senders set whichever fields apply and
 * receivers read them. Unset properties keep their defaults: null, zero, false or Vector2.zero.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Generic message class for passinging custom key-value pair objects in the event system
/// </summary>
public class GenericMessage
{
	/// <summary>
	/// One value property per type lets a single message class carry an int, float, bool, string or
	/// vector without needing its own class.
	/// </summary>
	public GameObject Origin { get; set; }
	public string StringValue { get; set; }
	public int IntValue { get; set; }
	public float FloatValue { get; set; }
	public bool BoolValue { get; set; }
	public Vector2 Vector2Value { get; set; }
}

public class InterfaceTransitionMessage
{
	public Transform TargetPanelOpen { get; set; }
}

public class BallLineDestroyedMessage
{
	public int NumberBallsDestroyed { get; set; }
	public GameObject Origin { get; set; }			//Player or upgrade that triggered the ball destruction
	public bool WasDestroyedByAbility { get; set; }
	public Vector2 LastBallDestroyedPosition { get; set; }
	public bool WasSimulatedTouchEvent { get; set; }
	public int BallColourDestroyed { get; set; }
	/// <summary>
	/// No list is created here, so this stays null unless the sender assigns one.
	/// </summary>
	public List<GameBall> GameBallsInLine { get; set; }
}

public class EntityDamageMessage
{
    public int TargetPosition { get; set; }
    public int DamageApplied { get; set; }
    public int DamageAttribute { get; set; }
    /// <summary>
    /// Enemy and Player are separate references, and nothing here requires exactly one of them to
    /// be set.
    /// </summary>
    public Entity_Enemy Enemy { get; set; }
    public Entity_Player Player { get; set; }
}

public class PlayerSkillUsedMessage
{
    public int AttackerID { get; set; }
    public int SkillBallSize { get; set; }
    public int NumberBallsDestroyed { get; set; }
    public int BallColourDestroyed { get; set; }
    public Entity_Enemy Enemy { get; set; }
}
