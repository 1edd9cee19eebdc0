/*
 * Turns battle damage and heal messages into on-screen feedback: pooled hit effects, floating
 * damage numbers and an effectiveness label, each run by a DOTween sequence that hides its objects
 * at the end. The constructor subscribes the handlers, so nothing plays until an instance exists.
 * Both hit handlers share TweenTextDamageStrength for the Effective or Guard label. The player-hit
 * sequence also broadcasts Player_HealthChanged with the negated damage, which this class itself
 * hears in OnHealPlayer.
 */
using DG.Tweening;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Listens for battle events and performs approriate animations
/// </summary>
public class AttackAnimationsHelper {

    public AttackAnimationsHelper() {
        Messenger.AddListener<EntityDamageMessage>(Constants.Messages.Battle_ApplyDamageOnPlayer_Started.ToString(), OnAttackHitPlayer);
        Messenger.AddListener<EntityDamageMessage>(Constants.Messages.Battle_ApplyDamageOnEnemy_Started.ToString(), OnAttackHitEnemy);
        Messenger.AddListener<GenericMessage>(Constants.Messages.Player_HealthChanged.ToString(), OnHealPlayer);
    }

    private void OnAttackHitPlayer(EntityDamageMessage message) {
        //Regular Attacks
        var pooledEffect = ObjectPooler.Instance.GetPooledObject("Effect_Enemy_Attack_Regular");
        pooledEffect.transform.position = message.Player.transform.position;
        pooledEffect.gameObject.SetActive(true);

        GameScene_InterfaceManager.Instance.Text_Damage_PlayerHit_Regular.gameObject.SetActive(true);
        // Keeps the text's existing y and moves it to the player only on x and z.
        GameScene_InterfaceManager.Instance.Text_Damage_PlayerHit_Regular.transform.position = new Vector3(message.Player.transform.position.x, GameScene_InterfaceManager.Instance.Text_Damage_PlayerHit_Regular.transform.position.y, message.Player.transform.position.z);
        GameScene_InterfaceManager.Instance.Text_Damage_PlayerHit_Regular.text = message.DamageApplied.ToString();

        TweenTextDamageStrength(message.DamageAttribute, new Vector2(message.Player.transform.position.x, message.Player.transform.position.y + 0.7f), 0.5f);

        var sequence = DOTween.Sequence();
        // Punch lasts 0.5s. The health change is broadcast only after the punch, and the text then
        // stays 1s more before hiding, so each player hit takes about 1.5s.
        sequence.Append(GameScene_InterfaceManager.Instance.Text_Damage_PlayerHit_Regular.transform.DOPunchScale(new Vector3(1, 1, 1.5f), 0.5f, 1));
        sequence.AppendCallback(() => {
            // OnHealPlayer hears this same message but plays its effect only when BoolValue is
            // true, and this initializer does not set it.
            Messenger.Broadcast(Constants.Messages.Player_HealthChanged.ToString(), new GenericMessage {
                IntValue = message.DamageApplied * -1
            });
        });
        sequence.AppendInterval(1);
        sequence.AppendCallback(() => {
            GameScene_InterfaceManager.Instance.Text_Damage_PlayerHit_Regular.gameObject.SetActive(false);
        });

    }

    private void OnAttackHitEnemy(EntityDamageMessage message) {
        //Regular Attacks
        var pooledEffect = ObjectPooler.Instance.GetPooledObject("Effect_Player_Attack_Regular");
        pooledEffect.transform.position = message.Enemy.transform.position;
        pooledEffect.gameObject.SetActive(true);

        
        // Unlike the player side, each enemy hit takes a text object from the pool rather than one
        // shared interface text.
        GameObject textDamage = ObjectPooler.Instance.GetPooledObject("Text_Damage_Player_Regular");
        textDamage.gameObject.SetActive(true);
        textDamage.GetComponent<TextMeshPro>().text = message.DamageApplied.ToString();
        TweenTextDamageStrength(message.DamageAttribute, new Vector2(message.Enemy.transform.position.x, message.Enemy.transform.position.y + 0.5f), 0.7f);
        textDamage.transform.position = message.Enemy.transform.position;

        var sequence = DOTween.Sequence();
        // Both moves are relative: a 0.5 bounce drop in 0.3s, a 0.2s hold, a further 1 drop in
        // 0.3s and another hold. The number ends 1.5 units below the enemy after 1.0s.
        sequence.Append(textDamage.transform.DOMoveY(-0.5f, 0.3f).SetRelative().SetEase(Ease.OutBounce));
        sequence.AppendInterval(0.2f);
        sequence.Append(textDamage.transform.DOMoveY(-1f, 0.3f).SetRelative());
        sequence.AppendInterval(0.2f);
        sequence.AppendCallback(() => {
            textDamage.gameObject.SetActive(false);
        });
    }

    private void TweenTextDamageStrength(int damageAttribute, Vector2 position, float scale) {
        GameObject textDamageStrength = ObjectPooler.Instance.GetPooledObject("Text_Damage_Strength");
        // A neutral result sets no text and leaves the object inactive, yet the sequence below
        // still runs and deactivates it.
        if (damageAttribute == Constants.DamageTypeEffectiveness.Magnified) {
            textDamageStrength.GetComponent<TextMeshPro>().text = "Effective!";
            textDamageStrength.gameObject.SetActive(true);
        } else if (damageAttribute == Constants.DamageTypeEffectiveness.Weakend) {
            textDamageStrength.GetComponent<TextMeshPro>().text = "Guard";
        }
        textDamageStrength.transform.position = position;

        Sequence sequence = DOTween.Sequence();
        // From() animates from zero up to the current scale, giving a 0.2s pop-in.
        sequence.Append(textDamageStrength.transform.DOScale(Vector3.zero, 0.2f).From());
        if (damageAttribute == Constants.DamageTypeEffectiveness.Weakend) {
            var guardIcon = textDamageStrength.transform.FindChild("icon_guard");
            // The two-argument Vector3 leaves z at 0. The caller's scale sets the icon size: 0.5
            // for the player and 0.7 for the enemy.
            guardIcon.localScale = new Vector3(scale, scale);
            SpriteRenderer guardIconRenderer = guardIcon.GetComponent<SpriteRenderer>();
            textDamageStrength.gameObject.SetActive(true);
            guardIcon.gameObject.SetActive(true);
            // Guard runs 0.2 pop-in, 0.1 fade in, 0.4 hold, 0.1 fade out and 0.2 shrink, 1.0s in
            // all. The else branch's 0.5s hold gives 0.9s.
            sequence.Append(guardIconRenderer.DOFade(1f, 0.1f));
            sequence.AppendInterval(0.4f);
            sequence.Append(guardIconRenderer.DOFade(0f, 0.1f));
            sequence.AppendCallback(() => {
                guardIcon.gameObject.SetActive(false);
            });
        } else {
            sequence.AppendInterval(0.5f);
        }

        sequence.Append(textDamageStrength.transform.DOScale(Vector3.zero, 0.2f));
        sequence.AppendCallback(() => {
            textDamageStrength.gameObject.SetActive(false);
            // Shrinking leaves the scale at zero, and the next From() pop-in would then run from
            // zero to zero and stay invisible.
            textDamageStrength.transform.localScale = new Vector3(1, 1, 1);
        });
    }

    private void OnHealPlayer(GenericMessage message) {
        bool isHeal = message.BoolValue;
        if (isHeal) {
            var pooledEffect = ObjectPooler.Instance.GetPooledObject("Effect_Player_Heal");
            // The heal effect always spawns at this fixed world point, not at a character.
            pooledEffect.transform.position = new Vector3(0, 0.72f, 0f);
            pooledEffect.gameObject.SetActive(true);
        }
    }

}
