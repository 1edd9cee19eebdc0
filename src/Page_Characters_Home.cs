/*
 * Character list page whose behaviour depends on an action mode set through
 * SetCharacterListConfig. In view-details mode a clicked icon opens the detail page, in
 * confirm-switch mode it opens a modal, and in the select modes it passes the character to the
 * enhance, socket or evolve lab page and navigates there. The mode also chooses the appear and
 * hide animations. Every hide resets the mode to view details and clears the character filter, so
 * a caller must configure the list again each time it opens it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public sealed class Page_Characters_Home : BaseNavigationPage
{   // Generic
    CanvasGroup _canvasGroup;

    // Panels
    [Header("Panels")]
    public Transform Modal_ConfirmCharacterSwitch;
    /// <summary>
    /// Shown by SetCharacterListInstructions and hidden again when the page appears in view-details
    /// mode.
    /// </summary>
    public RectTransform InstructionsPanel;

    // Character List
    [Header("Navigation Panel")]
    public RectTransform TopPanelPageTitle;
    public RectTransform TopPanelSortCharacters;
    /// <summary>
    /// The page that configured this list, and the target of Button_BackClicked. It is not cleared
    /// on hide, unlike the mode.
    /// </summary>
    Transform _referralPage;
    /// <summary>
    /// Holds a Constants.CharacterListActionTypes value as int; it resets to CharacterDetail whenever the page
    /// hides.
    /// </summary>
    int _currentActionType = Constants.CharacterListActionTypes.ViewCharacterDetails;

    // Grid Layout
    [Header("Grid Layout")]
    public GridLayoutGroup CharacterGridLayoutGroup;
    /// <summary>
    /// Top padding of the character grid with and without the instructions panel, rounded to whole
    /// pixels when applied, e.g. 225.4 becomes 225.
    /// </summary>
    public float ListPaddingTopWithInstructions = 225;
    public float ListPaddingTopWithoutInstructions = 160;

    // Instructions for character list
    [Header("Instructions Panel")]
    public TMPro.TextMeshProUGUI TextInstructions;

    protected override void OnAwake() {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    #region "Graphical Calls"
    public override void PanelTransition_OnAppear()
    {
        base.PanelTransition_OnAppear();

        // Only view-details mode hides the instructions and restores the padding; other modes keep
        // whatever SetCharacterListInstructions set.
        if (_currentActionType == Constants.CharacterListActionTypes.ViewCharacterDetails) {
            InstructionsPanel.gameObject.SetActive(false);
            CharacterGridLayoutGroup.padding.top = Mathf.RoundToInt(ListPaddingTopWithoutInstructions);
            TopPanelSortCharacters.gameObject.SetActive(true);

            NavigationAnimations.OnAppear_SlideTopBarAndPanelIntoView(TopPanel, ContentPanel, this.transform);
        } else if (_currentActionType == Constants.CharacterListActionTypes.ConfirmCharacterSwitch) {
            // Transition Animation
            NavigationAnimations.OnAppear_SlideTopBarAndTextFadeIntoView(TopPanel, ContentPanel, this.transform, TopPanelPageTitle);
        } else if (_currentActionType == Constants.CharacterListActionTypes.SelectCharacterToEvolve ||
                   _currentActionType == Constants.CharacterListActionTypes.SelectCharacterToEnhance ||
                   _currentActionType == Constants.CharacterListActionTypes.SelectEnhanceMaterials ||
                   _currentActionType == Constants.CharacterListActionTypes.SelectSocketMaterials ||
                   _currentActionType == Constants.CharacterListActionTypes.SelectCharacterToSocket) {
            // Selection modes slide the panel in without fading the page title, unlike
            // confirm-switch.
            NavigationAnimations.OnAppear_SlideTopBarAndPanelIntoView(TopPanel, ContentPanel, this.transform);
        }
    }

    public override void PanelTransition_OnHide(Transform panelToShow)
    {
        // Base may already have recorded this page, and the check below prevents a second
        // consecutive entry.
        base.PanelTransition_OnHide(panelToShow);

        // View-details mode adds the page even when going back or when AddToNavigationHistory is
        // off, as long as it is not already last; the other modes rely on the base rule only.
        if (_currentActionType == Constants.CharacterListActionTypes.ViewCharacterDetails) {
            // Only add the page to the navigation history if it isn't already the last entry
            if (Reg.Instance.NavigationHistory.LastOrDefault() != this) {
                Reg.Instance.NavigationHistory.Add(this);
            }

            TopPanelSortCharacters.gameObject.SetActive(true);

            NavigationAnimations.OnHide_SlideTopBarAndPanelOutOfView(TopPanel, ContentPanel, panelToShow, new SlideTopBarAndTextFadeAnimationReset {
                CanvasGroup = _canvasGroup,
                OriginGameObject = this.gameObject,
            });
        } else if (_currentActionType == Constants.CharacterListActionTypes.ConfirmCharacterSwitch) {
            // Transition Animation
            NavigationAnimations.OnHide_SlideTopBarAndTextFade(TopPanel, ContentPanel, panelToShow, TopPanelPageTitle, new SlideTopBarAndTextFadeAnimationReset {
                CanvasGroup = _canvasGroup,
                OriginGameObject = this.gameObject,
            });
        } else if (_currentActionType == Constants.CharacterListActionTypes.SelectCharacterToEvolve ||
                   _currentActionType == Constants.CharacterListActionTypes.SelectCharacterToEnhance ||
                   _currentActionType == Constants.CharacterListActionTypes.SelectEnhanceMaterials ||
                   _currentActionType == Constants.CharacterListActionTypes.SelectSocketMaterials ||
                   _currentActionType == Constants.CharacterListActionTypes.SelectCharacterToSocket) {
            // Transition Animation
            NavigationAnimations.OnHide_SlideTopBarAndTextFade(TopPanel, ContentPanel, panelToShow, TopPanelPageTitle, new SlideTopBarAndTextFadeAnimationReset {
                CanvasGroup = _canvasGroup,
                OriginGameObject = this.gameObject,
            });
        }

        // Reset comes after the animation for the current mode has been chosen, so the next open
        // defaults to view details unless SetCharacterListConfig is called again.
        _currentActionType = Constants.CharacterListActionTypes.ViewCharacterDetails;
        MenuScene_InterfaceManager.Instance.ClearCharacterFilter();
    }

    /// <summary>
    /// Routes a click by the current mode; a mode value none of the checks recognise leaves the
    /// click with no effect.
    /// </summary>
    public void CharacterIconClicked(ModelData_Character clickedCharacter)
    {
        if (_currentActionType == Constants.CharacterListActionTypes.ViewCharacterDetails) {
            // The detail page is filled before navigation, so it shows the clicked character as it
            // appears.
            MenuScene_InterfaceManager.Instance.Page_Characters_CharacterDetail.GetComponent<Page_Characters_CharacterDetail>().SetCharacter(clickedCharacter);
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Characters_CharacterDetail);
        }

        if (_currentActionType == Constants.CharacterListActionTypes.ConfirmCharacterSwitch) {
            // Confirm-switch stays on this page: the modal receives the character and is then
            // activated, with no navigation.
            Modal_ConfirmCharacterSwitch.gameObject.GetComponent<Modal_ConfirmCharacterSwitch>().AssignNewCharacterToModal(clickedCharacter);
            Modal_ConfirmCharacterSwitch.gameObject.SetActive(true);
        }

        if (_currentActionType == Constants.CharacterListActionTypes.SelectCharacterToEnhance) {
            MenuScene_InterfaceManager.Instance.Page_Lab_EnhanceCharacter.GetComponent<Page_Lab_EnhanceCharacter>().SetCharacter(clickedCharacter);
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Lab_EnhanceCharacter);
        }

        if (_currentActionType == Constants.CharacterListActionTypes.SelectCharacterToSocket) {
            MenuScene_InterfaceManager.Instance.Page_Lab_SocketCharacter.GetComponent<Page_Lab_SocketCharacter>().SetCharacter(clickedCharacter);
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Lab_SocketCharacter);
        }

        if (_currentActionType == Constants.CharacterListActionTypes.SelectCharacterToEvolve) {
            MenuScene_InterfaceManager.Instance.Page_Lab_EvolveCharacter.GetComponent<Page_Lab_EvolveCharacter>().SetCharacter(clickedCharacter);
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Lab_EvolveCharacter);
        }

        if (_currentActionType == Constants.CharacterListActionTypes.SelectSocketMaterials) {
            // Material modes call AddMaterial rather than SetCharacter on the same lab pages, then
            // navigate back to them.
            MenuScene_InterfaceManager.Instance.Page_Lab_SocketCharacter.GetComponent<Page_Lab_SocketCharacter>().AddMaterial(clickedCharacter);
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Lab_SocketCharacter);
        }

        if (_currentActionType == Constants.CharacterListActionTypes.SelectEnhanceMaterials) {
            MenuScene_InterfaceManager.Instance.Page_Lab_EnhanceCharacter.GetComponent<Page_Lab_EnhanceCharacter>().AddMaterial(clickedCharacter);
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Lab_EnhanceCharacter);
        }
    }

    // Configuration function to determine which type of character list to display
    public void SetCharacterListConfig(Transform referralPage, int currentActionType)
    {
        // Must be called before navigating here; both values hold until the next hide resets the
        // mode.
        _referralPage = referralPage;
        _currentActionType = currentActionType;
    }

    public void Button_BackClicked()
    {
        // Goes to the stored referral page rather than to an entry from the navigation history.
        MenuScene_InterfaceManager.Instance.RequestNavigationPage(_referralPage);
    }

    public void SetCharacterListInstructions(string instructionsText)
    {
        // Padding is raised before the panel is activated, so the grid leaves room for the
        // instructions.
        CharacterGridLayoutGroup.padding.top = Mathf.RoundToInt(ListPaddingTopWithInstructions);

        InstructionsPanel.gameObject.SetActive(true);
        TextInstructions.text = instructionsText;
    }
    #endregion
}
