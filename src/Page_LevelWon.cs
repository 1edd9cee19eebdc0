/*
 * Runs the level-won screen. Awake fills in the headers and the current rank and experience, and
 * subscribes to rank-up messages. TriggerLevelWonAnimations computes the rewards and builds one
 * DOTween sequence: it reveals the clear letters, saves the game partway through, then opens the
 * reward chests. On a first clear the sequence pauses on a bonus modal until
 * OnClick_ClearFirstClearModel resumes it. The next button then crossfades to the quest rewards
 * panel, where the experience bar animates, then the crates open, then the quest reward next
 * button appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Page_LevelWon : MonoBehaviour 
{
    public TextMeshProUGUI TextCampaignName;
    public TextMeshProUGUI TextQuestName;

    public CanvasGroup SpecialRewardsCanvasGroup;
    public CanvasGroup QuestRewardsCanvasGroup;

    public List_CrateRewards ListCrateRewards;

    [Header("Reward Icon Sprites")]
    public Sprite ChestUnlockedSprite;
    public Sprite BitIcon;
    public Sprite CrateIcon;

    [Header("Display Pages/Panels")]
    public RectTransform ClearIntroPanel;
    public CanvasGroup SavingCanvasGroup;
    public RectTransform LevelResultsPanel;

	[Header("Complete Intro Page")]
	public RectTransform[] ClearLevelLetters;
    public Image ClearLevelBlackMask;

	[Header("Special Rewards Page")]
	public Material UnlockedRewardTextColor;
	public Color UnlockedRewardBackgroundColor;
	public TextMeshProUGUI[] UnlockRewardTexts;
	public Image[] UnlockRewardBackgrounds;
	public Image[] UnlockRewardChestIcon;
	public Image[] UnlockRewardIcon;
	public Transform[] UnlockRewardParticles;
	public CanvasGroup ModalClearReward;
	public CanvasGroup PanelClearReward;
	public RectTransform Panel_FirstClearBonus;
    public Transform Panel_FirstClearBonusParticleEffect;

	[Header("Quest Rewards Page")]
	public ExperienceProgressBar PlayerExperienceBar;
	public TextMeshProUGUI QuestRewardBitsAquired;
	public TextMeshProUGUI QuestRewardExperienceAquired;
	public TextMeshProUGUI QuestCurrentLevelXPBar;
	public TextMeshProUGUI RankUpText;
	public TextMeshProUGUI QuestRewardCurrentXPText;

	[Header("Buttons")]
	public Button SpecialRewardNextButton;
    public Button QuestRewardNextButton;

    private CanvasGroup _pageLevelWonCanvasGroup;
    /// <summary>
    /// Special reward type for each chest, -1 until SetRewardValues assigns it. It is compared
    /// against Constants.RewardTypes.
    /// </summary>
    private int _rewardTypeCleared = -1;
    private int _rewardTypeSpeed = -1;
    private int _rewardTypeNoContinue = -1;
    /// <summary>
    /// Quest totals computed in SetRewardValues and added to the account in SaveGame.
    /// </summary>
    private int _rewardQuestExperience = 0;
    private int _rewardQuestBits = 0;
    private int _rewardQuestPrisms = 0;
    private bool _playerRankWentUp = false;
    private List<Guid> _unlcockedCharacterIDs;
    /// <summary>
    /// Experience before the rewards, captured in SetRewardValues. The experience bar can then
    /// animate from it even though SaveGame has already raised the stored value.
    /// </summary>
    private int _originalPlayerExperience;

    #region Animations

    /// <summary>
    /// One sequence for the whole intro. It is kept as a field so the first-clear callback can
    /// pause it and OnClick_ClearFirstClearModel can resume it.
    /// </summary>
    private Sequence _animateLetterSequence;

    /// <summary>
    /// Hides the special-reward next button and the results panel, and makes the clear-reward modal
    /// non-interactive until the sequence reaches its pause.
    /// </summary>
    private void Awake()
    {
        gameObject.SetActive(true);
        SpecialRewardNextButton.gameObject.SetActive(false);

        LevelResultsPanel.GetComponent<CanvasGroup>().alpha = 0;

        ModalClearReward.interactable = false;

        // Set The Total Level of the Player
        QuestCurrentLevelXPBar.text = "Rank. " + AttributeBodyMath.GetPlayerRankFromExperience(Reg.Instance.PlayerAccountProgression.ExperienceGained);

        // Set the Header Values
        TextCampaignName.text = string.Format("{0}. {1}", Reg.Instance.CurrentCampaign.CampaignID, Reg.Instance.CurrentCampaign.Name);
        TextQuestName.text = string.Format("{0}. {1}", Reg.Instance.CurrentQuest.QuestID, Reg.Instance.CurrentQuest.Name);

        // Set the player's current XP
        QuestRewardCurrentXPText.text = "Experience: " + Reg.Instance.PlayerAccountProgression.ExperienceGained;

        // Listeners
        Messenger.AddListener<GenericMessage>(Constants.Messages.Player_RankUp.ToString(), Player_RankUp);
    }

	/// <summary>
	/// Expects the chest arrays to hold at least three entries, since chests 0 to 2 may be
	/// animated. The order is interval, letters, saving fade, save, results fade, chests, then the
	/// optional first-clear steps and the next button.
	/// </summary>
	public void TriggerLevelWonAnimations() 
    {
        SpecialRewardsCanvasGroup.gameObject.SetActive(true);

        // Darken the background
        ClearLevelBlackMask.DOFade(0.6f, 0.5f);

        // Set rewards to be given
        SetRewardValues();

        // Animation sequence
		_animateLetterSequence = DOTween.Sequence();
		_animateLetterSequence.AppendInterval(0.5f);

		// Clear level letters
		for (int i = 0; i < ClearLevelLetters.Length; i++)
		{
			_animateLetterSequence.AppendInterval(0.1f);
			// A copy of i, so each callback activates its own letter instead of sharing the loop
			// variable. The tween beside it uses i directly because it is created at once.
			int letterIndex = i;
			_animateLetterSequence.AppendCallback(() => ClearLevelLetters[letterIndex].gameObject.SetActive(true));
			// With From(), each letter slides in from x 850 to where it sits, keeping its current
			// localPosition y, over 0.08 s.
			_animateLetterSequence.Append(ClearLevelLetters[i].DOAnchorPos(new Vector2(850, ClearLevelLetters[i].localPosition.y), 0.08f).From());
			_animateLetterSequence.AppendCallback(() => ClearLevelLetters[letterIndex].gameObject.SetActive(true));
		}

		// Pause
        _animateLetterSequence.AppendInterval(0.7f);

        // Play saving animation
        _animateLetterSequence.Append(SavingCanvasGroup.DOFade(1, 0.7f));
        // SaveGame runs as a callback after the saving overlay has faded in. By then
        // SetRewardValues has already filled the totals it applies.
        _animateLetterSequence.AppendCallback(()=>SaveGame());

        _animateLetterSequence.AppendInterval(1);
        _animateLetterSequence.Append(LevelResultsPanel.GetComponent<CanvasGroup>().DOFade(1, 0.7f));

        _animateLetterSequence.AppendInterval(0.7f);

        AddChestUnlockAnimation(_animateLetterSequence, 0, _rewardTypeCleared);

        // The speed chest opens only if the turns used do not exceed the quest limit. For example,
        // 8 turns with a limit of 8 qualifies. The same test gates its Bits bonus in
        // SetRewardValues.
        if (Reg.Instance.NumberOfPlayerTurnsUsed <= Reg.Instance.CurrentQuest.MaxNumberOfTurnsForReward)
        {
            AddChestUnlockAnimation(_animateLetterSequence, 1, _rewardTypeSpeed);
        }

        if (!Reg.Instance.ContinueUsed)
        {
            AddChestUnlockAnimation(_animateLetterSequence, 2, _rewardTypeNoContinue);
        } 

        _animateLetterSequence.AppendInterval(0.3f);

        // Find first time the player has cleared the level
		var questClearedBefore = Reg.Instance.QuestProgression.Any(q => q.QuestSaveKey == Reg.Instance.CurrentQuest.QuestSaveKey );

        if (!questClearedBefore)
        {
            _animateLetterSequence.Append(ModalClearReward.DOFade(1, 0.4f));
            _animateLetterSequence.AppendCallback(() => Panel_FirstClearBonus.gameObject.SetActive(true));
            _animateLetterSequence.Append(Panel_FirstClearBonus.DOAnchorPosY(1280, 0.4f).From());
            _animateLetterSequence.AppendInterval(1);
            // Pauses the sequence from inside itself. The panel fade and bounce and the next
            // button wait until OnClick_ClearFirstClearModel calls Play.
            _animateLetterSequence.AppendCallback(() =>
            {
                ModalClearReward.interactable = true;
                _animateLetterSequence.Pause();
            });

            _animateLetterSequence.AppendInterval(0.1f);
            _animateLetterSequence.Append(PanelClearReward.DOFade(1, 0.1f));
			_animateLetterSequence.Join(PanelClearReward.transform.DOScale(new Vector3(1.5f, 1.5f), 0.4f).From().SetEase(Ease.OutBounce));
        }
        else
        {
            // Hidden at once, while the sequence is being built, when the quest was cleared
            // before.
            ModalClearReward.gameObject.SetActive(false); 
        }

        // Appended last on both paths, so the next button appears only after the chests and any
        // first-clear steps.
        _animateLetterSequence.AppendCallback(() => SpecialRewardNextButton.gameObject.SetActive(true));
	}

    /// <summary>
    /// Appends one chest reveal. A callback switches the chest to its unlocked look and shows the
    /// reward icon and particles. The icon then rises 0.4 units, relative to its position, over 0.5
    /// s, followed by a 0.2 s gap. chestNumber indexes five parallel arrays, so each must have that
    /// index.
    /// </summary>
    private void AddChestUnlockAnimation(Sequence animateLetterSequence, int chestNumber, int rewardType)
    {    
        animateLetterSequence.AppendCallback(() =>
        {
            UnlockRewardChestIcon[chestNumber].sprite = ChestUnlockedSprite;

            UnlockRewardIcon[chestNumber].gameObject.SetActive(true);
            UnlockRewardIcon[chestNumber].sprite = GetSpriteForRewardType(rewardType);

            UnlockRewardParticles[chestNumber].gameObject.SetActive(true);

            UnlockRewardBackgrounds[chestNumber].color = UnlockedRewardBackgroundColor;
            UnlockRewardTexts[chestNumber].fontSharedMaterial = UnlockedRewardTextColor;
            UnlockRewardTexts[chestNumber].color = Color.white;
        });

        animateLetterSequence.Append(UnlockRewardIcon[chestNumber].transform.DOMoveY(0.4f, 0.5f).SetRelative());

        animateLetterSequence.AppendInterval(0.2f);
    }

    #endregion

    #region Method Helpers
    /// <summary>
    /// Captures the experience before rewards and rolls three independent reward types. It also
    /// totals Bits and experience for display and picks three crates, whose character IDs SaveGame
    /// will add.
    /// </summary>
    private void SetRewardValues()
    {
        _originalPlayerExperience = Reg.Instance.PlayerAccountProgression.ExperienceGained;

        // Each special reward type is picked at random
        _rewardTypeCleared = CharacterEvolutionMath.GetQuestSpecialRewardType();
        _rewardTypeSpeed = CharacterEvolutionMath.GetQuestSpecialRewardType();
        _rewardTypeNoContinue = CharacterEvolutionMath.GetQuestSpecialRewardType();

		_rewardQuestExperience = Reg.Instance.CurrentQuest.ExperienceReward;
		_rewardQuestBits = Reg.Instance.CurrentQuest.BitReward;
		
		int playerRank = AttributeBodyMath.GetPlayerRankFromExperience(_originalPlayerExperience); // rank before calcing bonus
        // Each Bits bonus is computed from the running total, so a later chest's bonus already
        // includes the earlier bonuses. The speed and no-continue chests pay only when they open,
        // on the conditions TriggerLevelWonAnimations checks.
        if (_rewardTypeCleared == Constants.RewardTypes.Bit)
        {
            _rewardQuestBits += CharacterEvolutionMath.GetQuestSpecialBitReward(playerRank, _rewardQuestBits);
        }

        if (_rewardTypeSpeed == Constants.RewardTypes.Bit && Reg.Instance.NumberOfPlayerTurnsUsed <= Reg.Instance.CurrentQuest.MaxNumberOfTurnsForReward)
        {
            _rewardQuestBits += CharacterEvolutionMath.GetQuestSpecialBitReward(playerRank, _rewardQuestBits);
        }

        if (_rewardTypeNoContinue == Constants.RewardTypes.Bit && !Reg.Instance.ContinueUsed)
        {
            _rewardQuestBits += CharacterEvolutionMath.GetQuestSpecialBitReward(playerRank, _rewardQuestBits);
        }

		QuestRewardBitsAquired.text = "+" + _rewardQuestBits;
		QuestRewardExperienceAquired.text = "+" + _rewardQuestExperience;

        // The character IDs returned by SetCrates are kept for SaveGame to add to progression.
        _unlcockedCharacterIDs = ListCrateRewards.SetCrates(3);
    }

    /// <summary>
    /// Adds the totals to the account, records the quest, adds each crate character with zeros,
    /// then persists. The additions are not guarded, so each call applies the rewards again; the
    /// sequence calls it once.
    /// </summary>
    private void SaveGame()
    {
        Reg.Instance.PlayerAccountProgression.ExperienceGained += _rewardQuestExperience;
        Reg.Instance.PlayerAccountProgression.BitsAttained += _rewardQuestBits;
        Reg.Instance.PlayerAccountProgression.PrismsAttained += _rewardQuestPrisms;

        Reg.Instance.AddQuestToProgressSave(Reg.Instance.CurrentQuest.QuestSaveKey);

        foreach (Guid characterID in _unlcockedCharacterIDs)
        {
            Reg.Instance.AddCharacterToProgressSave(characterID, 0, 0);
        }

        Reg.Instance.Save();
    }

    /// <summary>
    /// Maps Bit and Crate to their icons. Any other type falls back to the Bit icon.
    /// </summary>
    private Sprite GetSpriteForRewardType(int rewardType)
    {
        Sprite spriteToReturn;

        if (rewardType == Constants.RewardTypes.Bit)
        {
			spriteToReturn = BitIcon;
        }
        else if (rewardType == Constants.RewardTypes.Crate)
        {
			spriteToReturn = CrateIcon;
		}
        else
        {
	        spriteToReturn = BitIcon;
		}
        return spriteToReturn;
    }

    #endregion

    #region Button Methods_Periodic

    /// <summary>
    /// The paused sequence resumes only after the modal has faded out over 0.3 s and been
    /// deactivated.
    /// </summary>
    public void OnClick_ClearFirstClearModel()
    {
        Panel_FirstClearBonusParticleEffect.gameObject.SetActive(false);
        ModalClearReward.DOFade(0, 0.3f).OnComplete(() =>
        {
            ModalClearReward.gameObject.SetActive(false); 
            _animateLetterSequence.Play();
        });
    }

	#endregion

	#region Button Methods_Special Rewards

	public void OnClick_OpenRewardResultsScreen()
    {
		// Disabled at once so the button cannot be pressed again during the 0.5 s crossfade.
		SpecialRewardNextButton.interactable = false;

        QuestRewardsCanvasGroup.gameObject.SetActive(true);
        QuestRewardsCanvasGroup.alpha = 0;

        SpecialRewardsCanvasGroup.DOFade(0, 0.5f);
        QuestRewardsCanvasGroup.DOFade(1, 0.5f).OnComplete(() =>
        {
            SpecialRewardsCanvasGroup.gameObject.SetActive(false);
            SpecialRewardNextButton.gameObject.SetActive(false);

            // OnLevelUpComplete is the completion callback. It chains the experience bar, then the
            // crate openings, then CharacterUnlocksComplete, which shows the quest reward next
            // button.
            PlayerExperienceBar.AddExperienceToPlayerRankBar(_originalPlayerExperience, _rewardQuestExperience, OnLevelUpComplete);
        });
	}

    #endregion

    #region Button Methods_Quest Rewards

    public void OnLevelUpComplete()
    {
        ListCrateRewards.AnimateOpeningCrates(CharacterUnlocksComplete);
    }

    public void CharacterUnlocksComplete()
    {
        QuestRewardNextButton.gameObject.SetActive(true);
    }

	/// <summary>
	/// Starts the rank-up text at three times its size with zero alpha. It then scales to 1 and
	/// fades in together over 0.2 s.
	/// </summary>
	private void Player_RankUp(GenericMessage message)
    {
        _playerRankWentUp = true;

        RankUpText.gameObject.SetActive(true);
		RankUpText.transform.localScale = new Vector3(3, 3);
		RankUpText.color = new Color(RankUpText.color.r, RankUpText.color.g, RankUpText.color.b, 0);
		var tween = DOTween.Sequence();
		tween.Append(RankUpText.transform.DOScale(new Vector3(1, 1), 0.2f));
		tween.Join(RankUpText.DOFade(1, 0.2f)); 
    }

    #endregion
}
