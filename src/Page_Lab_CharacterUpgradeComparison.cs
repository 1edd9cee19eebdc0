/*
 * Shows a before-and-after comparison of a character after a lab upgrade, and animates experience,
 * skill-level or socket gains one step at a time. A caller picks one of the two Set methods. Each
 * stores the old and new characters and a copy of the old one as a baseline, then starts the
 * experience bar or a DOTween sequence. As the steps play, the working character is changed in
 * place and the new-stats panel is redrawn against the baseline. At the end, or on skip, Proceed
 * replaces Skip and the interface buttons are re-enabled by broadcast.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Page_Lab_CharacterUpgradeComparison : BaseNavigationPage
{
	public TextMeshProUGUI LevelUpText;
	public TextMeshProUGUI SkillUpText;
	public TextMeshProUGUI SocketUpText;
	public Panel_CharacterStats OldCharacterStatsPanel;
	public Panel_CharacterStats NewCharacterStatsPanel;
	public UnityEngine.UI.Button Button_Proceed;
	public UnityEngine.UI.Button Button_Skip;
	/// <summary>
	/// Baseline copied at setup. Every difference redraw compares against it, because
	/// _currentCharacter is the caller's object and is changed as the animations run.
	/// </summary>
	private ModelData_Character _unmodifiedOriginalCharacter;
	/// <summary>
	/// The same instance passed in as oldCharacter. The animations step it toward _newCharacter.
	/// </summary>
	private ModelData_Character _currentCharacter;
	private ModelData_Character _newCharacter;
	private CanvasGroup _canvasGroup;
	/// <summary>
	/// Read by LevelUpAnimationsComplete to decide whether a skill animation follows the experience
	/// bar.
	/// </summary>
	private int _skillLevelsAdded;
	public ExperienceProgressBar OldCharacterExperienceProgressBar;

	protected override void OnAwake()
	{
		// Level-ups arrive by message while the experience bar fills, and are applied in
		// Player_LeveledUp.
		Messenger.AddListener<GenericMessage>(Constants.Messages.Character_LeveledUp.ToString(), Player_LeveledUp);
		_canvasGroup = GetComponent<CanvasGroup>();
	}

	public override void PanelTransition_OnAppear()
	{
		base.PanelTransition_OnAppear();
		NavigationAnimations.OnAppear_SlideTopBarAndTextFadeIntoView(TopPanel, ContentPanel, transform, PanelTitle);

		// Proceed stays hidden until the animation finishes; Skip is available meanwhile.
		Button_Proceed.gameObject.SetActive(false);
		Button_Skip.gameObject.SetActive(true);
	}

	public override void PanelTransition_OnHide(Transform panelToShow)
	{
		base.PanelTransition_OnHide(panelToShow);
		NavigationAnimations.OnHide_SlideTopBarAndPanelOutOfView(TopPanel, ContentPanel, panelToShow, new SlideTopBarAndTextFadeAnimationReset {CanvasGroup = _canvasGroup, OriginGameObject = gameObject});
	}

	public void SetCharacterSocketed(ModelData_Character oldCharacter, ModelData_Character newCharacter, int numberOfAttackSockets, int numberOfDefenceSockets, int numberOfHealthSockets)
	{
		_currentCharacter = oldCharacter;
		_newCharacter = newCharacter;
		// Copied before any step changes oldCharacter, so the baseline keeps the starting values.
		_unmodifiedOriginalCharacter = new ModelData_Character(oldCharacter);
		OldCharacterStatsPanel.SetCharacter(oldCharacter);
		NewCharacterStatsPanel.SetCharacter((newCharacter));
		// The old character is passed as both arguments, so the comparison starts with no gain
		// applied.
		NewCharacterStatsPanel.SetCharacterDifferenceStats(oldCharacter, oldCharacter);

		AnimateSocketsIncreased(numberOfAttackSockets, numberOfDefenceSockets, numberOfHealthSockets);
	}

	public void SetCharacterEnhancement(ModelData_Character oldCharacter, ModelData_Character newCharacter, int experienceAdded, int skillLevelsAdded)
	{
		_currentCharacter = oldCharacter;
		_newCharacter = newCharacter;
		_unmodifiedOriginalCharacter = new ModelData_Character(oldCharacter);
		_skillLevelsAdded = skillLevelsAdded;
		OldCharacterStatsPanel.SetCharacter(oldCharacter);
		NewCharacterStatsPanel.SetCharacter((newCharacter));
		NewCharacterStatsPanel.SetCharacterDifferenceStats(oldCharacter, oldCharacter);

		// When there is experience, the bar runs first and its completion callback chains into the
		// skill animation if _skillLevelsAdded is above zero. With only skill levels, that
		// animation starts at once. With neither, the page finishes immediately.
		if (experienceAdded > 0)
		{
			OldCharacterExperienceProgressBar.AddExperienceToBar(oldCharacter, experienceAdded, LevelUpAnimationsComplete);
		}
		else if (skillLevelsAdded > 0)
		{
			AnimateSkillIncreased();
		}
		else
		{
			LevelUpAnimationsComplete();
		}
	}

	private void Player_LeveledUp(GenericMessage message)
	{
		var newLevel = message.IntValue;
		// For example, a message carrying level 5 stores the value AttributeBodyMath returns for
		// level 4 at the character's evolution level, and then sets the level to 5.
		var experience = AttributeBodyMath.GetExperiencePointsFromLevel(newLevel - 1, _currentCharacter.CharacterModel.EvolutionLevel);
		_currentCharacter.ExperienceGained = experience;
		_currentCharacter.CharacterLevel = newLevel;
		NewCharacterStatsPanel.SetCharacterDifferenceStats(_unmodifiedOriginalCharacter, _currentCharacter);
	}

	public void LevelUpAnimationsComplete()
	{
		// Runs as the experience bar's completion callback, or directly when nothing was added.
		if (_skillLevelsAdded == 0)
		{
			Button_Proceed.gameObject.SetActive(true);
			Button_Skip.gameObject.SetActive(false);
			Messenger.Broadcast(Constants.Messages.Interface_Buttons_SetEnabled.ToString(), new GenericMessage {BoolValue = true});
		}
		else
		{
			AnimateSkillIncreased();
		}
	}

	private void AnimateSkillIncreased()
	{
		// With 2 skill levels the timeline is a 1s wait, then the text appears, then each level
		// takes a 0.5s punch, an increment and a 0.8s wait. That is 1 + 2 × 1.3 = 3.6s before the
		// final callback.
		var sequence = DOTween.Sequence();
		sequence.AppendInterval(1f);
		sequence.AppendCallback(() => SkillUpText.gameObject.SetActive(true));
		for (var i = 0; i < _skillLevelsAdded; i++)
		{
			sequence.Append(SkillUpText.transform.DOPunchScale(new Vector3(.2f, .2f), .5f, 1));
			sequence.AppendCallback(() =>
			{
				// Runs when the sequence reaches this callback, so each pass adds exactly one
				// level to the working copy.
				_currentCharacter.SkillLevel++;
				NewCharacterStatsPanel.SetCharacterDifferenceStats(_unmodifiedOriginalCharacter, _currentCharacter);
			});
			sequence.AppendInterval(.8f);
		}
		sequence.AppendCallback(() =>
		{
			SkillUpText.gameObject.SetActive(false);
			Button_Proceed.gameObject.SetActive(true);
			Button_Skip.gameObject.SetActive(false);
			Messenger.Broadcast(Constants.Messages.Interface_Buttons_SetEnabled.ToString(), new GenericMessage { BoolValue = true });
		});
	}

	private void AnimateSocketsIncreased(int numberOfAttackSockets, int numberOfDefenceSockets, int numberOfHealthSockets)
	{
		var sequence = DOTween.Sequence();
		sequence.AppendInterval(1f);
		sequence.AppendCallback(() => SocketUpText.gameObject.SetActive(true));
		// Set right away rather than inside a callback, so the socket count is already updated
		// before the first step shows.
		_currentCharacter.NumberOfSocketsUsed = _newCharacter.NumberOfSocketsUsed;

		// For each socket type with a nonzero count, a callback sets the label and copies that
		// power from the new character, then the punch and a pause play. Types with zero sockets
		// add no time. For example, attack plus health takes 1 + 2 × 1.3 = 3.6s.
		if (numberOfAttackSockets > 0)
		{
			sequence.AppendCallback(() =>
			{
				SocketUpText.text = "ATTACK UP";
				_currentCharacter.AttackSocketPower = _newCharacter.AttackSocketPower;
				NewCharacterStatsPanel.SetCharacterDifferenceStats(_unmodifiedOriginalCharacter, _currentCharacter);
			});
			sequence.Append(SocketUpText.transform.DOPunchScale(new Vector3(.2f, .2f), .5f, 1));
			sequence.AppendInterval(.8f);
		}
		if (numberOfDefenceSockets > 0)
		{
			sequence.AppendCallback(() =>
			{
				SocketUpText.text = "DEFENCE UP";
				_currentCharacter.DefenceSocketPower = _newCharacter.DefenceSocketPower;
				NewCharacterStatsPanel.SetCharacterDifferenceStats(_unmodifiedOriginalCharacter, _currentCharacter);
			});
			sequence.Append(SocketUpText.transform.DOPunchScale(new Vector3(.2f, .2f), .5f, 1));
			sequence.AppendInterval(.8f);
		}
		if (numberOfHealthSockets > 0)
		{
			sequence.AppendCallback(() =>
			{
				SocketUpText.text = "HEALTH UP";
				_currentCharacter.HealthSocketPower = _newCharacter.HealthSocketPower;
				NewCharacterStatsPanel.SetCharacterDifferenceStats(_unmodifiedOriginalCharacter, _currentCharacter);
			});
			sequence.Append(SocketUpText.transform.DOPunchScale(new Vector3(.2f, .2f), .5f, 1));
			sequence.AppendInterval(.8f);
		}

		sequence.AppendCallback(() =>
		{
			SocketUpText.gameObject.SetActive(false);
			SkillUpText.gameObject.SetActive(false);
			Button_Proceed.gameObject.SetActive(true);
			Button_Skip.gameObject.SetActive(false);
			Messenger.Broadcast(Constants.Messages.Interface_Buttons_SetEnabled.ToString(), new GenericMessage { BoolValue = true });
			});
	}

	public void OnClick_ButtonProceed()
	{
		// The detail page receives the new character before navigation, so it opens showing the
		// upgraded stats.
		MenuScene_InterfaceManager.Instance.Page_Characters_CharacterDetail.GetComponent<Page_Characters_CharacterDetail>().SetCharacter(_newCharacter);
		MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Characters_CharacterDetail);
		// Cleared after navigating, so going back does not return to this comparison.
		Reg.Instance.NavigationHistory.Clear();
	}

	public void OnClick_SkipAnimation()
	{
		// KillAll stops every running DOTween tween, not only this page's, so the pending
		// callbacks never run. The panel then jumps straight to comparing the baseline with
		// _newCharacter.
		DOTween.KillAll();
		Messenger.Broadcast(Constants.Messages.Interface_Buttons_SetEnabled.ToString(), new GenericMessage { BoolValue = true });
		NewCharacterStatsPanel.SetCharacterDifferenceStats(_unmodifiedOriginalCharacter, _newCharacter);
		// The bar is filled directly from the new character's level, experience and evolution
		// level, without animating.
		OldCharacterExperienceProgressBar.SetBarFillFromExperience(_newCharacter.CharacterLevel, _newCharacter.ExperienceGained, _newCharacter.CharacterModel.EvolutionLevel);
		SkillUpText.gameObject.SetActive(false);
		SocketUpText.gameObject.SetActive(false);
		LevelUpText.gameObject.SetActive(false);
		Button_Proceed.gameObject.SetActive(true);
		Button_Skip.gameObject.SetActive(false);
	}
}
