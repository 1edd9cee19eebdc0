/*
 * Character detail page. SetCharacter fills the stats panel, a three-step evolution strip, the
 * action buttons and colour-based backgrounds for one ModelData_Character, then stores it for
 * GetAssignedCharacter. Material-class characters get every evolution panel hidden and the evolve,
 * socket and enhance buttons disabled. Other characters go through SetEvolutionPanels, which looks
 * up forms by id in the full character list from DatabaseManager. The page slides its top bar and
 * panel in and out without a title fade.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Page_Characters_CharacterDetail : BaseNavigationPage
{	// Generic
	CanvasGroup _canvasGroup;

    // Character
    ModelData_Character _assignedCharacter;
    public Panel_CharacterStats CurrentCharacterStatsPanel;
    public RectTransform EvolutionPanel1;
    public RectTransform EvolutionPanel2;
    public RectTransform EvolutionPanel3;
    public Image EvolutionLevel1;
    public Image EvolutionLevel2;
    public Image EvolutionLevel3;
    public CanvasGroup EvolveButtonCanvasGroup;
    public Button EnhanceButton;
    public Button EvolveButton;
    public Button SocketButton;
    public List_RarityStars ListRarityStars;
    /// <summary>
    /// Both sprite arrays are indexed by CharacterModel.CharacterColour, so each needs an entry for
    /// every colour value in use.
    /// </summary>
    public Sprite[] RarityBackgrounds;
    public Sprite[] StatPanelBackgrounds;

    public Image RarityBackground;
    public Image StatPanelBackground;

    protected override void OnAwake() {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public override void PanelTransition_OnAppear() {
        base.PanelTransition_OnAppear();

        // Transition Animation
        NavigationAnimations.OnAppear_SlideTopBarAndPanelIntoView(TopPanel, ContentPanel, this.transform);
    }

    public override void PanelTransition_OnHide(Transform panelToShow) {
        base.PanelTransition_OnHide(panelToShow);

        // Transition Animation
        NavigationAnimations.OnHide_SlideTopBarAndPanelOutOfView(TopPanel, ContentPanel, panelToShow, new SlideTopBarAndTextFadeAnimationReset {
            CanvasGroup = _canvasGroup,
            OriginGameObject = this.gameObject,
        });
    }

    /// <summary>
    /// In the shown code, the character list calls this before requesting navigation to this page,
    /// so the page is filled before its appear animation.
    /// </summary>
    public void SetCharacter(ModelData_Character assignedCharacter) {
        CurrentCharacterStatsPanel.SetCharacter(assignedCharacter);

        // Fetched once and passed to SetEvolutionPanels, so every evolution lookup searches the
        // same list.
        var allCharacters = DatabaseManager.Instance.GetAllCharacters();

        // The material classes (evolution, experience, socket) have no evolution chain and cannot be enhanced,
        // socketed or evolved.
        if (assignedCharacter.CharacterModel.CharacterClass == Constants.CharacterClasses.EvolutionMaterial || assignedCharacter.CharacterModel.CharacterClass == Constants.CharacterClasses.ExperienceMaterial || assignedCharacter.CharacterModel.CharacterClass == Constants.CharacterClasses.SocketMaterial) {
            // The page is reused for each character, so all three panels are hidden explicitly
            // rather than left in the state the previous character set.
            EvolutionPanel1.gameObject.SetActive(false);
            EvolutionPanel2.gameObject.SetActive(false);
            EvolutionPanel3.gameObject.SetActive(false);
            EvolveButton.interactable = false;
            SocketButton.interactable = false;
            EnhanceButton.interactable = false;
        } else {
            // Socket and enhance are re-enabled, because a previously shown material character may
            // have disabled them; evolve is decided inside SetEvolutionPanels.
            SocketButton.interactable = true;
            EnhanceButton.interactable = true;

            SetEvolutionPanels(assignedCharacter, allCharacters); 
        }

        // CharacterColour picks both backgrounds by position, for example colour 2 uses
        // RarityBackgrounds[2] and StatPanelBackgrounds[2].
        RarityBackground.sprite = RarityBackgrounds[assignedCharacter.CharacterModel.CharacterColour];
        StatPanelBackground.sprite = StatPanelBackgrounds[assignedCharacter.CharacterModel.CharacterColour];

        // Stored last, after the UI is set up; GetAssignedCharacter hands back this same
        // reference.
        _assignedCharacter = assignedCharacter;
    }

    /// <summary>
    /// Starts from all panels visible and evolve enabled, then hides panels and dims the button
    /// where the chain ends. Panel 1 holds the first form, panel 2 the second and panel 3 the
    /// third.
    /// </summary>
    void SetEvolutionPanels(ModelData_Character assignedCharacter, System.Collections.Generic.List<Model_Character> allCharacters) {;
        EvolutionPanel1.gameObject.SetActive(true);
        EvolutionPanel2.gameObject.SetActive(true);
        EvolutionPanel3.gameObject.SetActive(true);

        // If the character can not be evolved, there is no need to show all the evolution chart
        EvolveButtonCanvasGroup.alpha = 1f;
        EvolveButton.interactable = true;

        // Panel 1 defaults to the character's own icon, e.g. SpriteIndex 7 gives
        // "character_icon_7"; the first-evolution branch below replaces it with the previous form.
        SpriteExtension.SetSprite(EvolutionLevel1, "character_icon_" + assignedCharacter.CharacterModel.SpriteIndex);

        // A base form with an empty NextEvolutionForm has no chain: only panel 1 remains, and
        // evolve is dimmed to 0.4 alpha and disabled.
        if (assignedCharacter.CharacterModel.EvolutionLevel == (int)eCharacterEvolutionLevels.Base) {
            if (assignedCharacter.CharacterModel.NextEvolutionForm != Guid.Empty) {
                var evoForm2 = allCharacters.FirstOrDefault(q => q.CharacterID == assignedCharacter.CharacterModel.NextEvolutionForm);
                SpriteExtension.SetSprite(EvolutionLevel2, "character_icon_" + evoForm2.SpriteIndex);

                // A two-step chain hides panel 3 but keeps evolve enabled, since a next form
                // exists.
                if (evoForm2.NextEvolutionForm != Guid.Empty) {
                    var evoForm3 = allCharacters.FirstOrDefault(q => q.CharacterID == evoForm2.NextEvolutionForm);
                    SpriteExtension.SetSprite(EvolutionLevel3, "character_icon_" + evoForm3.SpriteIndex);
                } else {
                    EvolutionPanel3.gameObject.SetActive(false);
                }
            } else { // Final form
                EvolutionPanel2.gameObject.SetActive(false);
                EvolutionPanel3.gameObject.SetActive(false);
                EvolveButtonCanvasGroup.alpha = 0.4f;
                EvolveButton.interactable = false;
            }
        }

        // Checked separately from the base case; a level other than Base or FirstEvolution matches
        // neither check and keeps the panels as set above.
        if (assignedCharacter.CharacterModel.EvolutionLevel == (int)eCharacterEvolutionLevels.FirstEvolution) {
            // The base form comes from PreviousEvolutionForm, and the character itself moves to
            // panel 2.
            var evoForm1 = allCharacters.FirstOrDefault(q => q.CharacterID == assignedCharacter.CharacterModel.PreviousEvolutionForm);
            SpriteExtension.SetSprite(EvolutionLevel1, "character_icon_" + evoForm1.SpriteIndex);
            SpriteExtension.SetSprite(EvolutionLevel2, "character_icon_" + assignedCharacter.CharacterModel.SpriteIndex);

            // With no next form, evolve is dimmed and disabled the same way as for a base form
            // without a chain.
            if (assignedCharacter.CharacterModel.NextEvolutionForm != Guid.Empty) {
                var evoForm3 = allCharacters.FirstOrDefault(q => q.CharacterID == assignedCharacter.CharacterModel.NextEvolutionForm);
                SpriteExtension.SetSprite(EvolutionLevel3, "character_icon_" + evoForm3.SpriteIndex);
            } else { // Final form
                EvolutionPanel3.gameObject.SetActive(false);
                EvolveButtonCanvasGroup.alpha = 0.4f;
                EvolveButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// Returns null until SetCharacter has been called.
    /// </summary>
    public ModelData_Character GetAssignedCharacter() {
        return _assignedCharacter;
    }
}
