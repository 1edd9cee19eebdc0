/*
 * Drives one enemy on the battle board: SetEnemyCharacter fills it from a character model, reads
 * level-1 attributes into a dictionary and hands the health figure to the TrackHealth on the same
 * GameObject. Damage arrives through the Messenger, and each enemy acts only on messages whose
 * target position equals its own standing position. The battle flow counts the attack timer down
 * with AnimationTurnToAttackDecrease and restores it with ResetCurrentTurnsToMax, while DOTween
 * pulses the counter red whenever one turn is left. On death it plays a pooled effect, fades out
 * and deactivates itself.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Entity_Enemy : MonoBehaviour
{
    public SpriteRenderer EnemySprite;
    public TextMeshProUGUI TurnsTextMesh;
    public RectTransform BossIconFolder;

    /// <summary>
    /// Fetched in Awake, so SetEnemyCharacter and every health method need a TrackHealth on the
    /// same GameObject.
    /// </summary>
    TrackHealth _trackHealth;
    /// <summary>
    /// Board slot that damage messages and targeting broadcasts are matched against; SetPosition
    /// must keep it current after enemies move, or hits aimed at this slot land on whichever enemy
    /// now holds it.
    /// </summary>
    int _standingPosition;
    Dictionary<int, int> _attributes;
    int _maxTurnsToAttack;
    int _currentTurnsToAttack;
    int _elementType;
    /// <summary>
    /// Stays 1 until SetEnemyCharacter copies the transform's x scale into it.
    /// </summary>
    float _originalScale = 1f;

    void Awake()
    {
        _trackHealth = this.GetComponent<TrackHealth>();
    }

    void OnEnable()
    {
        // Every enemy listens under the same message name, so one damage broadcast reaches all of
        // them and ApplyDamage picks out the target by position.
        Messenger.AddListener<EntityDamageMessage>(Constants.Messages.Battle_ApplyDamageOnEnemy_Started.ToString(), this.ApplyDamage);
        Messenger.AddListener<GenericMessage>(Constants.Messages.Battle_Room_RoundEnded.ToString(), this.Battle_Room_RoundEnded);
    }

    void OnDisable()
    {
        if (!this.gameObject.activeInHierarchy) return;

        Messenger.RemoveListener<EntityDamageMessage>(Constants.Messages.Battle_ApplyDamageOnEnemy_Started.ToString(), this.ApplyDamage);
        Messenger.RemoveListener<GenericMessage>(Constants.Messages.Battle_Room_RoundEnded.ToString(), this.Battle_Room_RoundEnded);
    }

    /// <summary>
    /// DOKill stops tweens whose target is the text mesh, such as the red colour loop, and the
    /// colour is then set back to white; the punch-scale tweens target the transform and are not
    /// stopped by this call.
    /// </summary>
    void Battle_Room_RoundEnded(GenericMessage message)
    {
        TurnsTextMesh.DOKill();
        TurnsTextMesh.color = Color.white;
    }

    public void SetEnemyCharacter(Model_Character character, int standingPosition, int turnsToAttack, bool isBoss)
    {
        this.EnemySprite.SetSprite("character_sprite_" + character.SpriteIndex);

        _standingPosition = standingPosition;

        // Attributes are computed for a level-1 copy of the model with an empty save key and no
        // experience, so two enemies built from the same model get the same stats.
        _attributes = AttributeBodyMath.TryGetAttributes(
                    new ModelData_Character
                    {
                        CharacterModel = character,
                        CharacterLevel = 1,
                        CharacterSaveKey = Guid.Empty,
                        ExperienceGained = 0
                    });

        // FirstOrDefault on the dictionary yields a default pair when the Health key is missing,
        // so MaxHealth becomes 0 in that case; the attribute getters below behave the same way.
        _trackHealth.MaxHealth = _attributes.FirstOrDefault(q => q.Key == Constants.Attributes.Health).Value;
        _trackHealth.HealToFullHealth();

        _currentTurnsToAttack = turnsToAttack;
        _maxTurnsToAttack = turnsToAttack;
        _elementType = character.CharacterColour;

        TurnsTextMesh.text = this._currentTurnsToAttack.ToString();
        // Only the x component is stored, so a non-uniform scale is reported through
        // GetOriginalScale as its x value.
        _originalScale = transform.localScale.x;

        // Counting down only starts the red pulse when the counter reaches 1 from above, so a
        // timer whose maximum is already 1 has to start it here. Example: maximum 3 starts pulsing
        // after the second decrease; maximum 1 pulses from setup.
        if (_maxTurnsToAttack == 1)
        {
            TurnsTextMesh.DOColor(Color.red, 0.4f).SetLoops(-1, LoopType.Yoyo);
        }

        BossIconFolder.gameObject.SetActive(isBoss);
    }

    public void ReduceHealth(int damage)
    {
        _trackHealth.ReduceHealth(damage);
    }

    /// <summary>
    /// Apply damage when this enemy is the target
    /// </summary>
    /// <param name="message"></param>
    void ApplyDamage(EntityDamageMessage message)
    {
        if (message.TargetPosition == _standingPosition)
        {
            _trackHealth.ReduceHealth(message.DamageApplied);
        }
    }

    public float GetCurrentHealth()
    {
        return _trackHealth.CurrentHealth;
    }

    public void SetPosition(int standingPosition)
    {
        _standingPosition = standingPosition;
    }

    public int GetPosition()
    {
        return _standingPosition;
    }


    /// <summary>
    /// Lowers the counter by one and returns 0.6, the length of the punch animation, for the caller
    /// to wait on. Example: from 2 the counter becomes 1, the red loop starts, the attack sound
    /// plays, and the label shows 1 partway through the punch. The counter has no lower bound here;
    /// ResetCurrentTurnsToMax brings it back.
    /// </summary>
    public float AnimationTurnToAttackDecrease()
    {
        _currentTurnsToAttack--;

        float timing = 0.6f;

        if (_currentTurnsToAttack == 1)
        {
            TurnsTextMesh.DOColor(Color.red, 0.4f).SetLoops(-1, LoopType.Yoyo);
        }

        if (_currentTurnsToAttack != 0)
        {
            if (_currentTurnsToAttack == 1)
            {
                MasterAudio.PlaySound("enemy_turnupdate_attack");
            }
        }

        var seq = DOTween.Sequence();
        seq.Append(TurnsTextMesh.transform.DOPunchScale(new Vector3(1f, 1f, 1.5f), timing, 1));
        // The label text changes 0.25 seconds into the 0.6-second punch, so the new number appears
        // mid-animation rather than before it starts.
        seq.InsertCallback(0.25f, () => TurnsTextMesh.text = this._currentTurnsToAttack.ToString());

        return timing;
    }

    public int GetCurrentTurnsToAttack()
    {
        return _currentTurnsToAttack;
    }

    /// <summary>
    /// Kills the running colour loop and whitens the label before deciding whether to restart red,
    /// so a pulse left from the last countdown stops when the maximum is above 1. Example: maximum
    /// 3 after counting down to 1 gives a white label showing 3; maximum 1 restarts the red pulse.
    /// </summary>
    public void ResetCurrentTurnsToMax()
    {
        _currentTurnsToAttack = _maxTurnsToAttack;

        TurnsTextMesh.DOKill();
        TurnsTextMesh.color = Color.white;

        if (_maxTurnsToAttack == 1)
        {
            TurnsTextMesh.DOColor(Color.red, 0.4f).SetLoops(-1, LoopType.Yoyo);
        }

        float timing = 0.6f;

        var seq = DOTween.Sequence();
        seq.Append(TurnsTextMesh.transform.DOPunchScale(new Vector3(1f, 1f, 1.5f), timing, 1));
        seq.InsertCallback(0.25f, () => TurnsTextMesh.text = this._currentTurnsToAttack.ToString());
    }

    public int GetElementType()
    {
        return _elementType;
    }

    public SpriteRenderer GetSpriteRenderer()
    {
        return EnemySprite;
    }

    public int GetAttackAttribute()
    {
        return _attributes.FirstOrDefault(q => q.Key == Constants.Attributes.Attack).Value;
    }

    public int GetHealthAttribute()
    {
        return _attributes.FirstOrDefault(q => q.Key == Constants.Attributes.Health).Value;
    }

    public int GetDefenceAttribute()
    {
        return _attributes.FirstOrDefault(q => q.Key == Constants.Attributes.Defence).Value;
    }

    public bool IsAlive()
    {
        return _trackHealth.IsAlive();
    }

    public float RunFinalDeathAnimation(bool isLastEnemy = false)
    {
        // The pooled effect is moved to this enemy's position, while the enemy's own GameObject is
        // deactivated only once the 0.3-second fade completes.
        var deathEnd = ObjectPooler.Instance.GetPooledObject("Effect_Enemy_Death_End");
        deathEnd.gameObject.SetActive(true);

        deathEnd.transform.position = transform.position;



        MasterAudio.PlaySound("enemy_death");

        //Here Run The Enemy Death Animation
        //Fade Away
        GetSpriteRenderer().DOFade(0f, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });

        // When the player's current target is this slot, a clear-target broadcast tells listeners
        // to drop it.
        if (Reg.Instance.TargetingEnemyPosition == GetPosition())
        {
            Messenger.Broadcast<GenericMessage>(Constants.Messages.Interface_Input_ClearEnemyTargeted.ToString(), new GenericMessage { Origin = this.gameObject, IntValue = GetPosition() });
        }

        // Returns a fixed 1.0, longer than the 0.3-second fade.
        return 1.0f;
    }

    public void OnClick_SetPlayerTarget()
    {
        // Clicking only broadcasts the slot number; what targeting does with it is decided by the
        // listener.
        Messenger.Broadcast<GenericMessage>(Constants.Messages.Interface_Input_EnemyTargeted.ToString(), new GenericMessage { Origin = this.gameObject, IntValue = GetPosition() });
    }

    public float GetOriginalScale()
    {
        return _originalScale;
    }
}
