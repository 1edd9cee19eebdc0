/*
 * Drives the lab screen that evolves one character into its next form. SetCharacter fills a fixed
 * row of five material slots from the character's recipe and checks owned copies against it. It
 * also shows current and next-form stats and the cost, and enables the start button only when
 * every recipe entry has a copy and the character is at its max level. OnClick_StartEvolution
 * plays the fusion animation while it consumes the materials, replaces the base character in the
 * save and in team slots, and saves. OnClick_GoToUnlockedCharacter then opens the detail page on
 * the new character, using the save key stored by that start click.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public sealed class Page_Lab_EvolveCharacter : BaseNavigationPage
{
    public Panel_CharacterStats CurrentCharacterStatsPanel;
    public Panel_CharacterStats NextCharacterStatsPanel;

    [Header("Prefabs")]
    public Transform MaterialSlotPrefab;

    [Header("One Offs")]
    public Transform MaterialSlotParentFolder;

    public Button Button_StartEvolution;

    public Panel_EnhanceFusionAnimation PanelEnhanceFusionAnimation;
    public CanvasGroup PanelEvolutionResultPanel;
    public TMPro.TextMeshProUGUI FusionCostText;

    public CanvasGroup PanelEvolutionResult;

    CanvasGroup _canvasGroup;
    /// <summary>
    /// One entry per recipe ID, wrapping only the model. SetCharacter rebuilds it and
    /// ClearMaterials empties it; the start click reads it both for the animation sprites and for
    /// which copies to consume.
    /// </summary>
    List<ModelData_Character> _materials = null;
    /// <summary>
    /// The five slot widgets made in OnAwake, reused for every character.
    /// </summary>
    List<ListItem_MaterialSlot> _materialSlots = null;

    /// <summary>
    /// The character chosen for evolution; its save key decides whether SetCharacter resets the
    /// slots, and which save entry and team slots the start click replaces.
    /// </summary>
    private ModelData_Character _baseAssignedCharacter;

    protected override void OnAwake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _materials = new List<ModelData_Character>();
        _materialSlots = new List<ListItem_MaterialSlot>();

        // Exactly five slots are built, so a recipe must have at most five entries for
        // SetCharacter's slot indexing to stay in range.
        for (int i = 0; i < 5; i++)
        {
            Transform listItem = Instantiate(MaterialSlotPrefab, Vector3.zero, Quaternion.identity);
            // Passing false keeps the prefab's local layout values instead of its world position
            // under the new parent.
            listItem.transform.SetParent(MaterialSlotParentFolder, false);
            var materialSlot = listItem.GetComponent<ListItem_MaterialSlot>();
            materialSlot.SetMaterialSlot(i);
            _materialSlots.Add(materialSlot);
        }
    }

    public override void PanelTransition_OnAppear()
    {
        base.PanelTransition_OnAppear();
        MenuScene_InterfaceManager.Instance.ClearCharacterFilter();
        NavigationAnimations.OnAppear_SlideTopBarAndTextFadeIntoView(TopPanel, ContentPanel, transform, PanelTitle);
    }

    public override void PanelTransition_OnHide(Transform panelToShow)
    {
        base.PanelTransition_OnHide(panelToShow);

        // Going to a home page other than the lab home slides the whole panel out; the lab home
        // and any non-home page get the title text fade instead.
        if (panelToShow.GetComponent<BaseNavigationPage>().IsHomePage && panelToShow != MenuScene_InterfaceManager.Instance.Page_Lab_Home)
        {
            NavigationAnimations.OnHide_SlideTopBarAndPanelOutOfView(TopPanel, ContentPanel, panelToShow, new SlideTopBarAndTextFadeAnimationReset { CanvasGroup = _canvasGroup, OriginGameObject = this.gameObject });
        }
        else
        {
            NavigationAnimations.OnHide_SlideTopBarAndTextFade(TopPanel, ContentPanel, panelToShow, PanelTitle, new SlideTopBarAndTextFadeAnimationReset { CanvasGroup = _canvasGroup, OriginGameObject = this.gameObject });
        }
    }

    /// <summary>
    /// Preview of the evolved character: the next form's model plus the base character's socket
    /// state. It stays set after the start click, which uses it for the new save entry and the
    /// animation.
    /// </summary>
    ModelData_Character _nextEvoForm;

    public void SetCharacter(ModelData_Character assignedCharacter)
    {
        // The character filter and slots are reset only when a different character is assigned;
        // re-assigning the same one keeps them.
        if (_baseAssignedCharacter != null && _baseAssignedCharacter.CharacterSaveKey != assignedCharacter.CharacterSaveKey)
        {
            MenuScene_InterfaceManager.Instance.ClearCharacterFilter();
            ClearMaterials();
        }

        _baseAssignedCharacter = assignedCharacter;
        var allCharacters = DatabaseManager.Instance.GetAllCharacters();

        CurrentCharacterStatsPanel.SetCharacter(_baseAssignedCharacter);

        // If no character matches NextEvolutionForm, FirstOrDefault leaves CharacterModel null for
        // the next-stats panel.
        _nextEvoForm = new ModelData_Character();
        _nextEvoForm.CharacterModel = allCharacters.FirstOrDefault(q => q.CharacterID == _baseAssignedCharacter.CharacterModel.NextEvolutionForm);
        _nextEvoForm.NumberOfSocketsUsed = _baseAssignedCharacter.NumberOfSocketsUsed;
        _nextEvoForm.AttackSocketPower = _baseAssignedCharacter.AttackSocketPower;
        _nextEvoForm.DefenceSocketPower = _baseAssignedCharacter.DefenceSocketPower;
        _nextEvoForm.HealthSocketPower = _baseAssignedCharacter.HealthSocketPower;

        NextCharacterStatsPanel.SetCharacter(_nextEvoForm);

        int numberOfCharactersThatMayBeEvolved = 0;

        // This is a working copy of the inventory: counts are taken from it and one matched entry
        // is then removed per slot, so a material listed twice in the recipe needs two copies.
        var unclaimedInventory = new List<Reg.CharacterProgress>(Reg.Instance.CharacterProgression);
        // The recipe is listed afresh on every call, also when the same character is set again.
        _materials.Clear();

        for (int i = 0; i < _baseAssignedCharacter.CharacterModel.EvolutionMaterials.Count; i++)
        {
            var material = allCharacters.FirstOrDefault(q => q.CharacterID == _baseAssignedCharacter.CharacterModel.EvolutionMaterials[i]);
            // If a recipe ID has no matching character, material is null and this line throws.
            var matAmt = Reg.Instance.CharacterProgression.Count(matInInventory => matInInventory.CharacterID == material.CharacterID);
            var availableAmt = unclaimedInventory.Count(matInInventory => matInInventory.CharacterID == material.CharacterID);

            // matAmt counts the full inventory, while availableAmt counts only what is left after
            // earlier slots took their share.
            _materialSlots[i].SetEvolutionMaterial(material, matAmt, availableAmt);

            _materials.Add(new ModelData_Character { CharacterModel = material });

            // When no copy is left, FirstOrDefault yields null and Remove just returns false.
            unclaimedInventory.Remove(unclaimedInventory.FirstOrDefault(q => q.CharacterID == _baseAssignedCharacter.CharacterModel.EvolutionMaterials[i]));

            if (availableAmt > 0)
            {
                numberOfCharactersThatMayBeEvolved++;
            }
        }

        // Slots past the recipe length are blanked, so entries from a longer earlier recipe do not
        // stay visible.
        for (int i = 0; i < _materialSlots.Count; i++)
        {
            if (i >= _baseAssignedCharacter.CharacterModel.EvolutionMaterials.Count)
            {
                _materialSlots[i].SetBlankMaterialSlot();
            }
        }

        FusionCostText.text = "Cost: " + CharacterEvolutionMath.GetCostOfEnhancementFusion(_baseAssignedCharacter.CharacterLevel, _materials.Count);

        // Example: recipe [A, A] with one owned A. The first slot sees 1 available and claims it,
        // the second sees 0, so the count is 1 of 2 and the button stays dimmed.
        if (numberOfCharactersThatMayBeEvolved == _baseAssignedCharacter.CharacterModel.EvolutionMaterials.Count)
        {
            Button_StartEvolution.GetComponent<CanvasGroup>().alpha = 1f;
            Button_StartEvolution.interactable = true;
            PanelEvolutionResult.alpha = 1f;
        }
        else
        {
            Button_StartEvolution.GetComponent<CanvasGroup>().alpha = 0.5f;
            Button_StartEvolution.interactable = false;
            PanelEvolutionResult.alpha = 0.5f;
        }

        // Checked after the material test so it overrides it: at any level other than MaxLevel the
        // button stays disabled even with all materials present.
        if (_baseAssignedCharacter.CharacterLevel != _baseAssignedCharacter.CharacterModel.MaxLevel)
        {
            Button_StartEvolution.GetComponent<CanvasGroup>().alpha = 0.5f;
            Button_StartEvolution.interactable = false;
            PanelEvolutionResult.alpha = 0.5f;
        }
    }

    public void OnClick_StartEvolution()
    {
        // Other interface buttons stay disabled through the animation until
        // OnClick_GoToUnlockedCharacter turns them back on.
        Messenger.Broadcast(Constants.Messages.Interface_Buttons_SetEnabled.ToString(), new GenericMessage { BoolValue = false });
        PanelEnhanceFusionAnimation.gameObject.SetActive(true);
        PanelEnhanceFusionAnimation.GetComponent<CanvasGroup>().alpha = 0f;
        PanelEnhanceFusionAnimation.SetBaseMaterial(_baseAssignedCharacter.CharacterModel.SpriteIndex, _materials.Select(q => q.CharacterModel.SpriteIndex).ToList(), false);

        // The sequence plays over later frames, so the save changes below run first while
        // _materials still holds the recipe; the callback clears it only after the punch and fade,
        // about 0.7 seconds.
        Sequence s = DOTween.Sequence();
        s.Append(Button_StartEvolution.transform.DOPunchScale(new Vector3(0.2f, 0.2f), 0.2f, 1, 1));
        s.Append(PanelEnhanceFusionAnimation.GetComponent<CanvasGroup>().DOFade(1, 0.5f));
        s.AppendCallback(() =>
        {
            ClearMaterials();
            PanelEnhanceFusionAnimation.TriggerEvolveAnimation(_nextEvoForm.CharacterModel);
        });

        //First remove all the materials being consumed
        for (int i = 0; i < _materials.Count; i++)
        {
            // One owned copy is consumed per recipe entry, and that copy leaves the teams.
            var copy = Reg.Instance.CharacterProgression.First(q => q.CharacterID == _materials[i].CharacterModel.CharacterID);
            Reg.Instance.CharacterProgression.Remove(copy);
            Reg.Instance.CharacterTeams.RemoveAll(q => q.CharacterSaveKey == copy.CharacterSaveKey);
        }

        //Finally remove the instance of the base character, and add a new instance with the evolution character in it
        Reg.Instance.CharacterProgression.RemoveAll(q => q.CharacterSaveKey == _baseAssignedCharacter.CharacterSaveKey);
        // The evolved form gets a new save key; only NumberOfSocketsUsed is passed on, not the
        // socket power values copied into the preview.
        var evolvedCharacterSaveKey = Reg.Instance.AddCharacterToProgressSave(_nextEvoForm.CharacterModel.CharacterID, 0, _nextEvoForm.NumberOfSocketsUsed);
        _nextEvoFormSaveKey = evolvedCharacterSaveKey;

        // Team slots that held the base character now point at the new key, so the evolved form
        // takes over the base character's team places.
        foreach (var teamSlot in Reg.Instance.CharacterTeams)
        {
            if (teamSlot.CharacterSaveKey == _baseAssignedCharacter.CharacterSaveKey)
                teamSlot.CharacterSaveKey = _nextEvoFormSaveKey;
        }

        // One save after all removals and the addition.
        Reg.Instance.Save();
    }

    /// <summary>
    /// Written by OnClick_StartEvolution and read by OnClick_GoToUnlockedCharacter, so the latter
    /// has to follow a start click.
    /// </summary>
    System.Guid _nextEvoFormSaveKey;

    public void OnClick_GoToUnlockedCharacter()
    {
        Messenger.Broadcast(Constants.Messages.Interface_Buttons_SetEnabled.ToString(), new GenericMessage { BoolValue = true });
        PanelEnhanceFusionAnimation.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() => PanelEnhanceFusionAnimation.gameObject.SetActive(false));
        PanelEvolutionResultPanel.DOFade(0, 0.2f).OnComplete(() => PanelEvolutionResultPanel.gameObject.SetActive(false));

        // Built to match the new save entry: level 1, no experience, the next form's model and
        // socket count.
        var createdCharacter = new ModelData_Character();
        createdCharacter.CharacterModel = _nextEvoForm.CharacterModel;
        createdCharacter.ExperienceGained = 0;
        createdCharacter.CharacterLevel = 1;
        createdCharacter.NumberOfSocketsUsed = _nextEvoForm.NumberOfSocketsUsed;
        createdCharacter.CharacterSaveKey = _nextEvoFormSaveKey;

        // The detail page gets its character before the navigation request, and the navigation
        // history is emptied afterwards.
        MenuScene_InterfaceManager.Instance.Page_Characters_CharacterDetail.GetComponent<Page_Characters_CharacterDetail>().SetCharacter(createdCharacter);
        MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Characters_CharacterDetail);
        Reg.Instance.NavigationHistory.Clear();
    }

    /// <summary>
    /// Empties the recipe list, shows a zero cost and blanks all five slots; runs when a different
    /// character is assigned and in the start animation's callback.
    /// </summary>
    void ClearMaterials()
    {
        _materials.Clear();
        FusionCostText.text = "Cost: " + 0;
        foreach (var materialSlot in _materialSlots)
        {
            materialSlot.SetBlankMaterialSlot();
        }
    }
}
