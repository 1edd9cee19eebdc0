/*
 * Drives a lab page where a chosen character is enhanced by fusing up to five other characters
 * into it as materials. SetCharacter loads the base character and shows its current stats. Each
 * AddMaterial call previews the level, stats, skill level, experience and cost that the materials
 * would give. OnClick_FuseMaterials applies the result to the saved registry, saves, and plays a
 * fusion animation. That animation then calls back into OnComplete_EnhanceAnimationPanel, which
 * passes before and after copies of the character to the comparison page. OnClick_ClearMaterials
 * returns the page to its no-material state, and SetCharacter calls it whenever the base character
 * changes.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public sealed class Page_Lab_EnhanceCharacter : BaseNavigationPage
{
    #region Fields
    #region Inspector

    #region Current Stats
    [Header("Current Stats")]
    public Image CurrentCharacterSprite;
    public TextMeshProUGUI TextCurrentCharacterName;
    public TextMeshProUGUI TextCurrentAttackValue;
    public TextMeshProUGUI TextCurrentDefenceValue;
    public TextMeshProUGUI TextCurrentHealthValue;
    public TextMeshProUGUI TextCurrentLevelValue;
    public TextMeshProUGUI TextCurrentSkillLevelValue;
    #endregion

    #region New Level Stats
    [Header("Next Level Stats")]
    public TextMeshProUGUI TextNextAttackValue;
    public TextMeshProUGUI TextNextDefenceValue;
    public TextMeshProUGUI TextNextHealthValue;
    public TextMeshProUGUI TextNextLevelValue;
    public TextMeshProUGUI TextNextSkillLevelValue;
    #endregion

    #region Core
    [Header("Prefabs")]
    public Transform MaterialSlotPrefab;
    #endregion

    #region One Offs
    [Header("One Offs")]
    public Transform MaterialSlotParentFolder;
    public Button ButtonEnhance;
    public Button ButtonAddMany;
    public Panel_EnhanceFusionAnimation PanelEnhanceFusionAnimation;
    public TextMeshProUGUI LevelUpText;
    public ExperienceProgressBar ExperienceProgressBar;
    public TextMeshProUGUI CurrentExperienceText;
    public TextMeshProUGUI FusionCostText;
    #endregion

    #region CanvasGroups
    [Header("Canvas Groups")]
    public CanvasGroup ButtonEnhanceCanvasGroup;
    public CanvasGroup ButtonAddManyCanvasGroup;
    #endregion
    #endregion

    #region Hidden
    private CanvasGroup _canvasGroup;
    /// <summary>
    /// Materials chosen so far, in the order they were added; entry i is shown in
    /// _materialSlots[i].
    /// </summary>
    private List<ModelData_Character> _materials;
    /// <summary>
    /// Fixed pool of five slot views built in OnAwake; slots are blanked and refilled rather than
    /// created or destroyed.
    /// </summary>
    private List<ListItem_MaterialSlot> _materialSlots;
    /// <summary>
    /// Character being enhanced; every preview, filter and fusion step reads from it, so
    /// SetCharacter must run before the other public methods.
    /// </summary>
    private ModelData_Character _baseAssignedCharacter;
    #endregion
    #endregion


    #region Lifecycle
    protected override void OnAwake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _materials = new List<ModelData_Character>();
        _materialSlots = new List<ListItem_MaterialSlot>();


        // Builds exactly five slots, indexed 0 to 4, which caps how many materials the page can
        // display.
        for (var i = 0; i < 5; i++)
        {
            var materialSlot = Instantiate(MaterialSlotPrefab, Vector3.zero, Quaternion.identity);
            // Passing false keeps the prefab's local layout instead of its world position once it
            // is parented under the slot folder.
            materialSlot.transform.SetParent(MaterialSlotParentFolder, false);
            materialSlot.GetComponent<ListItem_MaterialSlot>().SetMaterialSlot(i);

            _materialSlots.Add(materialSlot.GetComponent<ListItem_MaterialSlot>());
        }

        ExperienceProgressBar.SetAnimationTime(0.7f);
    }


    public override void PanelTransition_OnAppear()
    {
        base.PanelTransition_OnAppear();
        MenuScene_InterfaceManager.Instance.ClearCharacterFilter();

        NavigationAnimations.OnAppear_SlideTopBarAndTextFadeIntoView(TopPanel,
                                                                     ContentPanel,
                                                                     transform,
                                                                     PanelTitle);
    }


    /// <summary>
    /// Picks the exit animation from the destination page.
    /// </summary>
    public override void PanelTransition_OnHide(Transform panelToShow)
    {
        base.PanelTransition_OnHide(panelToShow);

        // A home page other than the lab home slides the whole panel out; any other destination
        // only slides the top bar and fades the text, as on appear.
        if (panelToShow.GetComponent<BaseNavigationPage>().IsHomePage && panelToShow != MenuScene_InterfaceManager.Instance.Page_Lab_Home)
        {
            NavigationAnimations.OnHide_SlideTopBarAndPanelOutOfView(TopPanel,
                                                                     ContentPanel,
                                                                     panelToShow,
                                                                     new SlideTopBarAndTextFadeAnimationReset
                                                                     {
                                                                         CanvasGroup = _canvasGroup,
                                                                         OriginGameObject = gameObject
                                                                     });
        }
        else
        {
            NavigationAnimations.OnHide_SlideTopBarAndTextFade(TopPanel,
                                                               ContentPanel,
                                                               panelToShow,
                                                               PanelTitle,
                                                               new SlideTopBarAndTextFadeAnimationReset
                                                               {
                                                                   CanvasGroup = _canvasGroup,
                                                                   OriginGameObject = gameObject
                                                               });
        }
    }
    #endregion


    /// <summary>
    /// Shows a character's current stats and resets the next-level column and the buttons to the
    /// no-material state.
    /// </summary>
    public void SetCharacter(ModelData_Character assignedCharacter)
    {
        // Materials are cleared only when switching to a different character, matched by save key.
        // Re-selecting the same character keeps its materials. The clear uses the previous
        // character for the bar, which is refilled below anyway.
        if (_baseAssignedCharacter != null && _baseAssignedCharacter.CharacterSaveKey != assignedCharacter.CharacterSaveKey)
        {
            MenuScene_InterfaceManager.Instance.ClearCharacterFilter();
            OnClick_ClearMaterials();
        }

        _baseAssignedCharacter = assignedCharacter;
        var attributes = AttributeBodyMath.TryGetAttributes(assignedCharacter);

        CurrentCharacterSprite.SetSprite($"character_sprite_{_baseAssignedCharacter.CharacterModel.SpriteIndex}");
        TextCurrentCharacterName.text = assignedCharacter.CharacterModel.Name;
        TextCurrentLevelValue.text = $"Lv. {assignedCharacter.CharacterLevel}";

        // Each stat is shown as base plus bonus, e.g. Attack 120 and BonusAttack 15 give "120+15".
        // A missing key yields the pair type's default value.
        TextCurrentAttackValue.text = $"{attributes.FirstOrDefault(q => q.Key == Constants.Attributes.Attack).Value}+{attributes.FirstOrDefault(q => q.Key == Constants.Attributes.BonusAttack).Value}";
        TextCurrentDefenceValue.text = $"{attributes.FirstOrDefault(q => q.Key == Constants.Attributes.Defence).Value}+{attributes.FirstOrDefault(q => q.Key == Constants.Attributes.BonusDefence).Value}";
        TextCurrentHealthValue.text = $"{attributes.FirstOrDefault(q => q.Key == Constants.Attributes.Health).Value}+{attributes.FirstOrDefault(q => q.Key == Constants.Attributes.BonusHealth).Value}";
        TextCurrentSkillLevelValue.text = $"{attributes.FirstOrDefault(q => q.Key == Constants.Attributes.SkillLevel).Value}";

        SetNextStatsDefaultValues();
        ExperienceProgressBar.SetBarFillFromExperience(_baseAssignedCharacter.CharacterLevel, _baseAssignedCharacter.ExperienceGained, _baseAssignedCharacter.CharacterModel.EvolutionLevel);

        // With no materials, Enhance is dimmed and disabled while Add Many stays fully visible.
        ButtonEnhanceCanvasGroup.alpha = 0.5f;
        ButtonAddManyCanvasGroup.alpha = 1;
        ButtonEnhance.interactable = false;
    }


    /// <summary>
    /// Copies the current values into the next-level column and resets its text to the default
    /// colour. This is the preview with no gain.
    /// </summary>
    private void SetNextStatsDefaultValues()
    {
        TextNextLevelValue.text = TextCurrentLevelValue.text;
        TextNextHealthValue.text = TextCurrentHealthValue.text;
        TextNextAttackValue.text = TextCurrentAttackValue.text;
        TextNextDefenceValue.text = TextCurrentDefenceValue.text;
        TextNextSkillLevelValue.text = TextCurrentSkillLevelValue.text;

        TextNextHealthValue.color = UnityHelper.ConvertHexToColor("4A4A4AFF");
        TextNextAttackValue.color = UnityHelper.ConvertHexToColor("4A4A4AFF");
        TextNextDefenceValue.color = UnityHelper.ConvertHexToColor("4A4A4AFF");
        TextNextLevelValue.color = UnityHelper.ConvertHexToColor("4A4A4AFF");
        TextNextSkillLevelValue.color = UnityHelper.ConvertHexToColor("4A4A4AFF");
    }


    /// <summary>
    /// Appends one material, then recomputes the whole preview from the full material list rather
    /// than adding to the previous preview.
    /// </summary>
    public void AddMaterial(ModelData_Character clickedMaterial)
    {
        _materials.Add(clickedMaterial); //Add material selected to list
        // Every slot is redrawn from index 0. The list is expected to stay within the five slots,
        // since slot i shows material i.
        for (var i = 0; i < _materials.Count; i++) //Display all the materials added in list
        {
            _materialSlots[i].SetEnhancementMaterial(_materials[i]);
        }

        // Once any material is present, the roles swap: Enhance is enabled and Add Many is dimmed
        // and disabled.
        if (_materials.Count > 0)
        {
            ButtonEnhanceCanvasGroup.alpha = 1;
            ButtonAddManyCanvasGroup.alpha = 0.5f;
            ButtonAddMany.interactable = false;
            ButtonEnhance.interactable = true;
        }

        MenuScene_InterfaceManager.Instance.AddCharacterSaveKeyListFilter(_baseAssignedCharacter.CharacterSaveKey); //Need to run this again for the single add instance
        // Preview experience comes from the materials alone. The fusion-type boost applied in
        // OnClick_FuseMaterials is not included, so the shown gain can differ from the final one.
        var experienceAdded = CharacterEvolutionMath.GetNextEnhancedFormFromMaterials(_baseAssignedCharacter, _materials);
        var nextSkillLevel = CharacterEvolutionMath.GetSkillLevelFromMaterials(_baseAssignedCharacter, _materials);
        var cost = CharacterEvolutionMath.GetCostOfEnhancementFusion(_baseAssignedCharacter.CharacterLevel, _materials.Count);
        // The level is derived from total experience, current plus added, and bounded by the
        // model's evolution and max level inputs.
        var nextLevel = AttributeBodyMath.GetLevelFromExperience(_baseAssignedCharacter.ExperienceGained + experienceAdded,
                                                                 _baseAssignedCharacter.CharacterModel.EvolutionLevel,
                                                                 _baseAssignedCharacter.CharacterModel.MaxLevel);
        var nextAttributes = AttributeBodyMath.GetAttributes(nextLevel,
                                                             _baseAssignedCharacter.CharacterModel.MaxLevel,
                                                             _baseAssignedCharacter.CharacterModel.EvolutionLevel,
                                                             _baseAssignedCharacter.CharacterModel.CharacterClass,
                                                             _baseAssignedCharacter.CharacterModel.CharacterColour,
                                                             _baseAssignedCharacter.CharacterModel.HiddenTier);

        var currentAttributes = AttributeBodyMath.TryGetAttributes(_baseAssignedCharacter);

        // Next values combine the new level's base stat with the current bonus, so only the base
        // part of "base+bonus" changes.
        TextNextAttackValue.text = $"{nextAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.Attack).Value}+{currentAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.BonusAttack).Value}";
        TextNextDefenceValue.text = $"{nextAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.Defence).Value}+{currentAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.BonusDefence).Value}";
        TextNextHealthValue.text = $"{nextAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.Health).Value}+{currentAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.BonusHealth).Value}";
        // nextSkillLevel is an increment, e.g. current skill 2 plus 1 from materials shows "3".
        TextNextSkillLevelValue.text = $"{(currentAttributes.FirstOrDefault(q => q.Key == Constants.Attributes.SkillLevel).Value + nextSkillLevel)}";
        TextNextLevelValue.text = $"Lv. {nextLevel}";

        // Stat and level texts are highlighted only when experience is gained, and skill level
        // only when it rises. Otherwise they keep the default colour set by
        // SetNextStatsDefaultValues.
        if (experienceAdded > 0)
        {
            TextNextHealthValue.color = UnityHelper.ConvertHexToColor("00D90AFF");
            TextNextAttackValue.color = UnityHelper.ConvertHexToColor("00D90AFF");
            TextNextDefenceValue.color = UnityHelper.ConvertHexToColor("00D90AFF");
            TextNextLevelValue.color = UnityHelper.ConvertHexToColor("00D90AFF");
        }

        if (nextSkillLevel > 0)
            TextNextSkillLevelValue.color = UnityHelper.ConvertHexToColor("00D90AFF");

        CurrentExperienceText.gameObject.SetActive(true);
        ExperienceProgressBar.SetBarFillFromExperience(nextLevel, _baseAssignedCharacter.ExperienceGained + experienceAdded, _baseAssignedCharacter.CharacterModel.EvolutionLevel);
        CurrentExperienceText.text = $"+{experienceAdded}";
        FusionCostText.text = $"Cost: {cost}";
    }


    /// <summary>
    /// Invoked by the fusion animation panel when it finishes, with the boosted experience and
    /// skill gain used in the fusion.
    /// </summary>
    public void OnComplete_EnhanceAnimationPanel(int experienceAdded, int nextSkillLevel)
    {
        //To reduce major code rewriting for the comparison page, just make 2 models and pass them to the comparison page so it works on that merging stuff
        var characterCurrent = new ModelData_Character(_baseAssignedCharacter);
        // Both copies start from the base character. Only the second receives the gains, and
        // UpdateShortcutProperties is called on it before it goes to the comparison page.
        var characterNext = new ModelData_Character(_baseAssignedCharacter);
        characterNext.ExperienceGained += experienceAdded;
        characterNext.SkillLevel += nextSkillLevel;
        characterNext.UpdateShortcutProperties();

        MenuScene_InterfaceManager.Instance.Page_Lab_CharacterUpgradeComparison
                                   .GetComponent<Page_Lab_CharacterUpgradeComparison>()
                                   .SetCharacterEnhancement(characterCurrent, characterNext, experienceAdded, nextSkillLevel);
    }


    /// <summary>
    /// Registers the base character and every chosen material with the character list filter by
    /// save key.
    /// </summary>
    private void AddCharacterListFilter()
    {
        MenuScene_InterfaceManager.Instance.AddCharacterSaveKeyListFilter(_baseAssignedCharacter.CharacterSaveKey);
        for (var i = 0; i < _materials.Count; i++)
        {
            MenuScene_InterfaceManager.Instance.AddCharacterSaveKeyListFilter(_materials[i].CharacterSaveKey);
        }
    }


    /// <summary>
    /// Opens the character list in material-selection mode for this page. The filter is applied
    /// before navigation, so the list opens with it already in place.
    /// </summary>
    public void OnClick_PickMaterial()
    {
        MenuScene_InterfaceManager.Instance.SetCharacterListConfig(MenuScene_InterfaceManager.Instance.Page_Lab_EnhanceCharacter, Constants.CharacterListActionTypes.SelectEnhanceMaterials);
        AddCharacterListFilter();
        MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Characters_Home);
    }


    /// <summary>
    /// Commits the fusion. The registry changes at the end of this method run at once on click. The
    /// tween sequence runs afterwards, so its Save callback writes data that already has those
    /// changes.
    /// </summary>
    public void OnClick_FuseMaterials()
    {
        // Interface buttons are disabled for the length of the fusion.
        Messenger.Broadcast(Constants.Messages.Interface_Buttons_SetEnabled.ToString(), new GenericMessage { BoolValue = false });

        //First add the animation to the screen
        PanelEnhanceFusionAnimation.gameObject.SetActive(true);
        // The animation panel is activated but invisible here, and becomes visible only after the
        // save step below.
        PanelEnhanceFusionAnimation.GetComponent<CanvasGroup>().alpha = 0;

        //Calculate all the experience stuff now, so we can send it in while we save the game
        var nextExperience = CharacterEvolutionMath.GetNextEnhancedFormFromMaterials(_baseAssignedCharacter, _materials);
        var fusionType = CharacterEvolutionMath.GetFusionResultType(_materials, _baseAssignedCharacter.CharacterModel.CharacterColour);

        // When every material is a skill-up material, the result is forced to Good whatever
        // GetFusionResultType returned. An empty list also passes All, though Enhance can only be
        // clicked once a material exists.
        if (_materials.All(q => CharacterEvolutionMath.IsSkillUpMaterial(q.CharacterModel.CharacterID)))
            fusionType = Constants.FusionResultTypes.Good;

        // This boosted value, not the preview value from AddMaterial, is what gets stored and
        // animated.
        nextExperience = CharacterEvolutionMath.GetExperienceBoostFromFusionType(nextExperience, fusionType);
        //Calculate skill levels
        var nextSkillLevel = CharacterEvolutionMath.GetSkillLevelFromMaterials(_baseAssignedCharacter, _materials);



        // Sequence order: show and fade in the saving indicator, save, wait, set up the animation
        // panel, fade the indicator out, then clear and start the animation.
        var anim = DOTween.Sequence();
        anim.AppendCallback(() =>
        {
            MenuScene_InterfaceManager.Instance.Page_SavingProgress.gameObject.SetActive(true);  //Show the saving indicator
        });
        anim.Append(MenuScene_InterfaceManager.Instance.Page_SavingProgress.DOFade(1, 0.5f)); //Fade in
        anim.AppendCallback(() => { Reg.Instance.Save(); });
        anim.AppendInterval(1f);

        anim.AppendCallback(() =>
        {
            // This reads _materials before the final callback clears it; moving the clear earlier
            // would leave the panel with no material sprites.
            PanelEnhanceFusionAnimation.SetBaseMaterial(_baseAssignedCharacter.CharacterModel.SpriteIndex,
                                                     _materials.Select(q => q.CharacterModel.SpriteIndex).ToList(), true);
            PanelEnhanceFusionAnimation.gameObject.SetActive(true);
            PanelEnhanceFusionAnimation.GetComponent<CanvasGroup>().alpha = 1;
        }); //Set up and show the enhancement animation panel

        // The indicator is deactivated only after its fade-out completes, so it stays visible
        // while fading.
        anim.Append(MenuScene_InterfaceManager.Instance.Page_SavingProgress.DOFade(0, 0.5f)
                                            .OnComplete(() =>
                                             {
                                                 MenuScene_InterfaceManager.Instance.Page_SavingProgress.gameObject.SetActive(false); //hide when fade done
                                             })); //Fade out
        anim.AppendCallback(() =>
        {
            // Clearing here resets the slots, buttons and preview only after the save and panel
            // setup have used the material list.
            OnClick_ClearMaterials();
            ButtonEnhanceCanvasGroup.alpha = 0.5f;

            // The panel receives this page's completion handler together with the boosted
            // experience, skill gain and fusion type, and reports them back through it.
            PanelEnhanceFusionAnimation.TriggerEnhancementAnimation(MenuScene_InterfaceManager.Instance.Page_Lab_EnhanceCharacter
                                                                                               .GetComponent<Page_Lab_EnhanceCharacter>()
                                                                                               .OnComplete_EnhanceAnimationPanel,
                                                                 nextExperience,
                                                                 nextSkillLevel,
                                                                 fusionType);

        });

        // Each consumed material is removed from both progression and teams by save key. This runs
        // before the last callback clears _materials, so the list is still full here.
        for (var i = 0; i < _materials.Count; i++)
        {
            Reg.Instance.CharacterProgression.RemoveAll(q => q.CharacterSaveKey == _materials[i].CharacterSaveKey);
            Reg.Instance.CharacterTeams.RemoveAll(q => q.CharacterSaveKey == _materials[i].CharacterSaveKey);
        }
        // The base character's progression entry, found by save key, receives the boosted
        // experience and skill gain that the save and animation also use.
        Reg.Instance.CharacterProgression.FirstOrDefault(q => q.CharacterSaveKey == _baseAssignedCharacter.CharacterSaveKey).ExperienceGained += nextExperience;
        Reg.Instance.CharacterProgression.FirstOrDefault(q => q.CharacterSaveKey == _baseAssignedCharacter.CharacterSaveKey).SkillLevel += nextSkillLevel;
    }


    /// <summary>
    /// Resets the material selection: empties the list, restores the button states and cost, hides
    /// the gain text, refills the bar from the base character's stored experience, blanks all five
    /// slots and resets the preview.
    /// </summary>
    public void OnClick_ClearMaterials()
    {
        _materials.Clear();
        ButtonEnhanceCanvasGroup.alpha = 0.5f;
        ButtonAddManyCanvasGroup.alpha = 1;
        ButtonEnhance.interactable = false;
        ButtonAddMany.interactable = true;
        FusionCostText.text = "Cost: 0";

        CurrentExperienceText.gameObject.SetActive(false);
        ExperienceProgressBar.SetBarFillFromExperience(_baseAssignedCharacter.CharacterLevel, _baseAssignedCharacter.ExperienceGained, _baseAssignedCharacter.CharacterModel.EvolutionLevel);

        foreach (var materialSlot in _materialSlots)
            materialSlot.SetBlankMaterialSlot();

        SetNextStatsDefaultValues();
    }
}
