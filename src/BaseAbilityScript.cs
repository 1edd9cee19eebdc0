/*
 * Defines a base class for character abilities and the concrete skills built on it. The base class
 * subscribes to three Messenger events, drops any whose character ID differs from its parent
 * entity's, and routes the rest to virtual start hooks. The GSkill classes compute an attack
 * power, show a pooled hit effect and broadcast an enemy damage message. The PSkill classes set
 * the attack panel delay, then damage enemies, heal, or buff the team, and the material skills
 * only set their name, description and type. SetParentEntity has to run before any subscribed
 * message arrives, because every handler reads the parent's character ID.
 */
using UnityEngine;
using System.Linq;

public class BaseAbilityScript
{
	#region fields

	/// <summary>
	/// Cutscene length in seconds; it stays 0 unless SetSkillCutsceneDuration is called, and at 0
	/// AddGSkillCutSceneDuration adds nothing.
	/// </summary>
	private float _cutsceneDuration = 0;
	private string _abilityName;
	private string _abilityDescription;
	private int _abilityType;
	private int _turnsToActivate;
	private int _pSkillLevel;
	/// <summary>
	/// Four multipliers, picked by the skill ball size minus one, so sizes 1 to 4 map to indexes 0
	/// to 3.
	/// </summary>
	private float[] _gSkillMagnificationValues = new float[4];

	#region protected
	protected Entity_Player _parentEntity;
	/// <summary>
	/// Set true by either start hook and set false only by OnAbilityFinish, which OnEnable does not
	/// subscribe.
	/// </summary>
	protected bool _abilityActivated;
	protected int _gSkillAttackPower;
	#endregion

	#endregion

	#region constructor

	protected BaseAbilityScript ()
	{

	}

	#endregion

	/// <summary>
	/// The class is not a MonoBehaviour, so these subscriptions exist only after OnEnable is called
	/// explicitly, and each call adds another set of listeners.
	/// </summary>
	public virtual void OnEnable()
	{
		Messenger.AddListener<GenericMessage> (Constants.Messages.CharacterAbility_PSkill_OnStart.ToString (), TriggerPSkill);
		Messenger.AddListener<PlayerSkillUsedMessage> (Constants.Messages.CharacterAbility_GSkill_OnStart.ToString (), TriggerGSkill);

		Messenger.AddListener<GenericMessage> (Constants.Messages.CharacterAbility_GSkill_AddDuration.ToString (), AddGSkillCutSceneDuration);
	}

	/// <summary>
	/// Removes exactly the three handlers OnEnable added, under the same message keys and payload
	/// types.
	/// </summary>
	public virtual void OnDisable()
	{
		Messenger.RemoveListener<GenericMessage> (Constants.Messages.CharacterAbility_PSkill_OnStart.ToString (), TriggerPSkill);
		Messenger.RemoveListener<PlayerSkillUsedMessage> (Constants.Messages.CharacterAbility_GSkill_OnStart.ToString (), TriggerGSkill);

		Messenger.RemoveListener<GenericMessage> (Constants.Messages.CharacterAbility_GSkill_AddDuration.ToString (), AddGSkillCutSceneDuration);
	}

	/// <summary>
	/// Every ability instance hears every broadcast, and IntValue carries the character ID, so only
	/// the ability whose parent matches goes on.
	/// </summary>
	private void TriggerPSkill(GenericMessage message)
	{
		if (_parentEntity.GetCharacterID () != message.IntValue)
			return;

		OnPSkillStart (message);
	}

	/// <summary>
	/// Same owner filter as TriggerPSkill, but the ID is read from AttackerID.
	/// </summary>
	private void TriggerGSkill(PlayerSkillUsedMessage message)
	{
		if (_parentEntity.GetCharacterID () != message.AttackerID)
			return;

		OnGSkillStart (message);
	}

	/// <summary>
	/// This assigns the panel delay rather than adding to it, so any earlier value is replaced by
	/// this skill's cutscene duration.
	/// </summary>
	public virtual void OnPSkillStart(GenericMessage message)
	{
		Reg.Instance.PlayerAttackPanelDelay = _cutsceneDuration;
		_abilityActivated = true;
	}

	/// <summary>
	/// Overrides that call ApplyGenericGemAttack must call this first, because the damage uses the
	/// _gSkillAttackPower set here.
	/// </summary>
	public virtual void OnGSkillStart(PlayerSkillUsedMessage message)
	{
		int attackAttribute = _parentEntity.GetAttackAttribute ();
		_abilityActivated = true;
		// The bonus from the attribute, the balls destroyed and the chosen multiplier is added on
		// top of the raw attribute. For GSkill_1 a ball size of 2 picks 1.15, and a size below 1
		// or above 4 throws IndexOutOfRangeException.
		_gSkillAttackPower = attackAttribute + AttributeBodyMath.CalculateGSkillAttackPower (attackAttribute, message.NumberBallsDestroyed, _gSkillMagnificationValues [message.SkillBallSize - 1]);
	}

	public virtual void OnAbilityFinish(GenericMessage message)
	{
		_abilityActivated = false;
	}

	#region protected ~ class only access
	protected void SetAbilityName(string name)
	{
		_abilityName = name;
	}

	protected void SetAbilityDescription(string description)
	{
		_abilityDescription = description;
	}

	protected void SetAbilityType(int type)
	{
		_abilityType = type;
	}

	protected void SetTurnsToActivate(int turns)
	{
		_turnsToActivate = turns;
	}
	#endregion
	
	public int GetTurnsToActivate()
	{
		return _turnsToActivate;
	}

	public void SetParentEntity(Entity_Player entity)
	{
		_parentEntity = entity;
	}

	public Entity_Player GetParentEntity()
	{
		return _parentEntity;
	}

	public string GetAbilityName()
	{
		return _abilityName;
	}

	public string GetAbilityDescription()
	{
		return _abilityDescription;
	}

	/// <summary>
	/// Unlike OnPSkillStart this adds to the existing panel delay, and only for the owning
	/// character.
	/// </summary>
	public void AddGSkillCutSceneDuration(GenericMessage message)
	{
		if (_parentEntity.GetCharacterID () != message.IntValue)
			return;

		// Only gem-type abilities with a positive duration extend the delay. The GSkill classes
		// here never set a duration, so for them the value stays 0 and nothing is added.
		if (_abilityType == Constants.SkillTypes.GemSkill) {
			if (_cutsceneDuration > 0)
				Reg.Instance.PlayerAttackPanelDelay += _cutsceneDuration;
		}
	}

	public void SetGSkillMagnificationValues(float mag1, float mag2, float mag3, float mag4)
	{
		_gSkillMagnificationValues[0] = mag1;
		_gSkillMagnificationValues[1] = mag2;
		_gSkillMagnificationValues[2] = mag3;
		_gSkillMagnificationValues [3] = mag4;
	}

	public void SetSkillCutsceneDuration(float delay)
	{
		_cutsceneDuration = delay;	
	}

	/// <summary>
	/// Spawns the hit effect on the message's enemy, computes damage from the stored G-skill attack
	/// power and the enemy's defence and element, and broadcasts one damage message for that enemy.
	/// </summary>
	protected void ApplyGenericGemAttack (PlayerSkillUsedMessage message, string effectObjectPool)
	{
		var hitEffect = ObjectPooler.Instance.GetPooledObject (effectObjectPool);
		// The effect is placed before SetActive, so it turns on already at the enemy's position.
		hitEffect.transform.position = message.Enemy.transform.position;
		hitEffect.gameObject.SetActive (true);

		// BallColourDestroyed is passed in both the first and the fourth argument.
		var damage = AttributeBodyMath.CalculatePlayerAttackDamage (message.BallColourDestroyed, message.NumberBallsDestroyed, _gSkillAttackPower, message.BallColourDestroyed, message.Enemy.GetDefenceAttribute (),
			message.Enemy.GetElementType ());

		Messenger.Broadcast<EntityDamageMessage> (Constants.Messages.Battle_ApplyDamageOnEnemy_Started.ToString (), new EntityDamageMessage () {
			TargetPosition = message.Enemy.GetPosition(),
			DamageApplied = damage.Damage,
			DamageAttribute = damage.DamageTypeEffectiveness,
			Enemy = message.Enemy,
			Player = _parentEntity
		});
	}
}





//G - SKILLS
public class GSkill_1 : BaseAbilityScript
{
	private string _effectObjectPool;

	/// <summary>
	/// The pool check means that creating several instances adds the group of 10 effects only once.
	/// </summary>
	public GSkill_1()
	{
		_effectObjectPool = "Effect_GSkill_1";

		if (!ObjectPooler.Instance.ObjectExistsInPool (_effectObjectPool))
			ObjectPooler.Instance.AddNewGroupToPool (_effectObjectPool, 10);

		SetAbilityName ("Tiny Flame");
		SetAbilityDescription ("Small Red damage to one enemy");
		SetAbilityType (Constants.SkillTypes.GemSkill); //g-skill
		// These multipliers are only read in OnGSkillStart, which indexes them by SkillBallSize -
		// 1.
		SetGSkillMagnificationValues (1.1f, 1.15f, 1.2f, 1.25f);
	}

	public override void OnEnable()
	{
		base.OnEnable ();
	}

	/// <summary>
	/// The base call runs first so that _gSkillAttackPower is current before the sound plays and
	/// the damage is computed.
	/// </summary>
	public override void OnGSkillStart(PlayerSkillUsedMessage message)
	{
		base.OnGSkillStart (message);
		DarkTonic.MasterAudio.MasterAudio.PlaySound("GSkill_1_OnHit");
		ApplyGenericGemAttack (message, _effectObjectPool);
	}
}

public class GSkill_2 : BaseAbilityScript
{
	private string _effectObjectPool;

	/// <summary>
	/// Same setup as GSkill_1, with its own effect pool and name.
	/// </summary>
	public GSkill_2()
	{
		_effectObjectPool = "Effect_GSkill_2";

		if (!ObjectPooler.Instance.ObjectExistsInPool (_effectObjectPool))
			ObjectPooler.Instance.AddNewGroupToPool (_effectObjectPool, 10);

		SetAbilityName ("Tiny Leaf");
		SetAbilityDescription ("Small Green damage to one enemy");
		SetAbilityType (Constants.SkillTypes.GemSkill); //g-skill
		SetGSkillMagnificationValues (1.1f, 1.15f, 1.2f, 1.25f);
	}

	public override void OnEnable()
	{
		base.OnEnable ();
	}

	public override void OnGSkillStart(PlayerSkillUsedMessage message)
	{
		base.OnGSkillStart (message);
		DarkTonic.MasterAudio.MasterAudio.PlaySound("GSkill_2_OnHit");
		ApplyGenericGemAttack (message, _effectObjectPool);
	}
}

public class GSkill_3 : BaseAbilityScript
{
	private string _effectObjectPool;

	/// <summary>
	/// Same setup as GSkill_1, with its own effect pool and name.
	/// </summary>
	public GSkill_3()
	{
		_effectObjectPool = "Effect_GSkill_3";

		if (!ObjectPooler.Instance.ObjectExistsInPool (_effectObjectPool))
			ObjectPooler.Instance.AddNewGroupToPool (_effectObjectPool, 10);

		SetAbilityName ("Tiny Splash");
		SetAbilityDescription ("Small Blue damage to one enemy");
		SetAbilityType (Constants.SkillTypes.GemSkill); //g-skill
		SetGSkillMagnificationValues (1.1f, 1.15f, 1.2f, 1.25f);
	}

	public override void OnEnable()
	{
		base.OnEnable ();
	}

	public override void OnGSkillStart(PlayerSkillUsedMessage message)
	{
		base.OnGSkillStart (message);
		DarkTonic.MasterAudio.MasterAudio.PlaySound("GSkill_3_OnHit");
		ApplyGenericGemAttack (message, _effectObjectPool);
	}
}

public class GSkill_4 : BaseAbilityScript
{
	private string _effectObjectPool;

	/// <summary>
	/// Same setup as GSkill_1, with its own effect pool and name.
	/// </summary>
	public GSkill_4()
	{
		_effectObjectPool = "Effect_GSkill_4";

		if (!ObjectPooler.Instance.ObjectExistsInPool (_effectObjectPool))
			ObjectPooler.Instance.AddNewGroupToPool (_effectObjectPool, 10);

		SetAbilityName ("Tiny Zap");
		SetAbilityDescription ("Small Yellow damage to one enemy");
		SetAbilityType (Constants.SkillTypes.GemSkill); //g-skill
		SetGSkillMagnificationValues (1.1f, 1.15f, 1.2f, 1.25f);
	}

	public override void OnEnable()
	{
		base.OnEnable ();
	}

	public override void OnGSkillStart(PlayerSkillUsedMessage message)
	{
		base.OnGSkillStart (message);

		DarkTonic.MasterAudio.MasterAudio.PlaySound("GSkill_4_OnHit");
		ApplyGenericGemAttack (message, _effectObjectPool);
	}
}


//M-SKILLS
public class EvolutionMaterialSkill : BaseAbilityScript
{
	/// <summary>
	/// Sets a name, description, P-skill type and zero turns, and overrides nothing, so if
	/// triggered it runs only the base P-skill start.
	/// </summary>
	public EvolutionMaterialSkill()
	{
		SetAbilityName ("Evolution Material");
		SetAbilityDescription ("Use as material for evolution fusion");
		SetAbilityType (Constants.SkillTypes.PanelSkill); //p-skill
		SetTurnsToActivate (0);
	}
}

public class ExperienceMaterialSkill : BaseAbilityScript
{
	public ExperienceMaterialSkill()
	{
		SetAbilityName ("Experience Material");
		SetAbilityDescription ("Get a LOT of EXP when enhancing a character using this material");
		SetAbilityType (Constants.SkillTypes.PanelSkill); //p-skill
		SetTurnsToActivate (0);
	}
}

public class luckMaterialSkill : BaseAbilityScript
{
	public luckMaterialSkill()
	{
		SetAbilityName ("Socket Material");
		SetAbilityDescription ("Increases socket LUCK when combined with other socket materials");
		SetAbilityType (Constants.SkillTypes.PanelSkill); //p-skill
		SetTurnsToActivate (0);
	}
}

public class PSkill_1 : BaseAbilityScript
{
	private string effectObjectPool;

	/// <summary>
	/// Needs 8 turns and sets a 2-second cutscene, which OnPSkillStart writes into the panel delay.
	/// </summary>
	public PSkill_1()
	{
		effectObjectPool = "Effect_PSkill_1";

		if (!ObjectPooler.Instance.ObjectExistsInPool (effectObjectPool))
			ObjectPooler.Instance.AddNewGroupToPool (effectObjectPool, 10);

		SetAbilityName ("Tiny Explosion");
		SetAbilityDescription ("Small damage to all enemies");
		SetAbilityType (Constants.SkillTypes.PanelSkill); //p-skill
		SetTurnsToActivate (8);
		SetSkillCutsceneDuration (2f);
	}

	public override void OnEnable()
	{
		base.OnEnable ();
	}

	public override void OnPSkillStart(GenericMessage message)
	{
		base.OnPSkillStart (message);

		// ToList checks IsAlive once for every enemy before the loop, so an enemy killed by an
		// earlier broadcast in the loop is still hit.
		var livingEnemies = Reg.Instance.CurrentRoomEnemies.Where (q => q.IsAlive ()).ToList();

		foreach (var enemy in livingEnemies) {
			var hitEffect = ObjectPooler.Instance.GetPooledObject (effectObjectPool);
			hitEffect.transform.position = enemy.transform.position;
			hitEffect.gameObject.SetActive (true);

			// The fixed power 800, the parent's elemental type and this enemy's defence and
			// element give a separate damage result for each enemy.
			var damage = AttributeBodyMath.CalculatePSkillDamage (800, _parentEntity.GetElementalType (), enemy.GetDefenceAttribute (),
				             enemy.GetElementType ());

			// Called inside the loop, so the hit sound plays once for each living enemy.
			DarkTonic.MasterAudio.MasterAudio.PlaySound ("PSkill_1_OnHit");

			Messenger.Broadcast<EntityDamageMessage> (Constants.Messages.Battle_ApplyDamageOnEnemy_Started.ToString (), new EntityDamageMessage () {
				TargetPosition = enemy.GetPosition(),
				DamageApplied = damage.Damage,
				DamageAttribute = damage.DamageTypeEffectiveness,
				Enemy = enemy,
				Player = _parentEntity
			});
		}
	}
}

public class PSkill_2 : BaseAbilityScript
{
	private string effectObjectPool;

	public PSkill_2()
	{
		effectObjectPool = "Effect_PSkill_2";

		if (!ObjectPooler.Instance.ObjectExistsInPool (effectObjectPool))
			ObjectPooler.Instance.AddNewGroupToPool (effectObjectPool, 10);

		SetAbilityName ("First Aid");
		SetAbilityDescription ("Recover 150 HP");
		SetAbilityType (Constants.SkillTypes.PanelSkill); //p-skill
		SetTurnsToActivate (10);
		SetSkillCutsceneDuration (2f);
	}

	public override void OnEnable()
	{
		base.OnEnable ();
	}

	/// <summary>
	/// Unlike the damage skills, this one spawns no pooled effect; it plays a sound and broadcasts
	/// a health change with IntValue 150.
	/// </summary>
	public override void OnPSkillStart(GenericMessage message)
	{
		base.OnPSkillStart (message);

		DarkTonic.MasterAudio.MasterAudio.PlaySound ("PSkill_2_OnCast");
		//HEAL
		Messenger.Broadcast<GenericMessage> (Constants.Messages.Player_HealthChanged.ToString (), new GenericMessage () {
			IntValue = 150,
			BoolValue = true
		});
	}
}

public class PSkill_3 : BaseAbilityScript
{
	private string effectObjectPool;

	public PSkill_3()
	{
		// It uses the same pool name as PSkill_1, so whichever of the two is built first creates
		// the group and the other finds it already there.
		effectObjectPool = "Effect_PSkill_1";

		if (!ObjectPooler.Instance.ObjectExistsInPool (effectObjectPool))
			ObjectPooler.Instance.AddNewGroupToPool (effectObjectPool, 10);

		SetAbilityName ("Intelligence");
		SetAbilityDescription ("Increase attack power of team by 50 until end of battle");
		SetAbilityType (Constants.SkillTypes.PanelSkill); //p-skill
		SetTurnsToActivate (8);
		SetSkillCutsceneDuration (2f);
	}

	public override void OnEnable()
	{
		base.OnEnable ();
	}

	public override void OnPSkillStart(GenericMessage message)
	{
		base.OnPSkillStart (message);

		DarkTonic.MasterAudio.MasterAudio.PlaySound ("PSkill_3_OnCast");

		// Each team character gets +50 flat bonus attack and an attack-up effect at its own
		// position.
		foreach (var character in Reg.Instance.CurrentGameTeamCharacters) {
			character.AddFlatBonusToAttribute (Constants.Attributes.BonusAttack, 50);
			//effect
			var buffEffect = ObjectPooler.Instance.GetPooledObject ("Effect_Buff_AttackUp");
			buffEffect.transform.position = character.transform.position;
			buffEffect.gameObject.SetActive (true);
		}

		// Sent once after the loop, not once per character, with an empty message.
		Messenger.Broadcast<GenericMessage> (Constants.Messages.Player_Attributes_Updated.ToString (), new GenericMessage ());
	}
}

public class PSkill_4 : BaseAbilityScript
{
	private string effectObjectPool;

	public PSkill_4()
	{
		effectObjectPool = "Effect_PSkill_4";

		if (!ObjectPooler.Instance.ObjectExistsInPool (effectObjectPool))
			ObjectPooler.Instance.AddNewGroupToPool (effectObjectPool, 10);

		SetAbilityName ("Lightning Spark");
		SetAbilityDescription ("Small damage to a single enemy");
		SetAbilityType (Constants.SkillTypes.PanelSkill); //p-skill
		SetTurnsToActivate (6);
		SetSkillCutsceneDuration (2f);
	}

	public override void OnEnable()
	{
		base.OnEnable ();
	}

	public override void OnPSkillStart(GenericMessage message)
	{
		base.OnPSkillStart (message);

		DarkTonic.MasterAudio.MasterAudio.PlaySound ("PSkill_4_OnCast");

		// Targets one living enemy picked through UnityHelper.GetRandomItemFromList from a list
		// built when the skill starts.
		var targetEnemy = UnityHelper.GetRandomItemFromList (Reg.Instance.CurrentRoomEnemies.Where (q => q.IsAlive ()).ToList());

		var hitEffect = ObjectPooler.Instance.GetPooledObject (effectObjectPool);
		// The two-argument Vector3 puts the effect 2 units below the target with z set to 0.
		hitEffect.transform.position = new Vector3 (targetEnemy.transform.position.x, targetEnemy.transform.position.y - 2.0f);
		hitEffect.gameObject.SetActive (true);

		// Uses the same fixed power of 800 as PSkill_1, but applies it to the single chosen
		// target.
		var damage = AttributeBodyMath.CalculatePSkillDamage (800, _parentEntity.GetElementalType (), targetEnemy.GetDefenceAttribute (),
			targetEnemy.GetElementType ());

		Messenger.Broadcast<EntityDamageMessage> (Constants.Messages.Battle_ApplyDamageOnEnemy_Started.ToString (), new EntityDamageMessage () {
			TargetPosition = targetEnemy.GetPosition(),
			DamageApplied = damage.Damage,
			DamageAttribute = damage.DamageTypeEffectiveness,
			Enemy = targetEnemy,
			Player = _parentEntity
		});
	}
}

public class SkillMaterialSkill : BaseAbilityScript
{
	/// <summary>
	/// Like the other material skills, it has no override, zero turns and the P-skill type.
	/// </summary>
	public SkillMaterialSkill()
	{
		SetAbilityName ("Skill Material");
		SetAbilityDescription ("Increase P-Skill by 1 point by using material as enhancement fusion");
		SetAbilityType (Constants.SkillTypes.PanelSkill); //p-skill
		SetTurnsToActivate (0);
	}
}

public class SocketMaterialSkill : BaseAbilityScript
{
	/// <summary>
	/// Its name string is also used by luckMaterialSkill, so the two cannot be told apart by
	/// GetAbilityName.
	/// </summary>
	public SocketMaterialSkill()
	{
		SetAbilityName ("Socket Material");
		SetAbilityDescription ("Increase characters socket stats when used in Socket Fusions");
		SetAbilityType (Constants.SkillTypes.PanelSkill); //p-skill
		SetTurnsToActivate (0);
	}
}
