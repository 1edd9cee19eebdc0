/*
 * Keeps the player health stored in Reg.Instance in step with an EnergyBar on the same object, by
 * listening for damage and health-change messages. SetMaxHealth sets the bar range from 0 to the
 * maximum and fills it.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    private EnergyBar _healthBar;

	private void Awake()
	{
        Messenger.AddListener<EntityDamageMessage>(Constants.Messages.Battle_ApplyDamageOnPlayer_Started.ToString(), ApplyDamagePlayer);
        Messenger.AddListener<GenericMessage>(Constants.Messages.Player_HealthChanged.ToString(), HealPlayer);

        _healthBar = GetComponent<EnergyBar>();
    }


    public void SetMaxHealth()
	{
        _healthBar.SetValueMin(0);
        _healthBar.SetValueMax(Reg.Instance.MaxPlayerHealth);
        _healthBar.SetValueCurrent(Reg.Instance.MaxPlayerHealth); 
	}

	private void ApplyDamagePlayer(EntityDamageMessage message)
    {
		Reg.Instance.CurrentPlayerHealth -= message.DamageApplied;

		// Health is clamped at 0, and Player_Died is broadcast on every hit that brings it to 0 or
		// below. That includes hits taken when health is already 0.
		if (Reg.Instance.CurrentPlayerHealth <= 0)
        {
            Reg.Instance.CurrentPlayerHealth = 0;
            _healthBar.SetValueCurrent(0);
            Messenger.Broadcast(Constants.Messages.Player_Died.ToString(), new GenericMessage());
        }

        _healthBar.SetValueCurrent(Reg.Instance.CurrentPlayerHealth);
    }

    private void HealPlayer(GenericMessage message)
    {
        bool isHealAmount = message.BoolValue;
        // Messages with BoolValue false are ignored. Otherwise IntValue is added and capped at the
        // maximum; for example, 90 + 20 with a maximum of 100 gives 100.
        if (isHealAmount)
        {
            Reg.Instance.CurrentPlayerHealth += message.IntValue;

            if (Reg.Instance.CurrentPlayerHealth > Reg.Instance.MaxPlayerHealth)
            {
                Reg.Instance.CurrentPlayerHealth = Reg.Instance.MaxPlayerHealth;
            }

            _healthBar.SetValueCurrent(Reg.Instance.CurrentPlayerHealth);
        }
    }
}
