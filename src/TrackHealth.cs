/*
 * Holds an entity's current and max health, sends the percentage to a health bar and broadcasts
 * Entity_HealthChanged on each change. When health reaches zero it broadcasts Entity_Died,
 * flagging whether this was the room's last enemy. Enabling resets health to full.
 */
using UnityEngine;

public class TrackHealth : MonoBehaviour
{
    public EnergyBar HealthBar;

    [HideInInspector]
    public int CurrentHealth;

    [HideInInspector]
    public int MaxHealth = 1;

    private bool _isAlive;

    private void Awake()
    {
        _isAlive = true;
    }

    void Start ()
    {
        _isAlive = true;
        CurrentHealth = MaxHealth;
    }


    private void OnEnable()
    {
		_isAlive = true;
		CurrentHealth = MaxHealth;
	}

	/// <summary>
	/// Only max changes; current health stays as it is until a heal or re-enable.
	/// </summary>
	public void ChangeMaxHealth(int capacity)
	{
		MaxHealth = capacity;
	}
    public void HealToFullHealth()
    {
        CurrentHealth = MaxHealth;
        HealthBar.SetValueCurrent(100);
        _isAlive = true;
        Messenger.Broadcast(Constants.Messages.Entity_HealthChanged.ToString(), new GenericMessage { Origin = gameObject });
    }

    public void Heal(int heal)
    {
        CurrentHealth += heal;

        if (CurrentHealth > MaxHealth)
        {
            CurrentHealth = MaxHealth;
        }

        // E.g. 30 of 40 health gives 75.
        var newPercent = (float) CurrentHealth/(float) MaxHealth;

        newPercent *= 100;

        HealthBar.SetValueCurrent(Mathf.RoundToInt(newPercent));


        Messenger.Broadcast(Constants.Messages.Entity_HealthChanged.ToString(), new GenericMessage { Origin = gameObject, IntValue = heal });
    }

    public void ReduceHealth(int damage)
    {
        if (!_isAlive)
            return;

        // Health below zero marks death here; exactly zero is caught by CheckForDeath, and once
        // dead, later calls return early.
        CurrentHealth -= damage;

        if (CurrentHealth < 0)
            _isAlive = false;

        var newPercent = (float) CurrentHealth/(float) MaxHealth;

        newPercent *= 100;

        HealthBar.SetValueCurrent(Mathf.RoundToInt(newPercent));

        Messenger.Broadcast(Constants.Messages.Entity_HealthChanged.ToString(),
            new GenericMessage {Origin = gameObject, IntValue = damage});

        CheckForDeath();
    }

    public bool IsAlive()
    {
        return _isAlive;
    }

    public void CheckForDeath()
    {
        if (CurrentHealth <= 0)
        {
            _isAlive = false;

            var isLastEnemy = false;

            // The enemy is removed from the room list only while others remain; the last one stays
            // listed and the message marks it as last.
            if (Reg.Instance.CurrentRoomEnemies.Count > 1)
                Reg.Instance.CurrentRoomEnemies.Remove(GetComponent<Entity_Enemy>());
            else
                isLastEnemy = true;
                
            Messenger.Broadcast(Constants.Messages.Entity_Died.ToString(),new GenericMessage {Origin = gameObject, BoolValue = isLastEnemy});

            
        }
    }

   

}
