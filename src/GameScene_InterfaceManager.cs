/*
 * Drives the battle scene's on-screen flow with DOTween sequences and answers messages received
 * through Messenger. It runs the game intro and each floor intro, the player's timed input round,
 * the queued player attack panels, the end-of-round checks, enemy turns, game over, level complete
 * and the options menu. Control passes between methods mostly through broadcast messages and
 * sequence callbacks: floor intro, then input round, then countdown, then player attacks, then
 * round end, then enemy turns, and back to the input round. Shared battle state, such as health,
 * floor number, attack queue and cutscene flags, lives on Reg.Instance and is read and changed
 * throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene-wide singleton exposed through Instance; Awake registers the message handlers, and public
/// OnClick_ methods are entry points for UI buttons.
/// </summary>
public class GameScene_InterfaceManager : MonoBehaviour
{
    /// <summary>
    /// Returns the instance stored by the most recent Awake; null before any Awake has run.
    /// </summary>
    public static GameScene_InterfaceManager Instance
    {
        get { return _interfaceManager; }
    }

    #region -- Unity Methods --

    private void Awake()
    {
        // A second instance only logs the error and then replaces the stored instance, so Instance
        // always points to the newest one.
        if (_interfaceManager != null)
        {
            Debug.LogError(name + ": error: already initialized", this);
        }

        _interfaceManager = this;
        // Both cameras are found by tag, so the scene must contain objects tagged MainCamera and
        // UICamera, each with a Camera component.
        _mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        _uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
        // Holds the compact attack previews currently on screen, in the order they were added; see
        // AddAttackPanelCompactPreview.
        _attackResultPanels = new List<Transform>();
        _attackAnimations = new AttackAnimationsHelper();

        // Each message name maps to one handler here; broadcasts of these names elsewhere,
        // including from this class, reach the matching private method.
        Messenger.AddListener<GenericMessage>(Constants.Messages.Battle_Floor_Intro_Started.ToString(),
            NewFloorStarted);
        Messenger.AddListener<GenericMessage>(Constants.Messages.Battle_Floor_Intro_Finished.ToString(),
            BattleFloorIntroFinished);
        Messenger.AddListener<GenericMessage>(Constants.Messages.Battle_Countdown_Started.ToString(),
            StartPlayerRoundCountdown);

        Messenger.AddListener<GenericMessage>(Constants.Messages.Battle_Team_SwitchPositions.ToString(),
            Battle_Team_SwitchPositions);
        Messenger.AddListener<GenericMessage>(Constants.Messages.Entity_Died.ToString(), Entity_Died);
        Messenger.AddListener<GenericMessage>(Constants.Messages.Player_HealthChanged.ToString(), PlayerHealed);

        Messenger.AddListener<GenericMessage>(Constants.Messages.Interface_Input_EnemyTargeted.ToString(),
            UpdateTargetedEnemy);
        Messenger.AddListener<GenericMessage>(Constants.Messages.Interface_Input_ClearEnemyTargeted.ToString(),
            ClearTargetedEnemy);

        // Currency texts are filled once at startup; after that only the prism text is refreshed,
        // when a continue is bought.
        TextCrateCurrency.text = Reg.Instance.PlayerAccountProgression.CratesAttained.ToString();
        TextPrismCurrency.text = Reg.Instance.PlayerAccountProgression.PrismsAttained.ToString();
    }

    private void Update()
    {
        // Shows the debug marker on every frame that the cutscene flag is set, so the flag's value
        // can be seen during play.
        CutsceneDebugObject.gameObject.SetActive(Reg.Instance.PlayingCutscene);
    }

    #endregion -- Unity Methods --

    /******************************
    * Method - App Startup
    ******************************/

    public void RunIntroSequence()
    {
        // Waits 1s, fades the intro panel out over 1s, then hides it and starts the game. The
        // floor intro broadcast ends up in NewFloorStarted.
        CanvasGroup panelGroup = LevelIntroPanel.GetComponent<CanvasGroup>();

        // Main Animation Sequence
        Sequence mainSequence = DOTween.Sequence();
        mainSequence.AppendInterval(1f);
        mainSequence.Append(panelGroup.DOFade(0f, 1f));

        mainSequence.AppendCallback(() =>
        {
            LevelIntroPanel.gameObject.SetActive(false);
            Messenger.Broadcast(Constants.Messages.Global_GameStarted.ToString(), new GenericMessage {BoolValue = true});
            Messenger.Broadcast(Constants.Messages.Battle_Floor_Intro_Started.ToString(), new GenericMessage());
        });
    }

    /******************************
     * Method - Battle Intro
     ******************************/

    private void NewFloorStarted(GenericMessage message)
    {
        // Floor counter text is "current/total"; for example floor 3 of a quest with 5 floors
        // shows "3/5".
        BattleStartAlertText.text = Reg.Instance.CurrentDungeonFloor + "/" + Reg.Instance.CurrentQuest.QuestFloors.Count;
        BattleCircleStartAlertText.text = Reg.Instance.CurrentDungeonFloor + "/" + Reg.Instance.CurrentQuest.QuestFloors.Count;

        Sequence mainSequence = DOTween.Sequence();

        // The last floor of the quest counts as the boss floor: the floor number equals the floor
        // count, for example floor 5 of 5.
        if (Reg.Instance.CurrentDungeonFloor == Reg.Instance.CurrentQuest.QuestFloors.Count)
        {
            BossWarningPanel.gameObject.SetActive(true);
            SpeedClearPanel.gameObject.SetActive(true);
            // Shows the speed-clear counter on entering the boss floor without counting a turn.
            UpdateTurnsUsedText(false);

            // Apply Warning and Black Overlay
            var warningSequence = DOTween.Sequence();
            // Both warning strips scroll in opposite directions over 8s; this sequence runs
            // independently of mainSequence.
            warningSequence.Insert(0f, TextWarningTop.DOAnchorPosX(-800, 8f).SetEase(Ease.Linear));
            warningSequence.Insert(0f, TextWarningBottom.DOAnchorPosX(800, 8f).SetEase(Ease.Linear));

            // After the black overlay reaches 0.7 alpha, its colour loops forever between the
            // current colour and TargetOverlayRedColour, because of SetLoops(-1) with Yoyo.
            mainSequence.Append(BossIntroBlackOverlay.DOFade(0.7f, 0.3f).OnComplete(() =>
            {
                BossIntroBlackOverlay.DOColor(TargetOverlayRedColour, 1f).SetLoops(-1, LoopType.Yoyo);
            }));

            // Run Letters Effect
            var lettersSequence = DOTween.Sequence();
            lettersSequence.AppendInterval(0.5f);
            // Letters appear one after another, 0.1s apart. Each flies in from x = 850 to its
            // placed position over 0.08s, because From() animates from the given value back to the
            // current one.
            for (var i = 0; i < BossWarningLetters.Length; i++)
            {
                lettersSequence.AppendInterval(0.1f);
                // The index is copied into a per-iteration local so that each callback targets its
                // own letter and not the final value of i.
                var index = i;
                lettersSequence.AppendCallback(() => { BossWarningLetters[index].gameObject.SetActive(true); });
                lettersSequence.Append(BossWarningLetters[index].DOAnchorPos(
                        new Vector2(850, BossWarningLetters[index].transform.localPosition.y), 0.08f)
                    .From()
                );
                lettersSequence.AppendCallback(() => { BossWarningLetters[index].gameObject.SetActive(true); });
            }

            lettersSequence.AppendInterval(0.5f);
            lettersSequence.Append(BossWarningCanvasGroup.DOFade(0f, 0.4f));
            // The floor intro animation starts only after every letter has appeared and the
            // warning has faded out.
            lettersSequence.AppendCallback(() => { Animation_BattleFloorIntro.AnimateIntro(); });
        }
        else
        {
            // The alert bar starts squashed to 10% height and is later scaled to full height and
            // back.
            BattleStartAlertPanel.localScale = new Vector3(1f, 0.1f);
            // Runs on its own, in parallel with mainSequence: it swaps the colour tag around the
            // floor number every 0.1s, six times, so the number flashes while the total stays
            // steady.
            var loadingSequence = DOTween.Sequence();
            loadingSequence.AppendCallback(() =>
            {
                BattleStartAlertText.text = "<color=#00000000>" + Reg.Instance.CurrentDungeonFloor + "</color>/" +
                                            Reg.Instance.CurrentQuest.QuestFloors.Count;
            });
            loadingSequence.AppendInterval(0.1f);
            loadingSequence.AppendCallback(() =>
            {
                BattleStartAlertText.text = "<color=black>" + Reg.Instance.CurrentDungeonFloor + "</color>/" +
                                            Reg.Instance.CurrentQuest.QuestFloors.Count;
            });
            loadingSequence.AppendInterval(0.1f);
            loadingSequence.SetLoops(6);

            mainSequence.AppendCallback(() =>
            {
                MasterAudio.PlaySound("ui_battleFloor_BarIntro");
                BattleStartAlertPanel.gameObject.SetActive(true);
            });
            // Slides the bar in from x = 800 to its placed x, then opens it vertically.
            mainSequence.Append(BattleStartAlertPanel.DOAnchorPosX(800f, 0.3f).From());
            mainSequence.Append(BattleStartAlertPanel.DOScale(new Vector3(1f, 1f), 0.4f));
            mainSequence.AppendInterval(1f); // Wait for the scale and flashing text
            mainSequence.Append(BattleStartAlertPanel.DOScale(new Vector3(1f, 0.1f), 0.4f));
            mainSequence.AppendCallback(() =>
            {
                Animation_BattleFloorIntro.AnimateIntro();
            });
            mainSequence.Append(BattleStartAlertPanel.DOAnchorPosX(1000f, 0.3f));
            mainSequence.AppendCallback(() =>
            {
                BattleStartAlertPanel.gameObject.SetActive(false);
                // The x is reset to 0 after the bar exits at 1000, so the next From() slide-in
                // again ends at the centre.
                BattleStartAlertPanel.localPosition =
                    new Vector3(0, BattleStartAlertPanel.localPosition.y);
            });
        }

        // The boss path puts only the 0.3s overlay fade on mainSequence, so it waits 4s to let the
        // letter and warning animation finish; the normal path waits only 0.6s beyond its own
        // tweens.
        if (Reg.Instance.CurrentDungeonFloor == Reg.Instance.CurrentQuest.QuestFloors.Count)
        {
            mainSequence.AppendInterval(4.0f); // Block while waiting for the animation to end
        }
        else
        {
            mainSequence.AppendInterval(0.6f); // Block while waiting for the animation to end
        }
        
        mainSequence.AppendCallback(() =>
        {
            BattleStartAlertPanel.gameObject.SetActive(false);
            BossWarningPanel.gameObject.SetActive(false);

            // Enemies are revealed after both intro panels are hidden.
            AnimationEnemiesAppearIntro();
        });
        mainSequence.AppendInterval(1.0f);

        // One second later the cutscene flag is cleared and the intro-finished message starts the
        // player's input round in BattleFloorIntroFinished.
        mainSequence.AppendCallback(() =>
        {
            Reg.Instance.PlayingCutscene = false;
            Messenger.Broadcast(Constants.Messages.Battle_Floor_Intro_Finished.ToString(), new GenericMessage());
        });
    }

    /// <summary>
    /// Each enemy in the room is activated with its sprite fully transparent and the hologram
    /// effect on. The sprite fades in over 1s, and the effect is turned off when the fade
    /// completes. Each enemy's sprite renderer must have a _2dxFX_Hologram component.
    /// </summary>
    private void AnimationEnemiesAppearIntro()
    {
        foreach (var enemy in Reg.Instance.CurrentRoomEnemies)
        {
            enemy.gameObject.SetActive(true);
            MasterAudio.PlaySound("enemy_appear");
            var shader = enemy.GetSpriteRenderer().GetComponent<_2dxFX_Hologram>();
            shader.enabled = true;
            enemy.GetSpriteRenderer().color = new Color(1f, 1f, 1f, 0f);
            enemy.GetSpriteRenderer().DOFade(1f, 1f).OnComplete(() => { shader.enabled = false; });
        }
    }

    private void BattleFloorIntroFinished(GenericMessage message)
    {
        SetPlayerInputRoundActive();
    }

    /// <summary>
    /// Marks a cutscene, records that the continue offer was used, and slides the game-over panel
    /// in. The continue button is enabled only when the player has at least one prism; otherwise it
    /// is greyed out at half alpha.
    /// </summary>
    private void PlayerDiedSequence()
    {
        Reg.Instance.PlayingCutscene = true;
        Reg.Instance.ContinueUsed = true;

        LevelFailedBlackMaskOverlay.gameObject.SetActive(true);
        // The mask starts transparent and fades to 0.5 alpha together with the panel slide.
        LevelFailedBlackMaskOverlay.color = new Color(0, 0, 0, 0);

        LevelFailedContinueButton.interactable = true;
        LevelFailedContinueButton.GetComponent<CanvasGroup>().alpha = 1f;
        if (Reg.Instance.PlayerAccountProgression.PrismsAttained <= 0)
        {
            LevelFailedContinueButton.interactable = false;
            LevelFailedContinueButton.GetComponent<CanvasGroup>().alpha = 0.5f;
        }

        Sequence mainSequence = DOTween.Sequence();
        mainSequence.AppendCallback(() => { LevelFailedPanel.gameObject.SetActive(true); });
        // The content slides down from y = 1280 to its placed position over 0.4s, following
        // PanelAttackAnimationCurve.
        mainSequence.Append(LevelFailedPanelContent.DOAnchorPosY(1280, 0.4f)
                .From().SetEase(PanelAttackAnimationCurve))
            .Join(LevelFailedBlackMaskOverlay.DOFade(0.5f, 0.4f));
    }

    /// <summary>
    /// Runs the final death animation of the first room enemy and, in the same sequence step, shows
    /// the level-won page. There is no wait between the two callbacks.
    /// </summary>
    private void LevelCompleteSequence()
    {
        Reg.Instance.PlayingCutscene = true;

        // Main Animation Sequence
        Sequence mainSequence = DOTween.Sequence();
        mainSequence.AppendCallback(() =>
        {
            Reg.Instance.CurrentRoomEnemies.FirstOrDefault().RunFinalDeathAnimation();
        });

        mainSequence.AppendCallback(() =>
        {
            LevelCompletePanel.gameObject.SetActive(true);
            LevelCompletePanel.GetComponent<Page_LevelWon>().TriggerLevelWonAnimations();
        });
    }

    /******************************
     * Method - Battle
     ******************************/

    private void SetPlayerInputRoundActive()
    {
        // When the intro-skip flag is set, the time scale goes back to 1 at the start of each
        // input round.
        if (Reg.Instance.ForceMissionIntroSkip)
        {
            Time.timeScale = 1f;
        }

        // Starts a fresh input round: the countdown flag is off, queued attacks from the last
        // round are dropped, input is no longer blocked as a cutscene, and the dimming mask fades
        // out.
        Reg.Instance.RoundCountdownActive = false;
        Reg.Instance.AttackQueue.Clear();
        Reg.Instance.PlayingCutscene = false;

        RoundCountdownTimerFolder.gameObject.SetActive(false);
        GameContainerDisabledMaskOverlay.DOFade(0f, 0.3f);

        Button_SkipTurn.gameObject.SetActive(true);
    }

    #region -- Player Round Countdown --

    /// <summary>
    /// Runs the round timer as one sequence looped 5 times. Each loop shows the digit image at
    /// index CurrentRoundCountdownTime - 1, then decrements the counter, punches the folder scale
    /// and drains the ring fill over 1s. For example, with a duration of 5 the loops show indices
    /// 4, 3, 2, 1, 0. The duration must keep every index inside RoundCountdownTimerTexts.
    /// </summary>
    private void StartPlayerRoundCountdown(GenericMessage message)
    {
        Reg.Instance.RoundCountdownActive = true;
        Button_SkipTurn.gameObject.SetActive(false);

        RoundCountdownTimerFolder.gameObject.SetActive(true);
        Reg.Instance.CurrentRoundCountdownTime = Constants.BalancingNumbers.PlayerRoundDuration;

        MasterAudio.PlaySound("voice_countdown");

        var mainSequence = DOTween.Sequence();
        mainSequence.AppendCallback(() =>
        {
            for (var i = 0; i < RoundCountdownTimerTexts.Length; i++)
            {
                RoundCountdownTimerTexts[i].gameObject.SetActive(false);
            }

            RoundCountdownTimerTexts[Reg.Instance.CurrentRoundCountdownTime - 1].gameObject.SetActive(true);
            Reg.Instance.CurrentRoundCountdownTime--;
        });
        mainSequence.Append(RoundCountdownTimerFolder.DOPunchScale(new Vector3(0.15f, 0.15f), 0.2f, 1));

        // Animate the shrinking countdown
        mainSequence.Join(DOTween.To(() => RoundCountdownTimerBackground.fillAmount,
            x => RoundCountdownTimerBackground.fillAmount = x, 0f, 1f).SetEase(Ease.Linear));
        mainSequence.AppendInterval(0.05f);
        // Refills the ring after a 0.05s pause, so each loop starts from full; one loop takes
        // about 1.05s.
        mainSequence.AppendCallback(() => { RoundCountdownTimerBackground.fillAmount = 1f; });

        // OnComplete fires once, after all loops have finished.
        mainSequence.OnComplete(() =>
        {
            // End the player's turn - submit the attacks
            var releaseSequence = DOTween.Sequence();

            // If the player is still dragging a line of balls when time runs out, a finger release
            // is simulated at the last ball. The round then ends 0.5s later, giving the release
            // time to add its attacks to the queue.
            if (Reg.Instance.CurrentBallsInLine.Count > 0)
            {
                releaseSequence.AppendCallback(() =>
                {
                    var position = Reg.Instance.CurrentBallsInLine.Last().transform.position;
                    GameManager.Instance.SimulateFingerReleased(position);
                });
                releaseSequence.AppendInterval(0.5f);
                releaseSequence.AppendCallback(() => { EndPlayerRoundCountdown(); });
            }
            else
            {
                EndPlayerRoundCountdown();
            }
        });
        mainSequence.SetLoops(5);
    }

    /// <summary>
    /// Closes the input round: dims the board again, hides the timer, marks a cutscene so input is
    /// blocked, and plays the queued attacks.
    /// </summary>
    private void EndPlayerRoundCountdown()
    {
        GameContainerDisabledMaskOverlay.DOFade(0.5f, 0.3f);

        RoundCountdownTimerFolder.gameObject.SetActive(false);

        Reg.Instance.PlayingCutscene = true;
        Reg.Instance.RoundCountdownActive = false;

        StartPostRoundPlayerAttackAnimations();
    }

    #endregion -- Player Round Countdown --

    #region -- Player Attack Animations --

    /// <summary>
    /// Builds one sequence step per queued attack. Each step starts a panel, then waits
    /// PlayerAttackPanelDelay. The delays are summed into animationDelay so that the round-end
    /// check waits for every panel.
    /// </summary>
    private void StartPostRoundPlayerAttackAnimations()
    {
        Messenger.Broadcast(Constants.Messages.Battle_Room_PlayerAttacksStarted.ToString(), new GenericMessage());
        float animationDelay = 0;

        var mainSequence = DOTween.Sequence();

        for (var i = 0; i < Reg.Instance.AttackQueue.Count; i++)
        {
            var attack = Reg.Instance.AttackQueue[i];
            // The attacker is looked up by character ID; SetupPlayerTeamPanel sets each member's
            // ID to its team index.
            var character =
                Reg.Instance.CurrentGameTeamCharacters.FirstOrDefault(q => q.GetCharacterID() == attack.AttackerCharacerID);
            if (attack.AttackType == Constants.AttackTypes.SkillGemAttack)
            {
                // Skill gem attacks extend the skill duration straight away, while the queue is
                // still being walked, not when the panel plays.
                Messenger.Broadcast(Constants.Messages.CharacterAbility_GSkill_AddDuration.ToString(),
                    new GenericMessage {IntValue = attack.AttackerCharacerID});
            }

            mainSequence.AppendCallback(() => { TryStartPanelAttack(character, attack); });
            mainSequence.AppendInterval(Reg.Instance.PlayerAttackPanelDelay);
            animationDelay += Reg.Instance.PlayerAttackPanelDelay;

            // After each attack the delay is reset to the default, so a changed delay affects only
            // the next queued attack.
            Reg.Instance.PlayerAttackPanelDelay = Constants.BalancingNumbers.DefaultPlayerAttackPanelDuration;
        }

        mainSequence.Play();
        // Called right away, not at the end of the sequence; the round-end check does its own
        // waiting, delay + 1s.
        TryEndCurrentBattleRound(animationDelay);
    }

    /// <summary>
    /// Animates one queued attack as a pooled panel and applies its effect. It picks a target, sets
    /// the icon, colour and damage, then plays the slide-in, shake, nod and exit. Heals are
    /// broadcast at once; damage and skill effects are broadcast from sequence callbacks after the
    /// slide-in.
    /// </summary>
    private void TryStartPanelAttack(Entity_Player currentPlayerAttacker, AttackQueueInfo attack)
    {
        /***
         * Prepare the UI Panel
         * *****/
        var attackPanel = ObjectPooler.Instance.GetPooledObject("AttackQueue_Item");
        var attackPanelRect = attackPanel.GetComponent<RectTransform>();
        var attackPanelSpawn = AttackQueuePositionPoint.GetComponent<RectTransform>();
        // Elemental match means a regular attack whose gem colour equals the attacker's element;
        // the panel is told so it can mark the match.
        var isElementalMatch = attack.AttackType == Constants.AttackTypes.RegularAttack && attack.GemColour == currentPlayerAttacker.GetElementalType();
        attackPanelRect.GetComponent<AttackQueueItem>()
            .SetAttackType(attack.AttackType, isElementalMatch, attack.SkillBallSize);

        if (attack.AttackType == Constants.AttackTypes.HealGem) // Healing
        {
            attackPanelRect.GetComponent<AttackQueueItem>().SetHealIcon();
            attackPanelRect.GetComponent<AttackQueueItem>().SetAttackColor(Constants.ElementColours.Heart);
        }
        else
        {
            attackPanelRect.GetComponent<AttackQueueItem>().SetSpriteIcon(currentPlayerAttacker.GetSpriteIndex());
            attackPanelRect.GetComponent<AttackQueueItem>()
                .SetAttackColor(currentPlayerAttacker.GetElementalType());
        }

        // Determine the Targeted Enemy
        Entity_Enemy targetToAttack;
        // A position of -1 means no enemy is targeted. With more than one enemy, a random living
        // enemy is chosen; with one, that enemy is used; with none, the result is null.
        if (Reg.Instance.TargetingEnemyPosition == -1)
        {
            if (Reg.Instance.CurrentRoomEnemies.Count > 1)
            {
                targetToAttack = UnityHelper.GetRandomItemFromList(
                    Reg.Instance.CurrentRoomEnemies.Where(q => q.IsAlive()).ToList());
            }
            else
            {
                targetToAttack = Reg.Instance.CurrentRoomEnemies.FirstOrDefault();
            }
        }
        else
        {
            // With a target set, the enemy whose position matches is used; if none matches, the
            // attack is skipped below.
            targetToAttack =
                Reg.Instance.CurrentRoomEnemies.FirstOrDefault(q =>
                    q.GetPosition() == Reg.Instance.TargetingEnemyPosition);
        }

        // Returning here happens before the panel is activated, so no panel is shown for this
        // attack.
        if (targetToAttack == null)
        {
            return;
        }

        var attackAttribute = currentPlayerAttacker.GetAttackAttribute();
        var attackType = currentPlayerAttacker.GetElementalType();
        var defAttribute = targetToAttack.GetDefenceAttribute();
        var defType = targetToAttack.GetElementType();

        /***
         * Run the Panel Intro Sequence 
         * *****/
        var panelIntroSequence = DOTween.Sequence();

        attackPanel.gameObject.SetActive(true);
        // The panel is parented under the queue folder and given unit scale before it is placed at
        // the spawn point.
        attackPanel.transform.SetParent(AttackQueueFolderPanel);
        attackPanel.transform.localScale = new Vector3(1f, 1f, 1f);

        attackPanelRect.anchoredPosition = attackPanelSpawn.anchoredPosition;

        // Slides in from x = 850 to the spawn point over 0.3s.
        panelIntroSequence.Append(
            attackPanelRect.DOAnchorPosX(850f, 0.3f).SetEase(Ease.Linear).From()
        );

        if (attack.AttackType == Constants.AttackTypes.HealGem) // Healing
        {
            // Heal amount depends only on the number of gems cleared; it is rounded once for the
            // panel and once for the broadcast, which carries BoolValue true.
            var healAmount = AttributeBodyMath.GetHealAmount(attack.NumberOfGemsCleared);
            attackPanelRect.GetComponent<AttackQueueItem>().SetDamage(Mathf.RoundToInt(healAmount));
            Messenger.Broadcast(Constants.Messages.Player_HealthChanged.ToString(),
                new GenericMessage {IntValue = Mathf.RoundToInt(healAmount), BoolValue = true});
        }
        else if (attack.AttackType == Constants.AttackTypes.RegularAttack) // Normal attack
        {
            panelIntroSequence.AppendCallback(() =>
            {
                MasterAudio.PlaySound("ui_battle_attackpanel_hit");
            });
            
            // Damage comes from the gem colour, gem count, the attacker's attack attribute and
            // element, and the target's defence attribute and element. The damage effectiveness
            // goes into the broadcast.
            var damageInfo = AttributeBodyMath.CalculatePlayerAttackDamage(attack.GemColour, attack.NumberOfGemsCleared,
                attackAttribute,
                attackType, defAttribute, defType);

            attackPanelRect.GetComponent<AttackQueueItem>().SetDamage(damageInfo.Damage);

            panelIntroSequence.AppendCallback(() =>
            {
                Messenger.Broadcast(Constants.Messages.Battle_ApplyDamageOnEnemy_Started.ToString(),
                    new EntityDamageMessage
                    {
                        TargetPosition = targetToAttack.GetPosition(),
                        DamageApplied = damageInfo.Damage,
                        DamageAttribute = damageInfo.DamageTypeEffectiveness,
                        Enemy = targetToAttack,
                        Player = currentPlayerAttacker
                    });
            });
        }
        else // GSkill / Dodge
        {
            // Every attack type other than heal and regular takes this path, sending the skill
            // start message with the gem colour, gem count, skill ball size and target.
            panelIntroSequence.AppendCallback(() =>
            {
                Messenger.Broadcast(Constants.Messages.CharacterAbility_GSkill_OnStart.ToString(),
                    new PlayerSkillUsedMessage
                    {
                        AttackerID = attack.AttackerCharacerID,
                        BallColourDestroyed = attack.GemColour,
                        NumberBallsDestroyed = attack.NumberOfGemsCleared,
                        Enemy = targetToAttack,
                        SkillBallSize = attack.SkillBallSize
                    });
            });
        }

        // Shake Panel Animation
        panelIntroSequence.Append(attackPanel.transform.DORotate(new Vector3(0, 0, 5), 0.1f, RotateMode.LocalAxisAdd))
            .SetEase(Ease.Linear);
        panelIntroSequence.Append(attackPanel.transform.DORotate(new Vector3(0, 0, -5), 0.1f, RotateMode.LocalAxisAdd))
            .SetEase(Ease.Linear);

        // Nodding Animation
        panelIntroSequence.Append(attackPanelRect.DOAnchorPosY(20, 0.05f).SetRelative().SetEase(Ease.Linear));
        panelIntroSequence.Append(attackPanelRect.DOAnchorPosY(-20, 0.05f).SetRelative().SetEase(Ease.Linear));
        panelIntroSequence.Append(attackPanelRect.DOAnchorPosY(-170, 0.1f).SetRelative().SetEase(Ease.Linear));
        panelIntroSequence.Append(attackPanelRect.DOAnchorPosY(20, 0.05f).SetRelative().SetEase(Ease.Linear));
        panelIntroSequence.Append(attackPanelRect.DOAnchorPosY(-20, 0.05f).SetRelative().SetEase(Ease.Linear));

        // Wait Animation
        panelIntroSequence.AppendInterval(0.45f);
        // After a 0.45s hold, the panel slides to x = -1542 over 0.4s.
        panelIntroSequence.Append(attackPanelRect.DOAnchorPosX(-1542, 0.4f).SetEase(Ease.Linear));

        panelIntroSequence.Play();
    }

    /// <summary>
    /// Adds a small preview of an attack as it is queued and stacks it above the earlier ones. The
    /// attacker is found by character ID, and the colour comes from the attacker's element, or the
    /// heart colour for heals.
    /// </summary>
    public void AddAttackPanelCompactPreview(AttackQueueInfo attackQueueInfo)
    {
        var attackPanel = ObjectPooler.Instance.GetPooledObject("AttackQueue_Item_Compact");
        var attackPanelRect = attackPanel.GetComponent<RectTransform>();
        var attackPanelSpawn = AttackQueueCompactPositionPoint.GetComponent<RectTransform>();
        var character =
            Reg.Instance.CurrentGameTeamCharacters.FirstOrDefault(q =>
                q.GetCharacterID() == attackQueueInfo.AttackerCharacerID);

        var isElementalMatch = attackQueueInfo.AttackType == Constants.AttackTypes.RegularAttack &&
                               attackQueueInfo.GemColour == character.GetElementalType();

        attackPanelRect.GetComponent<AttackQueueItem_Compact>()
            .SetAttackType(attackQueueInfo.AttackType, isElementalMatch);

        if (attackQueueInfo.AttackType == Constants.AttackTypes.HealGem) // Healing
        {
            attackPanelRect.GetComponent<AttackQueueItem_Compact>().SetAttackColor(Constants.ElementColours.Heart);
        }
        else
        {
            attackPanelRect.GetComponent<AttackQueueItem_Compact>().SetAttackColor(character.GetElementalType());
        }

        attackPanel.transform.SetParent(AttackQueueCompactFolderPanel);
        attackPanel.transform.localScale = new Vector3(1f, 1f, 1f);

        // The new preview is stacked 60 units per existing preview, capped at 5. With 3 previews
        // it sits 180 above the spawn point; with 7 or more it sits at 300.
        attackPanelRect.anchoredPosition = new Vector3(attackPanelSpawn.anchoredPosition.x,
            attackPanelSpawn.anchoredPosition.y +
            60f * Mathf.Min(_attackResultPanels.Count, 5), 0f);

        attackPanel.gameObject.SetActive(true);

        // Slides in from x = 150 to its stacked position.
        attackPanelRect.DOAnchorPosX(150f, 0.3f).From();

        // Move panels down
        if (_attackResultPanels.Count > 5)
        {
            // Once more than 5 previews exist, every existing preview moves down 60 so that the
            // new one fits at the capped height.
            foreach (Transform panel in _attackResultPanels)
            {
                panel.GetComponent<RectTransform>().DOAnchorPosY(-60, 0.3f).SetRelative();
            }
        }

        // Hide the first panel if there's too many
        if (_attackResultPanels.Count > 10)
        {
            // With more than 10 previews, the oldest is hidden and removed before the new one is
            // added, so the list holds at most 11 entries.
            _attackResultPanels.FirstOrDefault().gameObject.SetActive(false);
            _attackResultPanels.RemoveAt(0);
        }

        _attackResultPanels.Add(attackPanel.transform);
    }

    #endregion -- Player Attack Animations --

    /// <summary>
    /// Counts a turn, then after delay + 1s clears the previews list and the attack queue and
    /// broadcasts the round end. It then branches: team dead, room cleared (boss floor wins the
    /// level, other floors go on to the next), or enemies take their turn.
    /// </summary>
    private void TryEndCurrentBattleRound(float delay)
    {
        UpdateTurnsUsedText();

        var mainSequence = DOTween.Sequence();
        mainSequence.AppendInterval(delay + 1f);
        mainSequence.AppendCallback(() =>
        {
            _attackResultPanels.Clear();
            Reg.Instance.AttackQueue.Clear();

            // Update the player buff durations
            Messenger.Broadcast(Constants.Messages.Battle_Room_RoundEnded.ToString(), new GenericMessage());

            // Check if the player is dead
            if (Reg.Instance.CurrentPlayerHealth <= 0)
            {
                PlayerDiedSequence();
            }
            // Check if the enemy is dead
            else if (Reg.Instance.CurrentRoomEnemies.Where(q => q.IsAlive()).ToList().Count == 0 ||
                     (Reg.Instance.CurrentRoomEnemies.Where(q => q.IsAlive()).ToList().Count == 1 &&
                      !Reg.Instance.CurrentRoomEnemies.FirstOrDefault().IsAlive()))
            {
                // Continue on to next dungeon floor
                if (Reg.Instance.CurrentDungeonFloor == Reg.Instance.CurrentQuest.QuestFloors.Count)
                {
                    LevelCompleteSequence();
                }
                else
                {
                    // The first enemy's final death animation returns how long to wait before the
                    // floor outro.
                    var deathWaitTime = Reg.Instance.CurrentRoomEnemies.FirstOrDefault().RunFinalDeathAnimation();

                    var deathAnimations = DOTween.Sequence();
                    deathAnimations.AppendInterval(deathWaitTime);
                    deathAnimations.AppendCallback(() =>
                    {
                        Animation_BattleFloorIntro.AnimateOutro();
                    });
                    deathAnimations.AppendInterval(1f);
                    deathAnimations.AppendCallback(() =>
                    {
                        Messenger.Broadcast(Constants.Messages.Battle_Team_SwitchPositions.ToString(),
                            new GenericMessage());
                        Messenger.Broadcast(Constants.Messages.Interface_Input_ClearEnemyTargeted.ToString(),
                            new GenericMessage());
                        // The floor number goes up before the intro message, so NewFloorStarted
                        // shows the new floor; it also clears the target and rotates the team.
                        Reg.Instance.CurrentDungeonFloor++;

                        Messenger.Broadcast(Constants.Messages.Battle_Floor_Intro_Started.ToString(),
                            new GenericMessage());
                    });
                }
            }
            //Increment enemy attacks
            else
            {
                IncrementEnemyTurns();
            }
        });
    }

    /// <summary>
    /// Same room-cleared checks as at round end, used after a player skill. It does not count a
    /// turn or check player death, and does nothing more if enemies remain.
    /// </summary>
    private void TryEndCurrentPSkillRound(float delay)
    {
        var mainSequence = DOTween.Sequence();
        mainSequence.AppendInterval(delay + 1f);
        mainSequence.AppendCallback(() =>
        {
            // Check if the enemy is dead
            if (Reg.Instance.CurrentRoomEnemies.Where(q => q.IsAlive()).ToList().Count == 0 ||
                (Reg.Instance.CurrentRoomEnemies.Where(q => q.IsAlive()).ToList().Count == 1 &&
                 !Reg.Instance.CurrentRoomEnemies.FirstOrDefault().IsAlive()))
            {
                // Continue on to next dungeon floor
                if (Reg.Instance.CurrentDungeonFloor == Reg.Instance.CurrentQuest.QuestFloors.Count)
                {
                    LevelCompleteSequence();
                }
                else
                {
                    var deathWaitTime = Reg.Instance.CurrentRoomEnemies.FirstOrDefault().RunFinalDeathAnimation();

                    var deathAnimations = DOTween.Sequence();
                    deathAnimations.AppendInterval(deathWaitTime);
                    deathAnimations.AppendCallback(() =>
                    {
                        Animation_BattleFloorIntro.AnimateOutro();
                    });
                    deathAnimations.AppendInterval(1f);
                    deathAnimations.AppendCallback(() =>
                    {
                        Messenger.Broadcast(Constants.Messages.Battle_Team_SwitchPositions.ToString(),
                            new GenericMessage());
                        Messenger.Broadcast(Constants.Messages.Interface_Input_ClearEnemyTargeted.ToString(),
                            new GenericMessage());
                        Reg.Instance.CurrentDungeonFloor++;

                        Messenger.Broadcast(Constants.Messages.Battle_Floor_Intro_Started.ToString(),
                            new GenericMessage());
                    });
                }
            }
        });
    }

    /// <summary>
    /// Asks each enemy to count down its turn display and collects the longest delay it returns.
    /// The enemy attacks start after that delay plus 0.8s, for example 0.8s + 0.8s = 1.6s when the
    /// longest delay is 0.8s.
    /// </summary>
    private void IncrementEnemyTurns()
    {
        var turnsSequence = DOTween.Sequence();
        float delayLongest = 0;
        foreach (var enemy in Reg.Instance.CurrentRoomEnemies)
        {
            // Each enemy starts its turn-counter animation. The interval below waits on the
            // longest returned delay plus 0.8s.
            delayLongest = Mathf.Max(delayLongest, enemy.AnimationTurnToAttackDecrease());
        }

        turnsSequence.AppendInterval(delayLongest + 0.8f); // Max delay to end the animation on the TurnsUI
        turnsSequence.AppendCallback(() =>
        {
            TryStartEnemyAttacks();
        });
    }

    /// <summary>
    /// Every enemy whose counter has reached 0 attacks in list order, 1s apart, and its counter is
    /// reset to the maximum. After the attacks, a living team rotates positions and gets a new
    /// input round; a dead team gets the game-over sequence.
    /// </summary>
    private void TryStartEnemyAttacks()
    {
        var enemyAttacksSequence = DOTween.Sequence();

        foreach (var enemy in Reg.Instance.CurrentRoomEnemies)
        {
            if (enemy.GetCurrentTurnsToAttack() == 0)
            {
                // The foreach variable is captured per iteration, so each callback attacks with
                // its own enemy.
                enemyAttacksSequence.AppendCallback(() =>
                {
                    EnemyAttackedPlayer(enemy);
                    enemy.ResetCurrentTurnsToMax();
                });
                enemyAttacksSequence.AppendInterval(1f);
            }
        }

        enemyAttacksSequence.AppendCallback(() =>
        {
            if (Reg.Instance.CurrentPlayerHealth > 0)
            {
                Messenger.Broadcast(Constants.Messages.Battle_Team_SwitchPositions.ToString(), new GenericMessage());
                SetPlayerInputRoundActive();
            }
            else
            {
                PlayerDiedSequence();
            }
        });
    }

    /// <summary>
    /// Moves every team member one slot forward, and the member in the front slot goes to the back.
    /// For example, with 3 members, slots 0, 1, 2 become 2, 0, 1. Each member also advances its
    /// skill turn count, and all members slide to their new slot's x at the same time over 0.5s.
    /// </summary>
    private void Battle_Team_SwitchPositions(GenericMessage message)
    {
        var sequence = DOTween.Sequence();

        foreach (var character in Reg.Instance.CurrentGameTeamCharacters)
        {
            var currentSlotPosition = character.GetSlotNumber() - 1;

            // If Position < 0; Switch to the Backmost Slot
            if (currentSlotPosition < 0)
            {
                currentSlotPosition = Reg.Instance.CurrentGameTeamCharacters.Count - 1;
                character.SetSlotNumber(currentSlotPosition);
            }
            else
            {
                character.SetSlotNumber(currentSlotPosition);
            }

            character.IncrementSkillTurnNumber();


            // PlayerTeamSlots must have at least as many entries as team members, because the new
            // slot number indexes it directly.
            var newTeamPosition = PlayerTeamSlots[currentSlotPosition].transform.position;

            sequence.Insert(0f, character.transform.DOMoveX(newTeamPosition.x, 0.5f));
        }
    }

    /// <summary>
    /// The message's BoolValue selects the outcome: true greys the dying enemy's sprite over 1s,
    /// false runs its final death animation. Origin must carry an Entity_Enemy component.
    /// </summary>
    private void Entity_Died(GenericMessage message)
    {
        var greyOut = message.BoolValue;
        var enemy = message.Origin.GetComponent<Entity_Enemy>();
        if (greyOut)
        {
            enemy.GetSpriteRenderer().DOColor(new Color(0.5f, 0.5f, 0.5f, 1f), 1f);
        }
        else
        {
            enemy.RunFinalDeathAnimation();
        }
    }

    private void PlayerHealed(GenericMessage message)
    {
        if (message.BoolValue) // Healing
        {
        }
    }

    /// <summary>
    /// Picks a random team member as defender and works out damage from the enemy's attack
    /// attribute and element against that member's defence and element. It plays a dip-and-grow
    /// lunge and broadcasts the damage at once, without waiting for the animation.
    /// </summary>
    private void EnemyAttackedPlayer(Entity_Enemy enemy)
    {
        var player = UnityHelper.GetRandomItemFromList(Reg.Instance.CurrentGameTeamCharacters);
        var defenceAttribute = player.GetDefenceAttribute();
        var defenceType = player.GetElementalType();

        var attackAttribute = enemy.GetAttackAttribute();
        var attackType = enemy.GetElementType();

        var damageInfo =
            AttributeBodyMath.CalculateEnemyAttackDamage(attackAttribute, attackType, defenceAttribute, defenceType);

        /***
         * Run the Attack Animation Sequence
         * *****/
        MasterAudio.PlaySound("player_takeDamage");
        var attackSequence = DOTween.Sequence();
        // The enemy moves down 1 unit over 0.2s, then back up over 0.4s, ending where it began.
        attackSequence.Append(enemy.transform.DOMoveY(-1f, 0.2f).SetRelative().SetEase(Ease.Linear));
        attackSequence.Append(enemy.transform.DOMoveY(1f, 0.4f).SetRelative().SetEase(Ease.OutQuart));

        var originalScale = enemy.GetOriginalScale();
        // Scale grows by 0.3 over the first 0.2s and returns to the original over the next 0.4s,
        // matching the move timing.
        attackSequence.Insert(0f, enemy.transform.DOScale(new Vector2(originalScale + 0.3f, originalScale + 0.3f), 0.2f));
        attackSequence.Insert(0.2f, enemy.transform.DOScale(new Vector2(originalScale, originalScale), 0.4f));
        
        Messenger.Broadcast(Constants.Messages.Battle_ApplyDamageOnPlayer_Started.ToString(),
            new EntityDamageMessage
            {
                TargetPosition = player.GetSlotNumber(),
                DamageApplied = damageInfo.Damage,
                DamageAttribute = damageInfo.DamageTypeEffectiveness,
                Enemy = enemy,
                Player = player
            });
    }

    #region -- Interface Input Events --

    /// <summary>
    /// Targeting an enemy that is already targeted clears the target (position -1) and hides the
    /// cursor; any other position moves the cursor onto the sender and stores that position.
    /// </summary>
    private void UpdateTargetedEnemy(GenericMessage message)
    {
        var targetEnemyPosition = message.IntValue;

        if (Reg.Instance.TargetingEnemyPosition == targetEnemyPosition)
        {
            Reg.Instance.TargetingEnemyPosition = -1;
            BattleTargetCursor.gameObject.SetActive(false);
        }
        else
        {
            BattleTargetCursor.gameObject.SetActive(true);
            BattleTargetCursor.transform.position = message.Origin.transform.position;
            Reg.Instance.TargetingEnemyPosition = targetEnemyPosition;
        }
    }

    private void ClearTargetedEnemy(GenericMessage message)
    {
        BattleTargetCursor.gameObject.SetActive(false);
        Reg.Instance.TargetingEnemyPosition = -1;
    }

    /// <summary>
    /// Skipping counts a turn, drops any queued attacks, blocks input like the end of a countdown,
    /// and goes straight to the enemy turn counters, with no player attacks played.
    /// </summary>
    public void OnClick_SkippedTurn()
    {
        UpdateTurnsUsedText();
        
        Reg.Instance.AttackQueue.Clear();
        GameContainerDisabledMaskOverlay.DOFade(0.5f, 0.3f);

        RoundCountdownTimerFolder.gameObject.SetActive(false);
        
        Reg.Instance.PlayingCutscene = true;
        Reg.Instance.RoundCountdownActive = false;
        Button_SkipTurn.gameObject.SetActive(false);

        IncrementEnemyTurns();
    }

    /// <summary>
    /// Only the last floor tracks speed clear. For example, with a limit of 10 turns and 7 used, it
    /// shows 3; once used reaches the limit, the failed text is shown.
    /// </summary>
    private void UpdateTurnsUsedText(bool incrementTurn = true)
    {
        if (Reg.Instance.CurrentDungeonFloor == Reg.Instance.CurrentQuest.QuestFloors.Count)
        {
            if (incrementTurn)
            {
                Reg.Instance.NumberOfPlayerTurnsUsed++;
            }

            var turnsLeft = Reg.Instance.CurrentQuest.MaxNumberOfTurnsForReward - Reg.Instance.NumberOfPlayerTurnsUsed;
            if (turnsLeft > 0)
            {
                Text_NumberOfTurnsUsed.text = string.Format("<size=24>Speed Clear:</size> <b>{0}</b>", turnsLeft);
            }
            else
            {
                Text_NumberOfTurnsUsed.text = "<size=22>Speed Clear Failed</size>";
            }
        }
    }

    /// <summary>
    /// Buying a continue costs one prism, saved at once. It restores full health, broadcasts a
    /// heal, rotates the team and starts a new input round. Without prisms nothing happens.
    /// </summary>
    public void OnClick_GameOver_Continue()
    {
        if (Reg.Instance.PlayerAccountProgression.PrismsAttained > 0)
        {
            LevelFailedPanel.gameObject.SetActive(false);
            Reg.Instance.PlayerAccountProgression.PrismsAttained--;
            TextPrismCurrency.text = Reg.Instance.PlayerAccountProgression.PrismsAttained.ToString();
            Reg.Instance.Save();
                
            Reg.Instance.CurrentPlayerHealth = Reg.Instance.MaxPlayerHealth;
            Messenger.Broadcast(Constants.Messages.Player_HealthChanged.ToString(),
                new GenericMessage {BoolValue = true, IntValue = 999999});
            Messenger.Broadcast(Constants.Messages.Battle_Team_SwitchPositions.ToString(), new GenericMessage());
            SetPlayerInputRoundActive();
        }
    }

    public void OnClick_GameOver_Restart()
    {
        GameController.Instance.RestartScene();
    }

    public void OnClick_GameOver_Quit()
    {
        GameController.Instance.QuitToMenu();
    }

    /// <summary>
    /// Pausing stops every running tween and marks the game not running. The panel and mask fades
    /// are created after PauseAll, so they still play.
    /// </summary>
    public void OnClick_Options_Appear()
    {
        DOTween.PauseAll();
        Reg.Instance.GameRunning = false;
        Messenger.Broadcast(Constants.Messages.Global_GamePaused.ToString(), new GenericMessage());
        OptionsPanelCanvasGroup.gameObject.SetActive(true);
        OptionsPanelCanvasGroup.alpha = 0f;
        OptionsPanelCanvasGroup.DOFade(1.0f, 0.4f);

        OptionsPanelBlackMask.gameObject.SetActive(true);
        // The mask starts at alpha 0 and fades to 0.5.
        OptionsPanelBlackMask.color = new Color(1, 1, 1, 0);
        OptionsPanelBlackMask.DOFade(0.5f, 0.4f);
    }

    /// <summary>
    /// Hiding fades both parts out over 0.4s; only when the mask fade ends are they deactivated and
    /// all tweens resumed.
    /// </summary>
    public void OnClick_Options_Hide()
    {
        OptionsPanelCanvasGroup.DOFade(0.0f, 0.4f);
        OptionsPanelBlackMask.DOFade(0f, 0.4f).OnComplete(() =>
        {
            OptionsPanelCanvasGroup.gameObject.SetActive(false);
            OptionsPanelBlackMask.gameObject.SetActive(false);
            DOTween.PlayAll();
            Reg.Instance.GameRunning = true;
            Messenger.Broadcast(Constants.Messages.Global_GameResumed.ToString(), new GenericMessage());
        });
    }

    /// <summary>
    /// Restart and quit go through the confirmation window, which receives the action to run and
    /// the message to show.
    /// </summary>
    public void OnClick_Options_Restart()
    {
        SetConfirmationModelVisible(GameController.Instance.RestartScene,
            "Are you sure you want to restart? Current progress will be lost.");
    }

    public void OnClick_Options_Quit()
    {
        SetConfirmationModelVisible(GameController.Instance.QuitToMenu,
            "Are you sure you want to quit? Current progress will be lost.");
    }

    public void OnClick_RewardsPanel_Quit()
    {
        GameController.Instance.QuitToMenu();
    }

    /// <summary>
    /// Turns off ball line tracking while the skill confirmation modal is open;
    /// RunPSkillActivationIntro turns it back on.
    /// </summary>
    public void ShowAbilityConfirmationWindow(BaseAbilityScript pSkill)
    {
        Reg.Instance.BallLineTrackerEnabled = false;
        
        // Show the modal
        SkilConfirmationModal.GetComponent<Modal_ConfirmSkill>().SetAbility(pSkill);
        SkilConfirmationModal.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the character art for the skill, for example "character_sprite_3" for index 3. The art
    /// slides in from x = 800 while the mask darkens, holds for 0.7s, then leaves to x = -800.
    /// After that, the ball tracker comes back on and the skill start message is sent.
    /// </summary>
    public void RunPSkillActivationIntro(int characterID, int spriteIndexID)
    {
        ActivationCharacterImage.SetSprite("character_sprite_" + spriteIndexID);
        PSkillActivatedPanel.gameObject.SetActive(true);
        
        // Main Animation
        var imageRect = ActivationCharacterImage.GetComponent<RectTransform>();
        var mainSequence = DOTween.Sequence();
        mainSequence.Append(ActivationCharacterImage.GetComponent<RectTransform>().DOAnchorPosX(800f, 0.3f).From());
        mainSequence.Join(PSkillActivatedMask.DOFade(0.5f, 0.5f));
        mainSequence.AppendInterval(0.7f);
        mainSequence.Append(ActivationCharacterImage.GetComponent<RectTransform>().DOAnchorPosX(-800f, 0.3f));
        mainSequence.Join(PSkillActivatedMask.DOFade(0f, 0.5f));
        mainSequence.AppendCallback(() =>
        {
            Reg.Instance.BallLineTrackerEnabled = true;
            PSkillActivatedPanel.gameObject.SetActive(false);
            // The image's x is reset to 0 so that the next From() slide-in ends at the centre.
            imageRect.localPosition = new Vector3(0, imageRect.localPosition.y);

            Messenger.Broadcast(Constants.Messages.CharacterAbility_PSkill_OnStart.ToString(),
                new GenericMessage
                {
                    IntValue = characterID
                });
            
        });
        mainSequence.AppendInterval(0.1f);
        // Checks for a cleared room after the current panel delay + 1s, in case the skill killed
        // the enemies.
        mainSequence.AppendCallback(() => { TryEndCurrentPSkillRound(Reg.Instance.PlayerAttackPanelDelay); });
    }

    /// <summary>
    /// Builds the team for the open team number in slot order. For each member it spawns the prefab
    /// at its slot, combines saved progression with database data, sets level, slot and ID, and
    /// creates its two skills. Max health is the sum of all members' health.
    /// </summary>
    public void SetupPlayerTeamPanel()
    {
        Reg.Instance.CurrentGameTeamCharacters = new List<Entity_Player>();

        var characterKeys = Reg.Instance.CharacterTeams
            .Where(q => q.TeamID == Reg.Instance.CurrentTeamNumberOpen).OrderBy(q => q.SlotID).ToList();
        // Each team entry must have matching progression and database records, because fields of
        // both lookups are read without null checks.
        var characterData = DatabaseManager.Instance.GetAllCharacters();
        for (var i = 0; i < characterKeys.Count; i++)
        {
            var character =
                Reg.Instance.CharacterProgression.FirstOrDefault(q =>
                    q.CharacterSaveKey == characterKeys[i].CharacterSaveKey);

            Transform clone = Instantiate(PlayerTeamMemberPrefab, PlayerTeamSlots[i].position, Quaternion.identity);
            clone.SetParent(PlayerTeamPanel);
            clone.localScale = new Vector3(0.9f, 0.9f);

            var entity = clone.GetComponent<Entity_Player>();
            var model = characterData.FirstOrDefault(q => q.CharacterID == character.CharacterID);
            var teamMemberData = new ModelData_Character
            {
                CharacterModel = new Model_Character()
            };

            teamMemberData.CharacterModel = model;
            teamMemberData.ExperienceGained = character.ExperienceGained;
            teamMemberData.CharacterSaveKey = character.CharacterSaveKey;
            teamMemberData.CharacterLevel =
                AttributeBodyMath.GetLevelFromExperience(character.ExperienceGained, model.EvolutionLevel,
                    model.MaxLevel);
            entity.SetTeamMember(teamMemberData);

            entity.SetSlotNumber(i);
            // The character ID is the team index, the same value that attack queue entries are
            // matched against.
            entity.SetCharacterID(i);

            // Skills are created by type name through Activator with a null assembly name, which
            // loads the type from the calling assembly.
            var pSkill =
                (BaseAbilityScript) Activator.CreateInstance(null, teamMemberData.CharacterModel.PSkill)
                    .Unwrap();
            if (pSkill != null)
            {
                entity.SetPSkill(pSkill);
            }

            var gSkill =
                (BaseAbilityScript) Activator.CreateInstance(null, teamMemberData.CharacterModel.GSkill)
                    .Unwrap();

            if (gSkill != null)
            {
                entity.SetGSkill(gSkill);
            }

            // Each skill gets its owner set before OnEnable is called.
            entity.PSkill.SetParentEntity(entity);
            entity.PSkill.OnEnable();
            entity.GSkill.SetParentEntity(entity);
            entity.GSkill.OnEnable();

            Reg.Instance.CurrentGameTeamCharacters.Add(clone.GetComponent<Entity_Player>());
            // Health is added on top of MaxPlayerHealth's current value; the total is then copied
            // to current health and the health bar.
            Reg.Instance.MaxPlayerHealth += clone.GetComponent<Entity_Player>().GetHealthAttribute();
        }

        Reg.Instance.CurrentPlayerHealth = Reg.Instance.MaxPlayerHealth;
        PlayerHealthBar.SetMaxHealth();
    }

    #endregion // -- Interface Input Events --

    /// <summary>
    /// Passes the callback and message to the confirmation window and shows it.
    /// </summary>
    public void SetConfirmationModelVisible(Action callback, string message)
    {
        Panel_ConfirmationWindow.SetConfirmationWindowMessage(callback, message);
        Panel_ConfirmationWindow.gameObject.SetActive(true);
    }

    /******************************
    * Fields
    ******************************/

    private static GameScene_InterfaceManager _interfaceManager = null;


    /// <summary>
    /// The bar and text used in the normal floor intro; the text is also rewritten by the flashing
    /// sequence.
    /// </summary>
    [Header("Battle Start")] public RectTransform BattleStartAlertPanel;
    public TextMeshProUGUI BattleStartAlertText;
    public TextMeshPro BattleCircleStartAlertText;
    public Animation_BattleFloorIntro Animation_BattleFloorIntro;

    [Header("Countdown Timer")] public RectTransform RoundCountdownTimerFolder;
    /// <summary>
    /// Indexed by the remaining countdown time minus one, so it needs at least PlayerRoundDuration
    /// entries.
    /// </summary>
    public Image[] RoundCountdownTimerTexts;
    public Image RoundCountdownTimerBackground;

    [Header("Panel - Player Team")] public Transform PlayerTeamPanel;
    /// <summary>
    /// Slot anchors indexed by team slot number, both at spawn and when the team rotates.
    /// </summary>
    public Transform[] PlayerTeamSlots;
    public Transform PlayerTeamMemberPrefab;

    [Header("Panel - Attack Queue Compact")]
    public Transform AttackQueueCompactFolderPanel;

    public Transform AttackQueueCompactPositionPoint;

    [Header("Panel - Attack Queue")] public Transform AttackQueueFolderPanel;
    public Transform AttackQueuePositionPoint;

    [Header("Panel - Intro")] public Transform LevelIntroPanel;

    [Header("Modal - Skill Confirmation")] public Transform SkilConfirmationModal;

    [Header("Modal - PSkill Activation")] public RectTransform PSkillActivatedPanel;
    public Image ActivationCharacterImage;
    public Image PSkillActivatedMask;

    [Header("Panel - Boss Intro")] public Image BossIntroBlackOverlay;
    /// <summary>
    /// The colour the boss overlay loops towards once it has faded in.
    /// </summary>
    public Color TargetOverlayRedColour;
    public RectTransform TextWarningTop;
    public RectTransform TextWarningBottom;
    /// <summary>
    /// Letters revealed one by one on boss floors.
    /// </summary>
    public RectTransform[] BossWarningLetters;
    public CanvasGroup BossWarningCanvasGroup;

    [Header("Game Over Objects")] public Image LevelFailedBlackMaskOverlay;
    public RectTransform LevelFailedPanel;
    public RectTransform LevelFailedPanelContent;
    public Button LevelFailedContinueButton;
    [Header("Options Panel")] public Image OptionsPanelBlackMask;
    public CanvasGroup OptionsPanelCanvasGroup;
    [Header("Currency Panel")] 
    public TextMeshProUGUI TextCrateCurrency;
    public TextMeshProUGUI TextPrismCurrency;
    
    [Header("Bottom Row Stats")] public RectTransform SpeedClearPanel;
    public TextMeshProUGUI Text_NumberOfTurnsUsed;
    
    /// <summary>
    /// Faded to 0.5 alpha while input is blocked and to 0 during the player's input round.
    /// </summary>
    [Header("OneOff Objects")] public SpriteRenderer GameContainerDisabledMaskOverlay;
    public BattleArea BattleAreaInterfaceHelper;
    public PlayerHealth PlayerHealthBar;
    public TextMeshProUGUI Text_Damage_PlayerHit_Regular;
    public Transform Button_SkipTurn;
    public Transform BattleTargetCursor;
    public Transform BossWarningPanel;
    public Transform LevelCompletePanel;
    public Panel_ConfirmationWindow Panel_ConfirmationWindow;
    /// <summary>
    /// Shown whenever the cutscene flag is set; see Update.
    /// </summary>
    public Transform CutsceneDebugObject;
    /// <summary>
    /// Easing curve for the game-over panel slide-in.
    /// </summary>
    public AnimationCurve PanelAttackAnimationCurve;
    private Camera _mainCamera;
    private Camera _uiCamera;
    /// <summary>
    /// Compact previews shown this round; cleared at round end.
    /// </summary>
    private List<Transform> _attackResultPanels;
    private AttackAnimationsHelper _attackAnimations;
}
