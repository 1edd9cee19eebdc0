using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the CharacterMenuScene for a test as the scene holds it and boots it through BootController:
/// MenuScene_InterfaceManager with its top bar, every navigation page (CanvasGroup, TopPanel/ContentPanel/
/// PanelTitle, a Button_Back on sub-pages), the home row, the prism modal and the confirmation window.
/// Options choose the pages that get their page component (the rest are bare page objects) and add more.
/// </summary>
public static class MenuScene
{
    /// <summary>The manager's page fields, each with the page component its object carries.</summary>
    public static readonly Dictionary<string, string> PageComponents = new Dictionary<string, string>
    {
        ["Page_Overview_Home"] = "Page_Overview_Home", ["Page_Battle_CampaignList"] = "Page_Battle_CampaignList",
        ["Panel_Battle_QuestList"] = "Page_Battle_QuestList", ["Panel_Battle_SelectTeam"] = "Page_Battle_SelectTeam",
        ["Page_Lab_Home"] = "Page_Lab_Home", ["Page_Characters_Home"] = "Page_Characters_Home",
        ["Page_Characters_CharacterDetail"] = "Page_Characters_CharacterDetail", ["Page_Lab_EnhanceCharacter"] = "Page_Lab_EnhanceCharacter",
        ["Page_Lab_EvolveCharacter"] = "Page_Lab_EvolveCharacter", ["Page_Lab_SocketCharacter"] = "Page_Lab_SocketCharacter",
        ["Page_Lab_SetupTeam"] = "Page_Lab_SetupTeam", ["Page_Lab_CharacterUpgradeComparison"] = "Page_Lab_CharacterUpgradeComparison",
        ["Page_Options_Home"] = "Page_Options_Home",
    };

    /// <summary>The pages of the home row (IsHomePage).</summary>
    public static readonly string[] HomePages = { "Page_Overview_Home", "Page_Characters_Home", "Page_Lab_Home", "Page_Battle_CampaignList", "Page_Options_Home" };

    public sealed class Options
    {
        /// <summary>Pages (manager field names) that get their page component and the parts built here for it.</summary>
        public HashSet<string> Pages = new HashSet<string> { "Page_Overview_Home", "Page_Battle_CampaignList", "Panel_Battle_QuestList",
            "Page_Lab_Home", "Page_Characters_CharacterDetail", "Page_Options_Home" };
        /// <summary>Changes the profile (the starter one at first) before the scene loads it; saved after.</summary>
        public Action<Reg> Profile;
        /// <summary>Builds more inside the scene (page parts, list items) before anything in it wakes.</summary>
        public Action<Refs> Extra;
    }

    /// <summary>What the scene built: the manager, and the objects under "Canvas" found by path.</summary>
    public sealed class Refs
    {
        public MenuScene_InterfaceManager Manager;
        public Transform Canvas;

        public Transform Page(string field) => Canvas.Find("Pages").Find(field);

        /// <summary>The component T on the object at a path of names below Canvas, e.g. "Pages/Page_Options_Home".</summary>
        public T Get<T>(string path)
        {
            Transform t = Canvas;
            foreach (var part in path.Split('/'))
                t = t.Find(part) ?? throw new ArgumentException("no object " + part + " in " + path);
            return t.GetComponent<T>();
        }
    }

    /// <summary>
    /// A fresh world (sprites registered, save written with the profile), then BootController loads the
    /// scene; returns after the scene's first frame (Awake and Start have run, transitions are running).
    /// </summary>
    public static Refs Boot(Options options = null)
    {
        options = options ?? new Options();
        Reg reg = TestWorld.Start(beforeWake: RegisterSprites);
        reg.ResetProperties();
        reg.Load();
        if (options.Profile != null) { options.Profile(reg); reg.Save(); }
        Refs refs = null;
        Host.RegisterScene(Constants.SceneNames.CharacterMenuScene, () => refs = Build(options));
        Host.Build(() => new GameObject("BootController").AddComponent<BootController>().AutoloadScene = Constants.SceneNames.CharacterMenuScene);
        for (int i = 0; i < 10 && Host.LoadedScene == null; i++) Host.Frame();
        return refs;
    }

    /// <summary>Reads the save file back into Reg, as the next scene's Load would, and returns the profile.</summary>
    public static Reg.PlayerAccountProgress ReloadSave()
    {
        Reg.Instance.ResetProperties();
        Reg.Instance.Load();
        return Reg.Instance.PlayerAccountProgression;
    }

    /// <summary>Blank sprites with the names the menu looks up: character icons and sprites, element icons.</summary>
    public static void RegisterSprites()
    {
        var names = new List<string>();
        foreach (var c in new TableData_Characters().LocalData)
            names.AddRange(new[] { "character_icon_" + c.SpriteIndex, "character_sprite_" + c.SpriteIndex });
        for (int i = 0; i <= Constants.ElementColours.Rainbow; i++) names.Add("ElementalTilemap_" + i);
        var container = new SpriteContainer();
        container.AddSprites(names.Distinct().Select(n => new Sprite { name = n }).ToList());
        Host.RegisterResource("SpriteCollections/SpriteContainer", container);
    }

    /// <summary>Sets an inspector field (public or [SerializeField]) by name.</summary>
    public static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();

    // ---- the scene ----

    static Refs Build(Options options)
    {
        var refs = new Refs();
        var manager = new GameObject("MenuScene_InterfaceManager").AddComponent<MenuScene_InterfaceManager>();
        refs.Manager = manager;
        new GameObject("CharacterMenuController").AddComponent<CharacterMenuController>();
        var camera = new GameObject("UICamera");
        camera.tag = "UICamera";
        camera.AddComponent<Camera>();
        refs.Canvas = Obj("Canvas", null).transform;

        var topBar = Obj("TopBar", refs.Canvas).transform;
        manager.TextPlayerRank = Add<TextMeshProUGUI>("TextPlayerRank", topBar);
        manager.FillImagePlayerXP = Add<Image>("FillImagePlayerXP", topBar);
        manager.PlayerCurrencyBits = Add<TextMeshProUGUI>("PlayerCurrencyBits", topBar);
        manager.PlayerCurrencyPrisms = Add<TextMeshProUGUI>("PlayerCurrencyPrisms", topBar);
        manager.PlayerCurrentEnergy = Add<TextMeshProUGUI>("PlayerCurrentEnergy", topBar);
        manager.PlayerTimeToNextEnergy = Add<TextMeshProUGUI>("PlayerTimeToNextEnergy", topBar);

        var pages = Obj("Pages", refs.Canvas).transform;
        foreach (var field in PageComponents.Keys)
            Set(manager, field, Page(field, pages, options.Pages.Contains(field)));
        manager.Page_Characters_List = Obj("Page_Characters_List", refs.Page("Page_Characters_Home").Find("ContentPanel")).transform;

        var homeRow = Obj("HomeRow", refs.Canvas).transform;
        Sprite off = new Sprite { name = "button_homerow" }, on = new Sprite { name = "button_homerow_selected" };
        foreach (var field in HomePages)
        {
            var go = Obj("Button_" + field, homeRow);
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            var b = go.AddComponent<Button_HomeRow>();
            b.PanelToShow = refs.Page(field);
            b.ButtonGraphicNotSelected = off;
            b.ButtonGraphicSelected = on;
            b.IsSelected = field == "Page_Overview_Home";
        }

        manager.Modal_NEE_BlackMaskOvrelay = Add<Image>("Modal_NEE_BlackMaskOvrelay", refs.Canvas, false);
        var prism = Add<Panel_SpendPrism_Energy>("Modal_NEE_SpendPrism", refs.Canvas, false);
        prism.BlackMaskOverlay = manager.Modal_NEE_BlackMaskOvrelay;
        prism.ContentArea = prism.GetComponent<RectTransform>();
        manager.Modal_NEE_SpendPrism = prism.ContentArea;

        manager.Page_SavingProgress = Add<CanvasGroup>("Page_SavingProgress", refs.Canvas, false);
        var confirmMask = Add<Image>("Panel_ConfirmationWindow_BlackMask", refs.Canvas, false);
        var confirm = Obj("Panel_ConfirmationWindow", refs.Canvas, false);
        var content = Obj("ContentPanel", confirm.transform);
        var window = confirm.AddComponent<Panel_ConfirmationWindow>();
        window.BlackMaskOverlay = confirmMask;
        window.ContentPanel = content.GetComponent<RectTransform>();
        window.ConfirmationMessage = Add<TextMeshProUGUI>("ConfirmationMessage", content.transform);
        manager.Panel_ConfirmationWindow = window;

        options.Extra?.Invoke(refs);
        return refs;
    }

    /// <summary>A page object: RectTransform, CanvasGroup, TopPanel (PanelTitle, Button_Back on sub-pages), ContentPanel;
    /// with its page component and parts when asked. Only the overview starts active.</summary>
    static Transform Page(string field, Transform parent, bool withComponent)
    {
        var go = Obj(field, parent, field == "Page_Overview_Home");
        go.AddComponent<CanvasGroup>();
        var top = Obj("TopPanel", go.transform).GetComponent<RectTransform>();
        var title = Add<TextMeshProUGUI>("PanelTitle", top);
        var content = Obj("ContentPanel", go.transform).GetComponent<RectTransform>();
        bool home = HomePages.Contains(field);
        if (!home)
        {
            var back = Obj("Button_Back", top);
            back.AddComponent<Button>();
            back.AddComponent<Button_Back>();
        }
        if (!withComponent) return go.transform;

        var page = (BaseNavigationPage)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(Type.GetType(PageComponents[field] + ", Game")).Invoke(go, null);
        page.TopPanel = top;
        page.ContentPanel = content;
        page.PanelTitle = title.GetComponent<RectTransform>();
        page.IsHomePage = home;
        if (page is Page_Overview_Home overview) OverviewParts(overview, content);
        if (page is Page_Characters_CharacterDetail detail) DetailParts(detail, content);
        if (page is Page_Options_Home) OptionsParts(content);
        return go.transform;
    }

    static void OverviewParts(Page_Overview_Home page, Transform content)
    {
        page.CurrentTeamNumberText = Add<TextMeshProUGUI>("CurrentTeamNumberText", content);
        page.EmptyCharacterSlotSprite = new Sprite { name = "character_slot_empty" };
        var spin = Add<Image>("Panel_RotateCharacters3D", content);
        var rotate = spin.gameObject.AddComponent<Panel_RotateCharacters3D>();
        rotate.UI_Element = spin;
        rotate.ElementToSpin = Obj("Characters3D", content).transform;
        page.CharacterSprites = Enumerable.Range(0, 4).Select(i => Add<SpriteRenderer>("CharacterSprite_" + i, rotate.ElementToSpin)).ToArray();
        page.FullCharacterSlotPanel = Obj("FullCharacterSlotPanel", content).GetComponent<RectTransform>();
        page.EmptyCharacterSlotPanel = Obj("EmptyCharacterSlotPanel", content, false).GetComponent<RectTransform>();
        Stats(page.gameObject, page.FullCharacterSlotPanel);
    }

    static void DetailParts(Page_Characters_CharacterDetail page, Transform content)
    {
        var stats = Obj("CharacterStats", content);
        page.CurrentCharacterStatsPanel = Stats(stats, stats.transform);
        var panels = new RectTransform[3];
        var images = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            panels[i] = Obj("EvolutionPanel" + (i + 1), content).GetComponent<RectTransform>();
            images[i] = Add<Image>("EvolutionLevel" + (i + 1), panels[i]);
        }
        (page.EvolutionPanel1, page.EvolutionPanel2, page.EvolutionPanel3) = (panels[0], panels[1], panels[2]);
        (page.EvolutionLevel1, page.EvolutionLevel2, page.EvolutionLevel3) = (images[0], images[1], images[2]);
        page.EnhanceButton = Add<Button>("Button_Enhance", content);
        page.EvolveButton = Add<Button>("Button_Evolve", content);
        page.EvolveButtonCanvasGroup = page.EvolveButton.gameObject.AddComponent<CanvasGroup>();
        page.SocketButton = Add<Button>("Button_Socket", content);
        page.ListRarityStars = Add<List_RarityStars>("ListRarityStars", content);
        page.ListRarityStars.RarityTransforms = Enumerable.Range(0, 6).Select(i => Obj("Star_" + i, page.ListRarityStars.transform).transform).ToArray();
        page.RarityBackgrounds = Enumerable.Range(0, 7).Select(i => new Sprite { name = "rarity_background_" + i }).ToArray();
        page.StatPanelBackgrounds = Enumerable.Range(0, 7).Select(i => new Sprite { name = "stat_panel_background_" + i }).ToArray();
        page.RarityBackground = Add<Image>("RarityBackground", content);
        page.StatPanelBackground = Add<Image>("StatPanelBackground", content);
    }

    static void OptionsParts(Transform content)
    {
        var sound = Add<Toggle>("Toggle_Sound", content);
        sound.gameObject.AddComponent<Toggle_Sound>().ToggleElement = sound;
        var music = Add<Toggle>("Toggle_Music", content);
        music.gameObject.AddComponent<Toggle_Music>().ToggleElement = music;
    }

    /// <summary>A Panel_CharacterStats on host with its images and texts (Text_Name, Text_Level, Text_Attack,
    /// Text_Defence, Text_Health, Text_SkillLevel) under parent.</summary>
    public static Panel_CharacterStats Stats(GameObject host, Transform parent)
    {
        var stats = host.AddComponent<Panel_CharacterStats>();
        Set(stats, "_characterIconSprite", Add<Image>("Image_Icon", parent));
        Set(stats, "_characterFullSprite", Add<Image>("Image_Full", parent));
        Set(stats, "_colourTypeSprite", Add<Image>("Image_Colour", parent));
        foreach (var (field, name) in new[] { ("_textCharacterName", "Text_Name"), ("_textLevelValue", "Text_Level"), ("_textAttackValue", "Text_Attack"),
            ("_textDefenceValue", "Text_Defence"), ("_textHealthValue", "Text_Health"), ("_textSkillLevelValue", "Text_SkillLevel") })
            Set(stats, field, Add<TextMeshProUGUI>(name, parent));
        return stats;
    }

    /// <summary>A quest list entry on go (a scene object or a prefab): Text_Name, Text_Stats, the cleared folder,
    /// four element counts and the energy cost.</summary>
    public static ListItem_Quest QuestItem(GameObject go)
    {
        go.AddComponent<Button>();
        Add<TextMeshProUGUI>("Text_Name", go.transform);
        Add<TextMeshProUGUI>("Text_Stats", go.transform);
        var folder = Obj("FolderQuestCleared", go.transform, false).transform;
        var elements = Enumerable.Range(0, 4).Select(i => Add<TextMeshProUGUI>("QuestMonsterElement_" + i, go.transform)).ToArray();
        var cost = Add<TextMeshProUGUI>("EnergyCostText", go.transform);
        var item = go.AddComponent<ListItem_Quest>();
        item.FolderQuestCleared = folder;
        item.QuestMonsterElements = elements;
        item.EnergyCostText = cost;
        return item;
    }
}
