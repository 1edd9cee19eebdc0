/*
 * Gives lab tests a built character menu to drive. Open registers a sprite container with an icon
 * and a sprite per character model, saves the starter profile after the caller's edits, builds the
 * scene with Build and opens the lab home. Build creates each GameObject and component in code and
 * assigns every page's references: labels, buttons with canvas groups, slot folders, a shared
 * material-slot prefab and the two fusion panels. It then records each page's transform on the
 * interface manager. Tests act and read through Tap, Press, Offered, Data and Text, which find
 * list items by icon sprite name and read text fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The part of the CharacterMenuScene that the lab reaches, built as the scene holds it:
/// MenuScene_InterfaceManager with the lab home (its three list buttons), the character list, the
/// enhance, evolve and socket pages, the comparison and detail pages, the saving overlay and the two
/// fusion panels. Pages the lab doesn't reach are plain pages.
/// </summary>
public class LabScene
{
    /// <summary>
    /// Build keeps these references so tests can call page handlers and read their labels directly.
    /// </summary>
    public MenuScene_InterfaceManager Menu;
    public Page_Lab_Home LabHome;
    public Button_CharacterListEnhance EnhanceButton;
    public Button_CharacterListEvolve EvolveButton;
    public Button_CharacterListSocket SocketButton;
    public Page_Characters_Home CharacterList;
    public Page_Lab_EnhanceCharacter Enhance;
    public Page_Lab_EvolveCharacter Evolve;
    public Page_Lab_SocketCharacter Socket;
    public Page_Lab_CharacterUpgradeComparison Comparison;
    public Page_Characters_CharacterDetail Detail;
    public Panel_EnhanceFusionAnimation FusionPanel;
    public Panel_SocketFusionAnimation SocketPanel;
    /// <summary>
    /// These read the slot folder's children on every access, so the arrays include slots a page
    /// has created since the last read.
    /// </summary>
    public ListItem_MaterialSlot[] EnhanceSlots => Slots(Enhance.MaterialSlotParentFolder);
    public ListItem_MaterialSlot[] EvolveSlots => Slots(Evolve.MaterialSlotParentFolder);
    public ListItem_MaterialSlot[] SocketSlots => Slots(Socket.MaterialSlotParentFolder);

    /// <summary>
    /// Loaded once for the class from the local character table; names, sprite indexes and IDs are
    /// all mapped through this list.
    /// </summary>
    static readonly List<Model_Character> Models = new TableData_Characters().LocalData;
    /// <summary>
    /// Uses First, so a name with no matching model throws InvalidOperationException.
    /// </summary>
    public static Model_Character Model(string name) => Models.First(m => m.Name == name);

    /// <summary>
    /// A fresh world whose sprite container holds every character's icon and sprite; the starter
    /// profile, changed by <paramref name="profile"/>, is saved; then the scene is built, its first
    /// frames run and the lab home is opened (as the home row's Lab tab ends).
    /// </summary>
    public static LabScene Open(Action<Reg> profile)
    {
        // The sprites are registered before objects wake; a model with SpriteIndex 3 adds
        // "character_icon_3" and "character_sprite_3".
        Reg reg = TestWorld.Start(beforeWake: () =>
        {
            var container = new SpriteContainer { AllSprites = new List<Sprite>() };
            foreach (var m in Models)
            {
                container.AllSprites.Add(new Sprite { name = "character_icon_" + m.SpriteIndex });
                container.AllSprites.Add(new Sprite { name = "character_sprite_" + m.SpriteIndex });
            }
            Host.RegisterResource("SpriteCollections/SpriteContainer", container);
        });
        // The profile is changed and saved before the scene is built, so the pages are created
        // after the edited save is written.
        reg.ResetProperties();
        reg.Load();
        profile(reg);
        reg.Save();
        var scene = new LabScene();
        Host.Build(scene.Build);
        Host.Frame();
        // The lab home's appearance is started directly, and one second is run so it completes
        // before Open returns.
        scene.LabHome.PanelTransition_OnAppear();
        Host.Run(1f);
        return scene;
    }

    /// <summary>The names of the characters the open list offers, in list order.</summary>
    public List<string> Offered() => Items().Select(i => Models.First(m => "character_icon_" + m.SpriteIndex == Icon(i).sprite?.name).Name).ToList();

    /// <summary>Taps the first list item showing the named character, then runs the page change.</summary>
    public void Tap(string name)
    {
        // Only the first matching item is tapped, so with duplicates owned the earliest in list
        // order is chosen.
        Items().First(i => Icon(i).sprite?.name == "character_icon_" + Model(name).SpriteIndex).Button_IconClicked();
        Host.Run(2f);
    }

    /// <summary>Presses a button (its handler), then runs its punch and the page change.</summary>
    public static void Press(Action onClick)
    {
        onClick();
        Host.Run(2f);
    }

    /// <summary>The screen data of an owned character, as the list builds it from progression.</summary>
    public static ModelData_Character Data(Reg.CharacterProgress p)
    {
        // The model is found by CharacterID, and every progression value the pages show is copied
        // across.
        var data = new ModelData_Character
        {
            CharacterModel = Models.First(m => m.CharacterID == p.CharacterID), ExperienceGained = p.ExperienceGained,
            CharacterSaveKey = p.CharacterSaveKey, NumberOfSocketsUsed = p.NumberOfSocketsUsed, SkillLevel = p.SkillLevel,
            AttackSocketPower = p.AttackSocketPower, DefenceSocketPower = p.DefenceSocketPower, HealthSocketPower = p.HealthSocketPower,
        };
        data.UpdateShortcutProperties();
        return data;
    }

    /// <summary>
    /// Finds a TextMeshProUGUI field by name, public or private. A wrong name gives a null
    /// FieldInfo and throws, and a field of another type fails the cast.
    /// </summary>
    public static string Text(Component owner, string field) => ((TextMeshProUGUI)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner)).text;

    /// <summary>
    /// Every child of the character list is read as an item; a child without ListItem_Character
    /// yields null.
    /// </summary>
    IEnumerable<ListItem_Character> Items() => Menu.Page_Characters_List.Cast<Transform>().Select(t => t.GetComponent<ListItem_Character>());
    /// <summary>
    /// Relies on the "Icon" child that Build adds to the item prefab.
    /// </summary>
    static Image Icon(ListItem_Character item) => item.transform.Find("Icon").GetComponent<Image>();

    // ---- building ----

    static Transform Root;

    /// <summary>
    /// Every UI object gets a RectTransform. Parenting with worldPositionStays false keeps its
    /// local layout, and activation is set last so inactive pages are created hidden.
    /// </summary>
    static GameObject Ui(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Ui(name, parent, active).AddComponent<T>();
    static TextMeshProUGUI Label(string name, Transform parent) => Add<TextMeshProUGUI>(name, parent);
    static RectTransform Rect(string name, Transform parent) => (RectTransform)Ui(name, parent).transform;
    /// <summary>
    /// The images are named name0 to name(n−1) under one parent.
    /// </summary>
    static Image[] Images(string name, Transform parent, int n) => Enumerable.Range(0, n).Select(i => Add<Image>(name + i, parent)).ToArray();
    /// <summary>
    /// Always six star children, Star0 to Star5, the length of every RarityTransforms array built
    /// here.
    /// </summary>
    static Transform[] Stars(Transform parent) => Enumerable.Range(0, 6).Select(i => Ui("Star" + i, parent).transform).ToArray();

    /// <summary>
    /// Every page is created inactive under Root, with a CanvasGroup, a TopPanel, a ContentPanel
    /// and a PanelTitle label inside the top panel. Only the home pages pass isHome as true.
    /// </summary>
    static T Page<T>(string name, bool isHome = false) where T : BaseNavigationPage
    {
        var go = Ui(name, Root, false);
        go.AddComponent<CanvasGroup>();
        var page = go.AddComponent<T>();
        page.TopPanel = Rect("TopPanel", go.transform);
        page.ContentPanel = Rect("ContentPanel", go.transform);
        page.PanelTitle = (RectTransform)Label("PanelTitle", page.TopPanel).transform;
        page.IsHomePage = isHome;
        return page;
    }

    /// <summary>
    /// Searches non-public instance fields only, so a public field name finds nothing and SetValue
    /// throws.
    /// </summary>
    static void Set(object owner, string field, object value) => owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);

    /// <summary>
    /// The seven labels are named after the private fields they fill, so Text can read them back
    /// with the same names.
    /// </summary>
    static Panel_CharacterStats Stats(string name, Transform parent)
    {
        var panel = Add<Panel_CharacterStats>(name, parent);
        foreach (var f in new[] { "_textCharacterName", "_textAttackValue", "_textDefenceValue", "_textHealthValue", "_textLevelValue", "_textSkillLevelValue", "_socketsUsedCount" })
            Set(panel, f, Label(f, panel.transform));
        return panel;
    }

    /// <summary>
    /// The EnergyBar sits on the same GameObject as the ExperienceProgressBar.
    /// </summary>
    static ExperienceProgressBar Bar(Transform parent)
    {
        var go = Ui("ExperienceBar", parent);
        go.AddComponent<EnergyBar>();
        var bar = go.AddComponent<ExperienceProgressBar>();
        bar.CurrentLevelText = Label("LevelText", go.transform);
        return bar;
    }

    /// <summary>
    /// Built once per Build and handed to the enhance, evolve and socket pages. Its empty-slot
    /// sprite is named "empty_slot", so empty slots can be told apart by sprite name.
    /// </summary>
    static Transform SlotPrefab()
    {
        var slot = Host.Prefab("ListItem_MaterialSlot").AddComponent<RectTransform>().gameObject.AddComponent<ListItem_MaterialSlot>();
        slot.MaterialSprite = Add<Image>("Material", slot.transform);
        slot.TextNumberOwned = Label("NumberOwned", slot.transform);
        slot.EmptySlotSprite = new Sprite { name = "empty_slot" };
        return slot.transform;
    }

    static ListItem_MaterialSlot[] Slots(Transform folder) => folder.Cast<Transform>().Select(t => t.GetComponent<ListItem_MaterialSlot>()).ToArray();

    void Build()
    {
        // The camera is tagged "UICamera" so it can be found by that tag.
        var camera = new GameObject("UICamera") { tag = "UICamera" };
        camera.AddComponent<Camera>();
        Root = Ui("Canvas").transform;
        Menu = Add<MenuScene_InterfaceManager>("InterfaceManager", Root);
        // These five fields are set by name with GetField and no binding flags, which finds only
        // public instance fields.
        foreach (var f in new[] { "TextPlayerRank", "PlayerCurrencyBits", "PlayerCurrencyPrisms", "PlayerCurrentEnergy", "PlayerTimeToNextEnergy" })
            typeof(MenuScene_InterfaceManager).GetField(f).SetValue(Menu, Label(f, Menu.transform));
        Menu.FillImagePlayerXP = Add<Image>("XPFill", Menu.transform);
        // The overview home is a plain page marked as home. The battle pages and team setup are
        // bare inactive transforms with no page component.
        Menu.Page_Overview_Home = Page<BaseNavigationPage>("Page_Overview_Home", true).transform;
        Menu.Page_Battle_CampaignList = Ui("Page_Battle_CampaignList", Root, false).transform;
        Menu.Panel_Battle_QuestList = Ui("Panel_Battle_QuestList", Root, false).transform;
        Menu.Panel_Battle_SelectTeam = Ui("Panel_Battle_SelectTeam", Root, false).transform;
        Menu.Page_Lab_SetupTeam = Ui("Page_Lab_SetupTeam", Root, false).transform;

        // The lab home is a home page, and its three list buttons sit in its content panel.
        LabHome = Page<Page_Lab_Home>("Page_Lab_Home", true);
        EnhanceButton = Add<Button_CharacterListEnhance>("EnhanceButton", LabHome.ContentPanel);
        EvolveButton = Add<Button_CharacterListEvolve>("EvolveButton", LabHome.ContentPanel);
        SocketButton = Add<Button_CharacterListSocket>("SocketButton", LabHome.ContentPanel);
        Menu.Page_Lab_Home = LabHome.transform;

        CharacterList = Page<Page_Characters_Home>("Page_Characters_Home", true);
        CharacterList.InstructionsPanel = Rect("Instructions", CharacterList.ContentPanel);
        CharacterList.TextInstructions = Label("InstructionsText", CharacterList.InstructionsPanel);
        CharacterList.TopPanelPageTitle = (RectTransform)Label("PageTitle", CharacterList.TopPanel).transform;
        CharacterList.TopPanelSortCharacters = Rect("Sort", CharacterList.TopPanel);
        CharacterList.CharacterGridLayoutGroup = Add<GridLayoutGroup>("Grid", CharacterList.ContentPanel);
        // The item prefab gets its "Icon" child first, which Icon, Offered and Tap look up by
        // name.
        var item = Host.Prefab("ListItem_Character").AddComponent<RectTransform>().gameObject.AddComponent<ListItem_Character>();
        Add<Image>("Icon", item.transform);
        item.TextLevel = Label("Level", item.transform);
        item.ListRarityStars = Add<List_RarityStars>("Stars", item.transform);
        item.ListRarityStars.RarityTransforms = Stars(item.ListRarityStars.transform);
        item.InUseBannerImage = Add<Image>("InUse", item.transform);
        // The list component sits inside the grid, and Page_Characters_List points at it, so Items
        // reads the items it creates.
        var characters = Add<List_Characters>("List_Characters", CharacterList.CharacterGridLayoutGroup.transform);
        characters.ListItemCharacterPrefab = item.transform;
        Menu.Page_Characters_Home = CharacterList.transform;
        Menu.Page_Characters_List = characters.transform;

        // The saving overlay is only an inactive object with a CanvasGroup.
        var saving = Ui("Page_SavingProgress", Root, false);
        Menu.Page_SavingProgress = saving.AddComponent<CanvasGroup>();

        // A single enhance fusion panel is shared by the enhance and evolve pages.
        FusionPanel = Add<Panel_EnhanceFusionAnimation>("Panel_EnhanceFusionAnimation", Root, false);
        FusionPanel.gameObject.AddComponent<CanvasGroup>();
        FusionPanel.MaterialsParentFolder = Rect("Materials", FusionPanel.transform);
        FusionPanel.MaterialsParentFolder.gameObject.AddComponent<CanvasGroup>();
        FusionPanel.MaterialImages = Images("Material", FusionPanel.MaterialsParentFolder, 5);
        FusionPanel.BaseMaterialImage = Add<Image>("Base", FusionPanel.transform);
        FusionPanel.FusionResultText = Label("Result", FusionPanel.transform);
        FusionPanel.EffectResultTextParticles = Ui("ResultParticles", FusionPanel.transform).transform;
        FusionPanel.EvolutionResultPanel = Add<CanvasGroup>("EvolutionResult", FusionPanel.transform);
        FusionPanel.EvolutionResultCharacterSprite = Add<Image>("EvolvedSprite", FusionPanel.EvolutionResultPanel.transform);
        // The six rarity texts are numbered from 1, Rarity1 to Rarity6.
        FusionPanel.RarityTexts = Enumerable.Range(1, 6).Select(i => Label("Rarity" + i, FusionPanel.EvolutionResultPanel.transform)).ToArray();
        FusionPanel.StarsList = Add<List_RarityStars>("Stars", FusionPanel.transform);
        FusionPanel.StarsList.gameObject.AddComponent<CanvasGroup>();
        FusionPanel.StarsList.RarityTransforms = Stars(FusionPanel.StarsList.transform);
        FusionPanel.ViewCharacterButton = Add<CanvasGroup>("ViewCharacter", FusionPanel.transform);
        FusionPanel.EffectResultEvolutionParticles = Ui("EvolutionParticles", FusionPanel.transform).transform;
        FusionPanel.EvolveTextBounceAnimationCurve = new AnimationCurve();

        SocketPanel = Add<Panel_SocketFusionAnimation>("Panel_SocketFusionAnimation", Root, false);
        SocketPanel.gameObject.AddComponent<CanvasGroup>();
        SocketPanel.MaterialsParentFolder = Rect("Materials", SocketPanel.transform);
        SocketPanel.MaterialImages = Images("Material", SocketPanel.MaterialsParentFolder, 5);
        // Every one of the five socket material images gets the same three named children, with an
        // Icon_Type image nested under Result_Text.
        foreach (var image in SocketPanel.MaterialImages)
        {
            Ui("Effect_SocketFusion_Result", image.transform);
            var result = Label("Result_Text", image.transform);
            result.gameObject.AddComponent<CanvasGroup>();
            Add<Image>("Icon_Type", result.transform);
        }
        // The attribute icons are in the order health, attack, defence.
        SocketPanel.AttributeIcons = new[] { new Sprite { name = "health" }, new Sprite { name = "attack" }, new Sprite { name = "defence" } };
        SocketPanel.FusionResultText = Label("Result", SocketPanel.transform);
        SocketPanel.ClaimResultsButton = Add<CanvasGroup>("Claim", SocketPanel.transform);

        // This one slot prefab is shared by the enhance, evolve and socket pages.
        var slot = SlotPrefab();
        Enhance = Page<Page_Lab_EnhanceCharacter>("Page_Lab_EnhanceCharacter");
        var c = Enhance.ContentPanel;
        Enhance.CurrentCharacterSprite = Add<Image>("Sprite", c);
        Enhance.TextCurrentCharacterName = Label("Name", c);
        Enhance.TextCurrentAttackValue = Label("Attack", c);
        Enhance.TextCurrentDefenceValue = Label("Defence", c);
        Enhance.TextCurrentHealthValue = Label("Health", c);
        Enhance.TextCurrentLevelValue = Label("Level", c);
        Enhance.TextCurrentSkillLevelValue = Label("Skill", c);
        Enhance.TextNextAttackValue = Label("NextAttack", c);
        Enhance.TextNextDefenceValue = Label("NextDefence", c);
        Enhance.TextNextHealthValue = Label("NextHealth", c);
        Enhance.TextNextLevelValue = Label("NextLevel", c);
        Enhance.TextNextSkillLevelValue = Label("NextSkill", c);
        Enhance.MaterialSlotPrefab = slot;
        Enhance.MaterialSlotParentFolder = Rect("Slots", c);
        Enhance.ButtonEnhance = Add<Button>("Enhance", c);
        Enhance.ButtonEnhanceCanvasGroup = Enhance.ButtonEnhance.gameObject.AddComponent<CanvasGroup>();
        Enhance.ButtonAddMany = Add<Button>("AddMany", c);
        Enhance.ButtonAddManyCanvasGroup = Enhance.ButtonAddMany.gameObject.AddComponent<CanvasGroup>();
        Enhance.PanelEnhanceFusionAnimation = FusionPanel;
        Enhance.LevelUpText = Label("LevelUp", c);
        Enhance.ExperienceProgressBar = Bar(c);
        Enhance.CurrentExperienceText = Label("Experience", c);
        Enhance.FusionCostText = Label("Cost", c);
        Menu.Page_Lab_EnhanceCharacter = Enhance.transform;

        Evolve = Page<Page_Lab_EvolveCharacter>("Page_Lab_EvolveCharacter");
        Evolve.PanelTitle = Rect("TitleImage", Evolve.TopPanel); // a title with no text, which the title fade skips
        c = Evolve.ContentPanel;
        Evolve.CurrentCharacterStatsPanel = Stats("Current", c);
        Evolve.NextCharacterStatsPanel = Stats("Next", c);
        Evolve.MaterialSlotPrefab = slot;
        Evolve.MaterialSlotParentFolder = Rect("Slots", c);
        Evolve.Button_StartEvolution = Add<Button>("Start", c);
        Evolve.Button_StartEvolution.gameObject.AddComponent<CanvasGroup>();
        Evolve.PanelEnhanceFusionAnimation = FusionPanel;
        // The evolve page's result panel is the fusion panel's EvolutionResultPanel, so both refer
        // to one CanvasGroup.
        Evolve.PanelEvolutionResultPanel = FusionPanel.EvolutionResultPanel;
        Evolve.FusionCostText = Label("Cost", c);
        Evolve.PanelEvolutionResult = Add<CanvasGroup>("Result", c);
        Menu.Page_Lab_EvolveCharacter = Evolve.transform;

        Socket = Page<Page_Lab_SocketCharacter>("Page_Lab_SocketCharacter");
        c = Socket.ContentPanel;
        Socket.TextCurrentAttackSocketCount = Label("Sockets", c);
        Socket.CurrentCharacterSprite = Add<Image>("Sprite", c);
        Socket.TextCurrentCharacterName = Label("Name", c);
        Socket.TextCurrentAttackValue = Label("Attack", c);
        Socket.TextCurrentDefenceValue = Label("Defence", c);
        Socket.TextCurrentHealthValue = Label("Health", c);
        Socket.TextNextAttackValue = Label("NextAttack", c);
        Socket.TextNextDefenceValue = Label("NextDefence", c);
        Socket.TextNextHealthValue = Label("NextHealth", c);
        Socket.MaterialSlotPrefab = slot;
        Socket.MaterialSlotParentFolder = Rect("Slots", c);
        Socket.ButtonEnhance = Add<Button>("Fuse", c);
        Socket.ButtonEnhanceCanvasGroup = Socket.ButtonEnhance.gameObject.AddComponent<CanvasGroup>();
        Socket.ButtonAddMany = Add<Button>("AddMany", c);
        Socket.ButtonAddManyCanvasGroup = Socket.ButtonAddMany.gameObject.AddComponent<CanvasGroup>();
        Socket.PanelSocketFusionAnimation = SocketPanel;
        Socket.LevelUpText = Label("LevelUp", c);
        Socket.FusionCostText = Label("Cost", c);
        Menu.Page_Lab_SocketCharacter = Socket.transform;

        Comparison = Page<Page_Lab_CharacterUpgradeComparison>("Page_Lab_CharacterUpgradeComparison");
        c = Comparison.ContentPanel;
        Comparison.LevelUpText = Label("LevelUp", c);
        Comparison.SkillUpText = Label("SkillUp", c);
        Comparison.SocketUpText = Label("SocketUp", c);
        Comparison.OldCharacterStatsPanel = Stats("Old", c);
        Comparison.NewCharacterStatsPanel = Stats("New", c);
        Comparison.Button_Proceed = Add<Button>("Proceed", c);
        Comparison.Button_Skip = Add<Button>("Skip", c);
        Comparison.OldCharacterExperienceProgressBar = Bar(c);
        Menu.Page_Lab_CharacterUpgradeComparison = Comparison.transform;

        Detail = Page<Page_Characters_CharacterDetail>("Page_Characters_CharacterDetail");
        c = Detail.ContentPanel;
        // The detail page's stats panel uses the same seven field names, which the tests read with
        // Text.
        Detail.CurrentCharacterStatsPanel = Stats("Stats", c);
        Detail.EvolutionPanel1 = Rect("Evolution1", c);
        Detail.EvolutionPanel2 = Rect("Evolution2", c);
        Detail.EvolutionPanel3 = Rect("Evolution3", c);
        // Each evolution image is named "Icon" inside its own panel, so the images can be hidden
        // by turning off their panels.
        Detail.EvolutionLevel1 = Add<Image>("Icon", Detail.EvolutionPanel1);
        Detail.EvolutionLevel2 = Add<Image>("Icon", Detail.EvolutionPanel2);
        Detail.EvolutionLevel3 = Add<Image>("Icon", Detail.EvolutionPanel3);
        Detail.EnhanceButton = Add<Button>("Enhance", c);
        Detail.EvolveButton = Add<Button>("Evolve", c);
        Detail.EvolveButtonCanvasGroup = Detail.EvolveButton.gameObject.AddComponent<CanvasGroup>();
        Detail.SocketButton = Add<Button>("Socket", c);
        // Seven backgrounds of each kind, named rarity_0 to rarity_6 and panel_0 to panel_6.
        Detail.RarityBackgrounds = Enumerable.Range(0, 7).Select(i => new Sprite { name = "rarity_" + i }).ToArray();
        Detail.StatPanelBackgrounds = Enumerable.Range(0, 7).Select(i => new Sprite { name = "panel_" + i }).ToArray();
        Detail.RarityBackground = Add<Image>("RarityBackground", c);
        Detail.StatPanelBackground = Add<Image>("StatPanelBackground", c);
        // Registering the detail transform last completes the set of pages the interface manager
        // can open.
        Menu.Page_Characters_CharacterDetail = Detail.transform;
    }
}
