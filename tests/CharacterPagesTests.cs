/*
 * Four xunit facts drive the character menu through CharacterPagesScene. Each one boots a fresh
 * scene and calls the same handlers a tap would. It runs Host for a span of seconds before each
 * check, then reads labels, sprites, interactable flags, Reg.Instance state and the written save.
 * The first fact follows one character list through four modes: detail, socket base, socket
 * material and enhance. The others edit progression before opening a page, swap team slots, or
 * compare the energy a quest start takes with the cost the quest list showed. Every fact ends by
 * asserting that Host.Errors is empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterPagesTests
{
    /// <summary>
    /// Turns a list item's rarity stars into their active flags, in transform order, so a rarity
    /// can be compared as a bool pattern.
    /// </summary>
    static bool[] Stars(ListItem_Character item) => item.ListRarityStars.RarityTransforms.Select(t => t.gameObject.activeSelf).ToArray();

    [Fact]
    public void CharacterListShowsOwnedCharactersAndRoutesTapsByMode()
    {
        var s = CharacterPagesScene.Boot();
        s.Open(s.Menu.Page_Characters_Home);

        // One item per owned character, with level label, stars and the in-use banner of team members.
        Assert.Equal(17, s.ListItems.Count);
        var fireCap = s.ListItem("Fire Cap");
        // A level below the maximum shows "Lv." in a smaller size inside a white color tag, with
        // the number after it as plain text.
        Assert.Equal("<color=white><size=19>Lv.</size>1</color>", fireCap.TextLevel.text);
        Assert.Equal(new[] { false, false, true, false, false, false }, Stars(fireCap));
        Assert.True(fireCap.InUseBannerImage.gameObject.activeSelf);
        var rito = s.ListItem("Rito");
        Assert.False(rito.InUseBannerImage.gameObject.activeSelf);
        var evolver = s.ListItem("Red Evolver");
        // At max level the label is replaced by a yellow "Max Level" text, and every star is lit.
        Assert.Equal("<size=24><color=#FFED00FF>Max Level</color></size>", evolver.TextLevel.text);
        Assert.All(Stars(evolver), Assert.True);

        // Detail mode: the tap opens the character's detail page. (Team switch mode: see the team test.)
        fireCap.Button_IconClicked();
        // The wait lets the navigation finish before CurrentNavigationPageOpen and the detail
        // panel are read.
        Host.Run(1.2f);
        Assert.Equal(s.Menu.Page_Characters_CharacterDetail, Reg.Instance.CurrentNavigationPageOpen);
        Assert.Equal("Fire Cap", CharacterPagesScene.Stat(s.Detail.CurrentCharacterStatsPanel, "_textCharacterName"));

        // Lab base: the socket button's list hands the tapped character to the socket page.
        s.SocketButton.OnClick_LoadCharacterView();
        Host.Run(1.5f);
        // The socket-base list still offers all 17 owned characters.
        Assert.Equal(17, s.ListItems.Count);
        s.ListItem("Fire Cap").Button_IconClicked();
        Host.Run(1.2f);
        Assert.Equal(s.Menu.Page_Lab_SocketCharacter, Reg.Instance.CurrentNavigationPageOpen);
        Assert.Equal("Fire Cap", s.Socket.TextCurrentCharacterName.text);

        // Lab material: the socket page filters out the base and every save key that is no socket stone.
        s.Socket.OnClick_PickMaterial();
        Host.Run(1.2f);
        // The icons are sorted because only the set of stones offered is asserted, not their order
        // in the list.
        Assert.Equal(new[] { "character_icon_133", "character_icon_134", "character_icon_135", "character_icon_136" }, s.ListIcons.OrderBy(n => n));
        s.ListItem("Socket of Attack").Button_IconClicked();
        Host.Run(1.2f);
        Assert.Equal(s.Menu.Page_Lab_SocketCharacter, Reg.Instance.CurrentNavigationPageOpen);
        // The picked stone fills the first material slot, and the fuse button becomes interactable
        // once a material is set.
        Assert.Equal("character_icon_133", s.Socket.MaterialSlotParentFolder.GetChild(0).GetComponent<ListItem_MaterialSlot>().MaterialSprite.sprite.name);
        Assert.True(s.Socket.ButtonEnhance.interactable);

        // The enhance button's list leaves out the material classes.
        s.EnhanceButton.OnClick_LoadCharacterView();
        Host.Run(1.5f);
        // Unlike the stone list, this one is compared in list order, so its ordering is part of
        // what is asserted.
        Assert.Equal(new[] { "character_icon_0", "character_icon_2", "character_icon_4", "character_icon_6" }, s.ListIcons);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DetailPageShowsStatsSkillsAndEvolutionChain()
    {
        var s = CharacterPagesScene.Boot();
        var all = DatabaseManager.Instance.GetAllCharacters();
        // The Fire Cap progression record is edited before any page opens, so the detail page
        // builds its labels from these values.
        var fireCap = Reg.Instance.CharacterProgression.First(p => p.CharacterID == all.First(c => c.Name == "Fire Cap").CharacterID);
        fireCap.ExperienceGained = 1000;
        fireCap.NumberOfSocketsUsed = 3;
        fireCap.AttackSocketPower = 30;
        fireCap.DefenceSocketPower = 15;
        fireCap.HealthSocketPower = 20;
        fireCap.SkillLevel = 2;
        // Owning Fire Cap Resonator puts the evolved form in the list for the final-form checks
        // below.
        Reg.Instance.AddCharacterToProgressSave(all.First(c => c.Name == "Fire Cap Resonator").CharacterID, 0);

        s.Open(s.Menu.Page_Characters_Home);
        s.ListItem("Fire Cap").Button_IconClicked();
        Host.Run(1.2f);
        var d = s.Detail;
        // Each stat label reads "base+socket power", e.g. attack "439+30" with AttackSocketPower
        // 30. Lv.4 is the level shown for 1000 experience, and "3/11" starts with the 3 sockets
        // used.
        Assert.Equal(new[] { "Fire Cap", "Lv.4", "439+30", "165+15", "493+20", "Skill Lv.2", "Type: Attack", "Tiny Explosion", "Small damage to all enemies", "Tiny Flame", "Small Red damage to one enemy", "3/11" },
            new[] { "_textCharacterName", "_textLevelValue", "_textAttackValue", "_textDefenceValue", "_textHealthValue", "_textSkillLevelValue", "_textCharacterClass", "_textPSkillTitle", "_textPSkillDescription", "_textGSkillTitle", "_textGSkillDescription", "_socketsUsedCount" }
                .Select(f => CharacterPagesScene.Stat(d.CurrentCharacterStatsPanel, f)));
        Assert.Equal("RarityBackground_0", d.RarityBackground.sprite.name);
        // The chain: this base form, then its next form; there is no third.
        Assert.Equal(new[] { "character_icon_0", "character_icon_1" }, new[] { d.EvolutionLevel1.sprite.name, d.EvolutionLevel2.sprite.name });
        Assert.False(d.EvolutionPanel3.gameObject.activeSelf);
        // An ordinary base form has all three actions available.
        Assert.True(d.EvolveButton.interactable && d.EnhanceButton.interactable && d.SocketButton.interactable);

        // A material can't be enhanced, socketed or evolved, and shows no chain.
        s.Open(s.Menu.Page_Characters_Home);
        s.ListItem("Red Evolver").Button_IconClicked();
        Host.Run(1.2f);
        Assert.Equal("Red Evolver", CharacterPagesScene.Stat(d.CurrentCharacterStatsPanel, "_textCharacterName"));
        Assert.False(d.EvolveButton.interactable || d.EnhanceButton.interactable || d.SocketButton.interactable);
        Assert.False(d.EvolutionPanel1.gameObject.activeSelf || d.EvolutionPanel2.gameObject.activeSelf || d.EvolutionPanel3.gameObject.activeSelf);

        // A final form can't evolve; its chain starts at the form it came from.
        s.Open(s.Menu.Page_Characters_Home);
        s.ListItem("Fire Cap Resonator").Button_IconClicked();
        Host.Run(1.2f);
        Assert.False(d.EvolveButton.interactable);
        // Besides being non-interactable, the evolve button is dimmed to alpha 0.4 through its
        // canvas group.
        Assert.Equal(0.4f, d.EvolveButtonCanvasGroup.alpha);
        Assert.True(d.EnhanceButton.interactable && d.SocketButton.interactable);
        Assert.Equal(new[] { "character_icon_0", "character_icon_1" }, new[] { d.EvolutionLevel1.sprite.name, d.EvolutionLevel2.sprite.name });
        Assert.True(d.EvolutionPanel1.gameObject.activeSelf && d.EvolutionPanel2.gameObject.activeSelf);
        Assert.False(d.EvolutionPanel3.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TeamSlotTakesThePickedCharacterAndSaves()
    {
        var s = CharacterPagesScene.Boot();
        s.Open(s.Menu.Panel_Battle_SelectTeam);
        // Party 1 is the first child carrying ListItem_Team, and its children are the team slots.
        var party1 = s.Teams.transform.Cast<Transform>().First(t => t.GetComponent<ListItem_Team>() != null);
        var slots = party1.Cast<Transform>().Select(t => t.GetComponent<ListItem_TeamSlot>()).ToArray();
        // An empty slot is recognised by its inactive details folder and returns null, so empty
        // slots compare as null in the arrays.
        string Name(int slot) => slots[slot].CharacterDetailsFolder.gameObject.activeSelf ? CharacterPagesScene.Stat(slots[slot].CharacterDetailsFolder, "_textCharacterName") : null;
        // Runs one full switch: tap the slot, wait for the list, tap the character, require the
        // modal, confirm, and check that the team panel is open again.
        void Pick(int slot, string character)
        {
            slots[slot].ClickedTeamListSlot();
            Host.Run(1.2f);
            s.ListItem(character).Button_IconClicked();
            Assert.True(s.SwitchModal.gameObject.activeSelf);
            s.SwitchModal.ConfirmCharacterSwitch();
            Host.Run(1.2f);
            Assert.Equal(s.Menu.Panel_Battle_SelectTeam, Reg.Instance.CurrentNavigationPageOpen);
        }
        Assert.Equal(new[] { "Fire Cap", "Revitalized Morris", "Digital Dragon", null }, Enumerable.Range(0, 4).Select(Name));

        // Rito takes the leader's slot; the modal showed the one it replaces.
        Pick(0, "Rito");
        // The modal's stats panel is still read after the switch and names Fire Cap, the character
        // that was replaced.
        Assert.Equal("Fire Cap", CharacterPagesScene.Stat(s.SwitchModal.CurrentCharacterStatsPanel, "_textCharacterName"));
        // Revitalized Morris, already in the party, moves to the empty fourth slot instead of standing twice.
        Pick(3, "Revitalized Morris");
        Assert.Equal(new[] { "Rito", null, "Digital Dragon", "Revitalized Morris" }, Enumerable.Range(0, 4).Select(Name));
        // Sums one stat over the filled slots, splitting each "base+socket" label on '+' and
        // adding both parts, e.g. "439+30" counts as 469.
        int Total(string field) => slots.Where(t => t.CharacterDetailsFolder.gameObject.activeSelf)
            .Sum(t => CharacterPagesScene.Stat(t.CharacterDetailsFolder, field).Split('+').Sum(int.Parse));
        Assert.Equal(Total("_textHealthValue").ToString(), s.Teams.Attribute_Health.text);
        Assert.Equal(Total("_textAttackValue").ToString(), s.Teams.Attribute_Attack.text);
        Assert.Equal(Total("_textDefenceValue").ToString(), s.Teams.Attribute_Defence.text);

        // Party 1 can't be cleared; party 2 can, but being empty can't start.
        var clear = s.Teams.ButtonClearTeamCanvasGroup.GetComponent<Button>();
        var start = s.Teams.ButtonStartLevelButtonCanvasGroup.GetComponent<Button>();
        Assert.False(clear.interactable);
        s.Teams.Button_ArrowRight();
        // Paging between parties needs a shorter wait than a page change.
        Host.Run(0.6f);
        Assert.Equal("Party 2/6", s.Teams.PageNumber.text);
        Assert.True(clear.interactable);
        Assert.False(start.interactable);
        s.Teams.Button_ArrowLeft();
        Host.Run(0.6f);
        Assert.False(clear.interactable);
        // Party 1 has members, so it can start but not be cleared.
        Assert.True(start.interactable);
        Assert.Empty(Host.Errors);

        // The team is checked as written to the save, not only as shown on screen.
        var saved = CharacterPagesScene.ReadSave();
        var all = DatabaseManager.Instance.GetAllCharacters();
        // Each saved slot is traced from its save key to a progression record, then by CharacterID
        // to a name. Slot 1 is missing because it was emptied when Morris moved.
        Assert.Equal(new[] { "0:Rito", "2:Digital Dragon", "3:Revitalized Morris" }, saved.CharacterTeams.Where(t => t.TeamID == 0).OrderBy(t => t.SlotID)
            .Select(t => t.SlotID + ":" + all.First(c => c.CharacterID == saved.CharacterProgression.First(p => p.CharacterSaveKey == t.CharacterSaveKey).CharacterID).Name));
    }

    [Fact]
    public void BeginMissionChargesWhatTheQuestListShowed()
    {
        var s = CharacterPagesScene.Boot();
        ListItem_Quest[] QuestsShown() => s.Quests.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<ListItem_Quest>()).ToArray();
        // Opens the campaign list fresh on each call and taps the first campaign, so the quest
        // list is rebuilt from current progression and energy.
        ListItem_Quest[] OpenQuests()
        {
            s.Open(s.Menu.Page_Battle_CampaignList);
            var campaign = s.Campaigns.transform.GetChild(0).GetComponent<ListItem_Campaign>();
            campaign.Button_OnClick();
            Host.Run(1.5f);
            Assert.Equal(s.Menu.Panel_Battle_QuestList, Reg.Instance.CurrentNavigationPageOpen);
            return QuestsShown();
        }
        // Taps the quest, expects the team panel, begins the mission and expects GameScene to be
        // loaded.
        void Begin(ListItem_Quest quest)
        {
            quest.Button_OnClick();
            Host.Run(1.5f);
            Assert.Equal(s.Menu.Panel_Battle_SelectTeam, Reg.Instance.CurrentNavigationPageOpen);
            s.Menu.OnClick_BeginMission();
            Host.Run(0.5f);
            Assert.Equal("GameScene", Host.LoadedScene);
        }

        // First attempt: shown free, started free.
        var quests = OpenQuests();
        Assert.Equal("1. The Entrance", CharacterPagesScene.Text(s.Campaigns.transform.GetChild(0), "Text_Name"));
        Assert.Equal("Missions Completed: 0 of 3", CharacterPagesScene.Text(s.Campaigns.transform.GetChild(0), "Text_Stats"));
        Assert.Single(quests);
        Assert.Equal("1-1. The First Steps", CharacterPagesScene.Text(quests[0], "Text_Name"));
        Assert.Equal("Energy: Free", quests[0].EnergyCostText.text);
        Begin(quests[0]);
        var campaignModel = Reg.Instance.CurrentCampaign;
        Assert.Equal("The Entrance", campaignModel.Name);
        Assert.Equal("The First Steps", Reg.Instance.CurrentQuest.Name);
        // Energy reads 10 after a start shown as free, tying the charge to the label.
        Assert.Equal(10, Reg.Instance.PlayerAccountProgression.CurrentEnergy);

        // Cleared, back in the menu: the replay is shown at its cost, and with less energy it opens the prism modal.
        Reg.Instance.AddQuestToProgressSave(Reg.Instance.CurrentQuest.QuestSaveKey);
        Reg.Instance.Save();
        GameController.Instance.QuitToMenu();
        Host.Run(1f);
        // 2 is below the replay cost of 3, which the next list must show.
        Reg.Instance.PlayerAccountProgression.CurrentEnergy = 2;
        quests = OpenQuests();
        // The cleared quest comes first, in red because 2 < 3, and a second quest now shows as
        // free.
        Assert.Equal(new[] { "<color=red><b>Energy: 3</b></color>", "Energy: Free" }, quests.Select(q => q.EnergyCostText.text));
        quests[0].Button_OnClick();
        Host.Run(1.5f);
        // Too little energy opens the prism modal instead of the team panel, and no energy is
        // taken.
        Assert.True(s.SpendPrism.gameObject.activeSelf);
        Assert.Equal(s.Menu.Panel_Battle_QuestList, Reg.Instance.CurrentNavigationPageOpen);
        Assert.Equal(2, Reg.Instance.PlayerAccountProgression.CurrentEnergy);

        s.SpendPrism.OnClick_ClosePanel();
        // With 5 energy the replay starts and 5 − 3 leaves 2, the same in memory and in the save.
        Reg.Instance.PlayerAccountProgression.CurrentEnergy = 5;
        Begin(quests[0]);
        Assert.Equal(2, Reg.Instance.PlayerAccountProgression.CurrentEnergy);
        Assert.Empty(Host.Errors);
        Assert.Equal(2, CharacterPagesScene.ReadSave().PlayerAccountProgression.CurrentEnergy);
    }
}
