/*
 * Builds in code a cut-down CharacterMenuScene for tests, with real menu components on bare
 * GameObjects. Boot registers a sprite container and the scene controllers, hands Build to Host as
 * the builder for CharacterMenuScene, then lets a BootController autoload that scene. The public
 * fields are filled only inside Build, so they are usable only after Boot returns. Build creates
 * each page through Page, its list item prefabs through Prefab, and its stats panels through
 * Stats, then links them into the manager's fields. Wire fills every still-empty text, image,
 * button, canvas group or rect transform reference with a child object. Tests then read the lists
 * and their texts back through the accessor members.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The part of CharacterMenuScene that the character list, detail, team, campaign and quest pages
/// need, built as the scene and its prefabs join them, and booted through BootController. Pages
/// these tests don't reach are empty objects.
/// </summary>
public sealed class CharacterPagesScene
{
    public MenuScene_InterfaceManager Menu;
    public List_Characters CharacterList;
    public Page_Characters_CharacterDetail Detail;
    public Modal_ConfirmCharacterSwitch SwitchModal;
    public List_Team Teams;
    public List_Campaign Campaigns;
    public List_Quest Quests;
    public Page_Lab_SocketCharacter Socket;
    public Button_CharacterListSocket SocketButton;
    public Button_CharacterListEnhance EnhanceButton;
    public Panel_SpendPrism_Energy SpendPrism;

    public static CharacterPagesScene Boot()
    {
        // One icon and one full sprite per character in the table, named by kind plus SpriteIndex;
        // these are the names the tests compare against.
        var sprites = new SpriteContainer { AllSprites = new List<Sprite>() };
        foreach (var c in new TableData_Characters().LocalData)
            foreach (var kind in new[] { "character_icon_", "character_sprite_" })
                sprites.AllSprites.Add(new Sprite { name = kind + c.SpriteIndex });
        // The container is registered in the beforeWake hook, so it is already available at its
        // resource path when components wake and load it.
        TestWorld.Start(beforeWake: () => Host.RegisterResource("SpriteCollections/SpriteContainer", sprites));
        TestWorld.RegisterSceneControllers();
        var scene = new CharacterPagesScene();
        // Build runs only when this scene loads, so the fields above stay null until then.
        Host.RegisterScene(Constants.SceneNames.CharacterMenuScene, scene.Build);
        Host.Build(() => new GameObject("BootController").AddComponent<BootController>().AutoloadScene = Constants.SceneNames.CharacterMenuScene);
        // Gives the autoload a second of frames to finish before the scene is returned.
        Host.Run(1f);
        return scene;
    }

    /// <summary>Asks for a page as a navigation button does and lets the transitions play out.</summary>
    public void Open(Transform page)
    {
        Menu.RequestNavigationPage(page);
        // 1.2 s of frames lets the page transitions finish before the caller looks at the page.
        Host.Run(1.2f);
    }

    /// <summary>
    /// One entry per child of the list, in hierarchy order; a child without a ListItem_Character
    /// gives a null entry.
    /// </summary>
    public List<ListItem_Character> ListItems => CharacterList.transform.Cast<Transform>().Select(t => t.GetComponent<ListItem_Character>()).ToList();

    /// <summary>
    /// Reads each item's "Icon" child, the one Build adds to the item prefab; an item lacking that
    /// child makes Find return null and this throws.
    /// </summary>
    public List<string> ListIcons => ListItems.Select(i => i.transform.Find("Icon").GetComponent<Image>().sprite.name).ToList();

    public ListItem_Character ListItem(string characterName)
    {
        int sprite = new TableData_Characters().LocalData.First(c => c.Name == characterName).SpriteIndex;
        // Finds the item by its icon name. If no item shows that character, IndexOf gives -1 and
        // the indexer throws.
        return ListItems[ListIcons.IndexOf("character_icon_" + sprite)];
    }

    public static string Text(Component item, string child) => item.transform.Find(child).GetComponent<TextMeshProUGUI>().text;

    /// <summary>The progress a fresh start would load from the save file (ends this world).</summary>
    public static Reg ReadSave()
    {
        // Starting a new world with the save folder kept lets Load read what the previous world
        // wrote to disk.
        var reg = TestWorld.Start(keepSaveFolder: true);
        reg.ResetProperties();
        reg.Load();
        return reg;
    }

    /// <summary>Reads a Panel_CharacterStats text by its field name (e.g. "_textCharacterName").</summary>
    public static string Stat(Panel_CharacterStats panel, string field) => ((TextMeshProUGUI)Field(panel, field).GetValue(panel)).text;

    void Build()
    {
        // The canvas is the root of every page below and is created active.
        var canvas = Ui("Canvas", null).transform;
        new GameObject("UICamera") { tag = "UICamera" }.AddComponent<Camera>();
        new GameObject("CharacterMenuController").AddComponent<CharacterMenuController>();
        new GameObject("ObjectPools");
        // The ObjectPooler exists because the skills described by the stats panels pool their
        // effects.
        new GameObject("ObjectPooler").AddComponent<ObjectPooler>(); // the skills the stats panels describe pool their effects
        Menu = new GameObject("MenuScene_InterfaceManager").AddComponent<MenuScene_InterfaceManager>();

        // Home: the overview of the open team.
        var home = Page<Page_Overview_Home>("Page_Overview_Home", canvas, true);
        home.gameObject.AddComponent<Panel_CharacterStats>();
        // Four sprite renderers give the overview one slot per character it can show.
        home.CharacterSprites = Enumerable.Range(0, 4).Select(i => Ui("CharacterSprite" + i, home.transform).AddComponent<SpriteRenderer>()).ToArray();
        Menu.Page_Overview_Home = home.transform;

        // Character list with its item prefab, and the team switch modal it opens.
        var charactersHome = Page<Page_Characters_Home>("Page_Characters_Home", canvas);
        var itemPrefab = Prefab<ListItem_Character>("ListItem_Character");
        // The "Icon" child is the one ListIcons reads back.
        Ui("Icon", itemPrefab.transform).AddComponent<Image>();
        itemPrefab.ListRarityStars = Stars(itemPrefab.transform);
        Wire(itemPrefab);
        CharacterList = Ui("List_Characters", charactersHome.ContentPanel).AddComponent<List_Characters>();
        CharacterList.ListItemCharacterPrefab = itemPrefab.transform;
        charactersHome.CharacterGridLayoutGroup = CharacterList.gameObject.AddComponent<GridLayoutGroup>();
        SwitchModal = Ui("Modal_ConfirmCharacterSwitch", charactersHome.transform, false).AddComponent<Modal_ConfirmCharacterSwitch>();
        Wire(SwitchModal);
        // These modal fields are set by name through reflection. A name the modal does not declare
        // makes Field return null and SetValue throw.
        foreach (var f in new[] { "AddCharacterStatsPanel", "CurrentCharacterStatsPanel", "NewCharacterStatsPanel" })
            Field(SwitchModal, f).SetValue(SwitchModal, Stats(f, SwitchModal.transform));
        charactersHome.Modal_ConfirmCharacterSwitch = SwitchModal.transform;
        Menu.Page_Characters_Home = charactersHome.transform;
        Menu.Page_Characters_List = CharacterList.transform;

        // Character detail.
        Detail = Page<Page_Characters_CharacterDetail>("Page_Characters_CharacterDetail", canvas);
        Detail.CurrentCharacterStatsPanel = Stats("Panel_CharacterStats", Detail.ContentPanel);
        // Four backgrounds per list, each named with its index, so a test can tell from the name
        // which one a page picked.
        Detail.RarityBackgrounds = Enumerable.Range(0, 4).Select(i => new Sprite { name = "RarityBackground_" + i }).ToArray();
        Detail.StatPanelBackgrounds = Enumerable.Range(0, 4).Select(i => new Sprite { name = "StatPanelBackground_" + i }).ToArray();
        Menu.Page_Characters_CharacterDetail = Detail.transform;

        // Campaigns, quests, team selection.
        var campaignPage = Page<Page_Battle_CampaignList>("Page_Battle_CampaignList", canvas);
        Campaigns = Ui("List_Campaign", campaignPage.ContentPanel).AddComponent<List_Campaign>();
        var campaignPrefab = Prefab<ListItem_Campaign>("ListItem_Campaign");
        Ui("Text_Name", campaignPrefab.transform).AddComponent<TextMeshProUGUI>();
        Ui("Text_Stats", campaignPrefab.transform).AddComponent<TextMeshProUGUI>();
        Campaigns.CampaignItemPrefab = campaignPrefab.transform;
        Menu.Page_Battle_CampaignList = campaignPage.transform;

        var questPage = Page<Page_Battle_QuestList>("Page_Battle_QuestList", canvas);
        Quests = Ui("List_Quest", questPage.ContentPanel).AddComponent<List_Quest>();
        var questPrefab = Prefab<ListItem_Quest>("ListItem_Quest");
        questPrefab.gameObject.AddComponent<Button>();
        Ui("Text_Name", questPrefab.transform).AddComponent<TextMeshProUGUI>();
        questPrefab._questStatsText = Ui("Text_Stats", questPrefab.transform).AddComponent<TextMeshProUGUI>();
        // The cleared marker starts inactive, so the quest list decides when to show it.
        questPrefab.FolderQuestCleared = Ui("FolderQuestCleared", questPrefab.transform, false).transform;
        questPrefab.QuestMonsterElements = Enumerable.Range(0, 4).Select(i => Ui("Element" + i, questPrefab.transform).AddComponent<TextMeshProUGUI>()).ToArray();
        Wire(questPrefab);
        Quests.ListItemQuestPrefab = questPrefab.transform;
        Menu.Panel_Battle_QuestList = questPage.transform;

        var teamPage = Page<Page_Battle_SelectTeam>("Page_Battle_SelectTeam", canvas);
        Teams = Ui("List_Team", teamPage.ContentPanel).AddComponent<List_Team>();
        Teams.ButtonStartLevelButtonCanvasGroup = ButtonGroup("Button_StartLevel", teamPage.ContentPanel);
        Teams.ButtonClearTeamCanvasGroup = ButtonGroup("Button_ClearTeam", teamPage.ContentPanel);
        // The clear-team button starts non-interactable.
        Teams.ButtonClearTeamCanvasGroup.GetComponent<Button>().interactable = false;
        Wire(Teams);
        Teams.ReturnPage = teamPage.transform;
        var slotPrefab = Prefab<ListItem_TeamSlot>("ListItem_TeamSlot");
        slotPrefab.CharacterDetailsFolder = Stats("CharacterDetailsFolder", slotPrefab.transform);
        Wire(slotPrefab);
        var teamPrefab = Prefab<ListItem_Team>("ListItem_Team");
        // Each team item builds its slots from the slot prefab, so the slot prefab is nested into
        // the team prefab here.
        teamPrefab.ListItemTeamCompactPrefab = slotPrefab.transform;
        Teams.ListTeamCompactPrefab = teamPrefab.transform;
        teamPage.ListTeams = Teams;
        Menu.Panel_Battle_SelectTeam = teamPage.transform;

        // Lab: its home with the socket and enhance buttons, and the socket page.
        var labHome = Page<Page_Lab_Home>("Page_Lab_Home", canvas);
        SocketButton = labHome.gameObject.AddComponent<Button_CharacterListSocket>();
        EnhanceButton = labHome.gameObject.AddComponent<Button_CharacterListEnhance>();
        Menu.Page_Lab_Home = labHome.transform;
        Socket = Page<Page_Lab_SocketCharacter>("Page_Lab_SocketCharacter", canvas);
        var materialSlot = Prefab<ListItem_MaterialSlot>("ListItem_MaterialSlot");
        Wire(materialSlot);
        Socket.MaterialSlotPrefab = materialSlot.transform;
        Socket.MaterialSlotParentFolder = Socket.ContentPanel;
        Menu.Page_Lab_SocketCharacter = Socket.transform;
        // Lab pages the tests never reach are inactive empty objects, assigned by field name so
        // that the manager still has a transform for each.
        foreach (var name in new[] { "Page_Lab_EnhanceCharacter", "Page_Lab_EvolveCharacter", "Page_Lab_SetupTeam", "Page_Lab_CharacterUpgradeComparison" })
            Field(Menu, name).SetValue(Menu, Ui(name, canvas, false).transform);

        // Not enough energy: the mask and the spend prism panel.
        Menu.Modal_NEE_BlackMaskOvrelay = Ui("Modal_NEE_BlackMaskOverlay", canvas, false).AddComponent<Image>();
        SpendPrism = Ui("Panel_SpendPrism_Energy", canvas, false).AddComponent<Panel_SpendPrism_Energy>();
        SpendPrism.BlackMaskOverlay = Menu.Modal_NEE_BlackMaskOvrelay;
        // The cast holds because Ui has added a RectTransform to every object it creates.
        SpendPrism.ContentArea = (RectTransform)SpendPrism.transform;
        Menu.Modal_NEE_SpendPrism = SpendPrism.ContentArea;
        // Wire runs after every field above has been assigned, so it only fills what is still null
        // on the manager.
        Wire(Menu);
    }

    /// <summary>
    /// Adds a RectTransform before parenting, and parents with worldPositionStays set to false, so
    /// the object keeps its own local values. Its active state is set last, from the flag.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    // Prefabs are saved inactive: their lists set them up before switching them on.
    static T Prefab<T>(string name) where T : MonoBehaviour
    {
        // Host.Prefab supplies the GameObject, and the rect transform is added before the object
        // is switched off and given its component.
        var go = Host.Prefab(name);
        go.AddComponent<RectTransform>();
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Pages get a CanvasGroup before the page component is added and wired. Pages start inactive
    /// unless asked otherwise; only the home page is built active.
    /// </summary>
    static T Page<T>(string name, Transform canvas, bool active = false) where T : BaseNavigationPage
    {
        var go = Ui(name, canvas, active);
        go.AddComponent<CanvasGroup>();
        var page = go.AddComponent<T>();
        Wire(page);
        return page;
    }

    static CanvasGroup ButtonGroup(string name, Transform parent)
    {
        var go = Ui(name, parent);
        go.AddComponent<Button>();
        return go.AddComponent<CanvasGroup>();
    }

    static List_RarityStars Stars(Transform parent)
    {
        var stars = Ui("List_RarityStars", parent).AddComponent<List_RarityStars>();
        // Six star transforms are built, one per rarity step the list can show.
        stars.RarityTransforms = Enumerable.Range(0, 6).Select(i => Ui("Star" + i, stars.transform).transform).ToArray();
        return stars;
    }

    static Panel_CharacterStats Stats(string name, Transform parent)
    {
        var panel = Ui(name, parent).AddComponent<Panel_CharacterStats>();
        Wire(panel);
        // The stars list is set after Wire because Wire fills only the five reference types it
        // knows, and List_RarityStars is not one of them.
        Field(panel, "_rarityStarsList").SetValue(panel, Stars(panel.transform));
        return panel;
    }

    /// <summary>
    /// Looks up instance fields on the object's own runtime type, public or not. It returns null
    /// when no field has that name.
    /// </summary>
    static FieldInfo Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    /// <summary>
    /// Fills each empty inspector reference of c to a text, image, button, canvas group or rect
    /// transform with a child object of that name holding it. Titles carry a text, as the page
    /// transitions fade them.
    /// </summary>
    static void Wire(Component c)
    {
        // Walks from the component's own type up to MonoBehaviour. DeclaredOnly makes each level
        // report only its own fields, which brings in the private fields of base classes too.
        for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only inspector-visible fields are touched, meaning public ones or ones marked
                // SerializeField. Any reference already set, by Build or by the component itself,
                // is left as it is.
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
                var type = f.FieldType;
                if (type != typeof(TextMeshProUGUI) && type != typeof(Image) && type != typeof(Button) && type != typeof(CanvasGroup) && type != typeof(RectTransform)) continue;
                var go = Ui(f.Name, c.transform);
                if (type == typeof(RectTransform) && f.Name.Contains("Title")) go.AddComponent<TextMeshProUGUI>();
                // A RectTransform reference takes the child's own transform, which Ui has already
                // made a RectTransform. Every other type is added to the child through the generic
                // AddComponent, called with that field's type.
                f.SetValue(c, type == typeof(RectTransform) ? go.transform : (object)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null));
            }
    }
}
