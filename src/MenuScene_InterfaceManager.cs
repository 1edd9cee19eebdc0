/*
 * Drives the menu scene's interface. Awake registers this object as the static instance, resets
 * and loads the state held in Reg, switches pages on and off so their setup runs, and subscribes
 * to prism and energy messages. Start fills the top bar from the loaded progression and starts a
 * coroutine that recomputes energy every 0.1 seconds. Navigation requests go through Reg's
 * current-page and tweening flags, while the facade methods pass character-list settings on to
 * page components. Energy refills by stepping a saved tick stamp forward in five-minute steps, and
 * the save is written whenever energy rises.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class MenuScene_InterfaceManager : MonoBehaviour
{
    // Static
    private static MenuScene_InterfaceManager _interfaceManager = null;
    public static MenuScene_InterfaceManager Instance { get { return _interfaceManager; } }

    private Camera _uiCamera;

    #region Page Object References

    /// <summary>
    /// These references are assigned in the Unity inspector and are used directly by Awake, Start
    /// and the facade methods.
    /// </summary>
    [Header("Navigation Pages")]
    public Transform Page_Overview_Home;
    public Transform Page_Battle_CampaignList;
    public Transform Panel_Battle_QuestList;
    public Transform Panel_Battle_SelectTeam;
    public Transform Page_Lab_Home;
    public Transform Page_Characters_Home;
    public Transform Page_Characters_CharacterDetail;
    public Transform Page_Lab_EnhanceCharacter;
    public Transform Page_Lab_EvolveCharacter;
    public Transform Page_Lab_SocketCharacter;
    public Transform Page_Lab_SetupTeam;
    public Transform Page_Lab_CharacterUpgradeComparison;
    public Transform Page_Options_Home;

    [Header("Utlility Pages")]
    public CanvasGroup Page_SavingProgress;
    public Panel_ConfirmationWindow Panel_ConfirmationWindow;

    [Header ("Navigation Lists/Items")]
    public Transform Page_Characters_List;

    #endregion Page Object References

    private void Awake()
    {
        // If a second instance wakes, it logs an error and still replaces the first as Instance.
        if (_interfaceManager != null)
        {
            Debug.LogError(name + ": error: already initialized", this);
        }
        _interfaceManager = this;

        // Reset and load run here, before any Start, so the progression that Start and the energy
        // coroutine read is already loaded.
        Reg.Instance.ResetProperties();
        Reg.Instance.Load();

        _uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();

        // The home page is recorded as open before any navigation request, because
        // RequestNavigationPage compares against this page and hides it. Start sets it again
        // before playing its appear transition.
        Reg.Instance.CurrentNavigationPageOpen = Page_Overview_Home;

        Messenger.AddListener<GenericMessage>(Constants.Messages.Player_PrismSpent.ToString(), Player_PrismSpent);
        Messenger.AddListener<GenericMessage>(Constants.Messages.Player_Energy_Refreshed.ToString(), Player_Energy_Refreshed);

        // This runs after Load, so any page Awake that reads Reg sees the loaded data.
        ForceRunAwakeCalls();
    }
    private void Start()
    {
        // Calculate player level and stuff
        int playerLevel = AttributeBodyMath.GetPlayerRankFromExperience(Reg.Instance.PlayerAccountProgression.ExperienceGained);
        TextPlayerRank.text = playerLevel.ToString();

        // update the UI elements
        PlayerCurrencyBits.text = UnityHelper.GetCommaDelimitedNumber(Reg.Instance.PlayerAccountProgression.BitsAttained);
        PlayerCurrencyPrisms.text = UnityHelper.GetCommaDelimitedNumber(Reg.Instance.PlayerAccountProgression.PrismsAttained);
        // The helper returns a percentage, so 75 becomes a fill of 0.75.
        FillImagePlayerXP.fillAmount = AttributeBodyMath.GetPercentageOfPlayerExperienceProgress(Reg.Instance.PlayerAccountProgression.ExperienceGained) / 100f;

        // Energy is brought up to date, and saved if it rose, before its text is written, so the
        // first frame shows the refilled count.
        UpdatePlayerEnergyValue();
        UpdatePlayerEnergyText();

        StartCoroutine(WaitAndTickEnergy());

        Reg.Instance.CurrentNavigationPageOpen = Page_Overview_Home;
        Page_Overview_Home.GetComponent<BaseNavigationPage>().PanelTransition_OnAppear();
    }

    /// <summary>
    /// Turning each page on and then off lets its Awake run once while it stays hidden at start.
    /// </summary>
    private void ForceRunAwakeCalls()
    {
        Page_Battle_CampaignList.gameObject.SetActive(true);
        Panel_Battle_QuestList.gameObject.SetActive(true);
        Panel_Battle_SelectTeam.gameObject.SetActive(true);
        Page_Lab_Home.gameObject.SetActive(true);
        Page_Characters_Home.gameObject.SetActive(true);
        Page_Characters_CharacterDetail.gameObject.SetActive(true);
        Page_Lab_EnhanceCharacter.gameObject.SetActive(true);
        Page_Lab_EvolveCharacter.gameObject.SetActive(true);
        Page_Lab_SetupTeam.gameObject.SetActive(true);
        Page_Lab_CharacterUpgradeComparison.gameObject.SetActive(true);

        Page_Battle_CampaignList.gameObject.SetActive(false);
        Panel_Battle_QuestList.gameObject.SetActive(false);
        Panel_Battle_SelectTeam.gameObject.SetActive(false);
        Page_Lab_Home.gameObject.SetActive(false);
        Page_Characters_Home.gameObject.SetActive(false);
        Page_Characters_CharacterDetail.gameObject.SetActive(false);
        Page_Lab_EnhanceCharacter.gameObject.SetActive(false);
        Page_Lab_EvolveCharacter.gameObject.SetActive(false);
        Page_Lab_SetupTeam.gameObject.SetActive(false);
        Page_Lab_CharacterUpgradeComparison.gameObject.SetActive(false);
    }

    #region Facade Methods
    public void RequestNavigationPage(Transform panelToShow)
    {
        // Requests that arrive while a transition runs are dropped, not queued.
        if (Reg.Instance.NavigationPageIsTweening)
            return; // currently tweening already

        // Instance IDs compare the GameObjects, so asking for the page already open does nothing.
        // Otherwise the open page is told which page to show next and plays its hide transition
        // with that target.
        if (panelToShow.gameObject.GetInstanceID() != Reg.Instance.CurrentNavigationPageOpen.gameObject.GetInstanceID())
        {
            Reg.Instance.NavigationPageIsTweening = true;
            // Hide
            Reg.Instance.CurrentNavigationPageOpen.GetComponent<BaseNavigationPage>().PanelTransition_OnHide(panelToShow);
        }
    }

    public void SetCharacterListConfig(Transform referralPage, int currentActionType)
    {
        // Each facade method looks up the component with GetComponent on every call and passes its
        // arguments through unchanged.
        Page_Characters_Home.GetComponent<Page_Characters_Home>().SetCharacterListConfig(referralPage, currentActionType);
    }
    public void SetCharacterListInstructions(string instructionsText)
    {
        Page_Characters_Home.GetComponent<Page_Characters_Home>().SetCharacterListInstructions(instructionsText);
    }
    public void AddCharacterSaveKeyListFilter(Guid characterIDToFilter)
    {
        Page_Characters_List.GetComponent<List_Characters>().AddCharacterSaveKeyListFilter(characterIDToFilter);
    }
    public void AddCharacterSaveKeyListFilter(List<Guid> characterIDsToFilter)
    {
        Page_Characters_List.GetComponent<List_Characters>().AddCharacterSaveKeyListFilter(characterIDsToFilter);
    }
    public void AddCharacterClassFilter(int characterClass)
    {
        Page_Characters_List.GetComponent<List_Characters>().AddCharacterClassFilter(characterClass);
    }
    public void ClearCharacterFilter()
    {
        Page_Characters_List.GetComponent<List_Characters>().ClearCharacterListFilter();
    }
    #endregion

    #region Top Bar - Player Rank + Currency

    [Header("Top Bar - Player Rank + Currency")]
    public TextMeshProUGUI TextPlayerRank;
    public Image FillImagePlayerXP;
    public TextMeshProUGUI PlayerCurrencyBits;
    public TextMeshProUGUI PlayerCurrencyPrisms;
    public TextMeshProUGUI PlayerCurrentEnergy;
    public TextMeshProUGUI PlayerTimeToNextEnergy;
    #endregion


    #region Modals that require UI Maskings - Not Enough Energy

    public void OnClick_BeginMission()
    {
        // Determine Energy Cost - as the quest list shows it: the first attempt is free
        int energyCost = Reg.Instance.CurrentQuest.EnergyCost;
        // Any progression entry with this quest's key counts as completed, and a replay costs the
        // quest's energy.
        bool questAlreadyCompleted = Reg.Instance.QuestProgression.Any(q => q.QuestSaveKey == Reg.Instance.CurrentQuest.QuestSaveKey);
        // Example: with energy 10 and cost 6, a quest never completed costs 0 and energy stays 10;
        // after a completion the same start leaves 4.
        if (!questAlreadyCompleted) energyCost = 0;

        // Subtract Energy
        Reg.Instance.PlayerAccountProgression.CurrentEnergy -= energyCost;
        // Energy is clamped at zero, so cost 6 with 4 energy leaves 0 rather than -2. The clamped
        // value is saved before the scene switch so the deduction is kept.
        if (Reg.Instance.PlayerAccountProgression.CurrentEnergy < 0) Reg.Instance.PlayerAccountProgression.CurrentEnergy = 0;
        Reg.Instance.Save();

        // Transition to battle scene
        CharacterMenuController.Instance.SwitchToGameScene();
    }

    // Energy refills every 5 minutes
    private IEnumerator WaitAndTickEnergy()
    {
        // The wait is 0.1 seconds. The five-minute refill period is applied in
        // UpdatePlayerEnergyValue, so this only sets how often energy is checked.
        yield return new WaitForSeconds(0.1f);

        // Refresh Player Energy + TimeToNextEnergy
        UpdatePlayerEnergyValue();

        // Each pass starts a new coroutine before this one ends, so polling continues for as long
        // as this component runs coroutines.
        StartCoroutine(WaitAndTickEnergy());
    }

    // Calculates and checks user progress for energy refresh
    private void UpdatePlayerEnergyValue()
    {
        int maxEnergy = AttributeBodyMath.GetMaxPlayerEnergyFromExperience(Reg.Instance.PlayerAccountProgression.ExperienceGained);
        long ticksNow = DateTime.Now.Ticks;
        // A tick is 100 nanoseconds, so 3,000,000,000 ticks is 300 seconds.
        long ticksForEnergy = 3000000000; // 5 minutes
        long ticksLastSinceEnergyUpdate = Reg.Instance.PlayerAccountProgression.TicksLastEnergyUpdate;

        // Figure out how many energy refreshes the user has had
        int energyRefreshes = -1;
        // Starting at -1 makes the count equal to the whole periods elapsed. A stamp 12 minutes
        // old advances to 7 minutes ago, then 2 minutes ago, then 3 minutes ahead, giving 2. A
        // stamp now or in the future gives -1 and no refill. At most 100 passes run, so at most 99
        // refills are counted.
        for (int i = 0; i < 100; i++)
        {
            if (ticksLastSinceEnergyUpdate >= ticksNow) break;
            energyRefreshes++;
            ticksLastSinceEnergyUpdate += ticksForEnergy;
        }

        // Update the save file
        bool needToUpdateUI = false;
        // Each refill adds one energy and moves the saved stamp one period, which keeps the
        // leftover time toward the next refill. Reaching max resets the stamp to now, so the next
        // refill is timed from when energy is spent. Energy already above max changes nothing.
        for (int i = 0; i < energyRefreshes; i++)
        {
            if (Reg.Instance.PlayerAccountProgression.CurrentEnergy < maxEnergy)
            {
                Reg.Instance.PlayerAccountProgression.TicksLastEnergyUpdate += ticksForEnergy;
                Reg.Instance.PlayerAccountProgression.CurrentEnergy++;
                needToUpdateUI = true;
            }
            if (Reg.Instance.PlayerAccountProgression.CurrentEnergy == maxEnergy)
            {
                Reg.Instance.PlayerAccountProgression.TicksLastEnergyUpdate = DateTime.Now.Ticks;
                break;
            }
        }

        // Saving only when energy rose keeps the 0.1-second poll from writing the save on every
        // pass.
        if(needToUpdateUI)
        {
            // Save and update UI
            Reg.Instance.Save();
            UpdatePlayerEnergyText();
        }

        // Update UI for TimeToNextEnergy: the counting loop left the local stamp at the next energy
        long ticksForNextEnergy = ticksLastSinceEnergyUpdate;

        // In the 12-minute example the local stamp sits 3 minutes ahead, giving 3m 0s. At max the
        // countdown shows 0m 0s.
        long ticksForNextEnergyTextValue = ticksForNextEnergy - ticksNow;
        if (Reg.Instance.PlayerAccountProgression.CurrentEnergy == maxEnergy)
            ticksForNextEnergyTextValue = 0;

        TimeSpan timeToNextEnergy = TimeSpan.FromTicks(ticksForNextEnergyTextValue);
        // TotalMinutes is truncated to int, so 90 seconds shows 1m 30s.
        PlayerTimeToNextEnergy.text = string.Format("{0}m {1}s", (int)timeToNextEnergy.TotalMinutes, timeToNextEnergy.Seconds);
    }

    // Show Window Modal
    public void ShowModal_SpendPrism_Energy()
    {
        // The overlay starts as transparent white and fades to half alpha over half a second.
        Modal_NEE_BlackMaskOvrelay.gameObject.SetActive(true);
        Modal_NEE_BlackMaskOvrelay.color = new Color(1f, 1f, 1f, 0f);
        Modal_NEE_BlackMaskOvrelay.DOFade(0.5f, 0.5f);

        Modal_NEE_SpendPrism.gameObject.SetActive(true);
        // From() makes the panel slide in from y 1280 to its current anchored position over half a
        // second.
        Modal_NEE_SpendPrism.DOAnchorPosY(1280f, 0.5f).From();
    }
    [Header("Modal - Spend Prism - Not Enough Energy")]
    public Image Modal_NEE_BlackMaskOvrelay;
    public RectTransform Modal_NEE_SpendPrism;

    // Message Listeners
    private void Player_PrismSpent(GenericMessage message)
    {
        // This uses plain ToString, without the comma formatting that Start applies.
        PlayerCurrencyPrisms.text = Reg.Instance.PlayerAccountProgression.PrismsAttained.ToString();
    }
    private void Player_Energy_Refreshed(GenericMessage message)
    {
        UpdatePlayerEnergyText();
    }
    private void UpdatePlayerEnergyText()
    {
        // Shows current over max, for example 7/20. Max is recomputed from experience on each
        // call.
        PlayerCurrentEnergy.text = string.Format("{0}/{1}", Reg.Instance.PlayerAccountProgression.CurrentEnergy, AttributeBodyMath.GetMaxPlayerEnergyFromExperience(Reg.Instance.PlayerAccountProgression.ExperienceGained));
    }

    #endregion Modals that require UI Maskings - Not Enough Energy

    #region Modals that do not require UI Maskings - Delete Confirmation

    public void SetConfirmationModelVisible(Action callback, string message)
    {
        // The callback and message are set before the window is activated, so the window has them
        // as soon as it appears.
        Panel_ConfirmationWindow.SetConfirmationWindowMessage(callback, message);
        Panel_ConfirmationWindow.gameObject.SetActive(true);
    }

    #endregion Modals that do not require UI Maskings - Delete Confirmation
}
