/*
 * Plain data holders for an attribute: an id, a name, a base value, a per-level increment and two
 * lists of bonuses, kept apart as flat and percentage. Each bonus carries its value and two
 * duration flags. The backing fields are hidden from the debugger, so only the properties show
 * there. The lists start null until a caller assigns them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Diagnostics;

[Serializable]
public class Model_Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private int _type;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private string _name;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private float _baseValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private float _lvlIncrement;
	/// <summary>
	/// Null until assigned; nothing in this class creates the list.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private List<Model_AttributeBonus> _flatBonuses;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private List<Model_AttributeBonus> _percentageBonuses;
	
	public int TypeID {
		get { return _type; }
		set { _type = value; }
	}
	public string Name {
		get { return _name; }
		set { _name = value; }
	}
	public float BaseValue {
		get { return _baseValue; }
		set { _baseValue = value; }
	}
	public float LevelIncrement {
		get { return _lvlIncrement; }
		set { _lvlIncrement = value; }
	}
	public List<Model_AttributeBonus> FlatBonuses {
		get { return _flatBonuses; }
		set { _flatBonuses = value; }
	}
	public List<Model_AttributeBonus> PercentageBonuses {
		get { return _percentageBonuses; }
		set { _percentageBonuses = value; }
	}
}

public class Model_AttributeBonus
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private float _bonus;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool _untilEndOfCombat;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool _permanent;
	
	public float BonusValue {
		get { return _bonus; }
		set { _bonus = value; }
	}
	public bool UntilEndOfCombat {
		get { return _untilEndOfCombat; }
		set { _untilEndOfCombat = value; }
	}
	/// <summary>
	/// Both flags are independent bools, so a bonus may have both set; nothing here picks between
	/// them.
	/// </summary>
	public bool IsPermanent {
		get { return _permanent; }
		set { _permanent = value; }
	}
}
