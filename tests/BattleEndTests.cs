using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Jobs 25-27: level won, player dies, pause; on the battle scene of tests/BattleScene.cs.</summary>
public class BattleEndTests
{
    // Starter profile, quest 1-3 with team 0, floor 1 placed; the spawner is left off so only the test draws Random.
    static Reg EnterQuest()
    {
        Reg reg = BattleScene.Boot();
        reg.ResetProperties();
        reg.Load();
        BattleScene.EnterFromMenu(1, 3, 0);
        reg.BallSpawnerEnabled = false;
        BattleScene.RunIntro();
        return reg;
    }

    static List<string> RecordScenes()
    {
        var scenes = new List<string>();
        Host.SceneLoaded += scenes.Add;
        return scenes;
    }

    static void RunUntilScene(string scene)
    {
        for (int i = 0; i < 120 && Host.LoadedScene != scene; i++) Host.Frame();
    }

    [Fact]
    public void BeatingTheLastFloorPaysTheQuestOpensTheEarnedChestsAndSaves()
    {
        Reg reg = EnterQuest();
        int bits = reg.PlayerAccountProgression.BitsAttained, owned = reg.CharacterProgression.Count;
        Guid quest = reg.CurrentQuest.QuestSaveKey;
        reg.NumberOfPlayerTurnsUsed = reg.CurrentQuest.MaxNumberOfTurnsForReward; // just within: the turns chest opens
        reg.ContinueUsed = true; // the no-continue chest stays shut
        Host.SeedRandom(7); // the chests roll bits, crate, bits
        // The last floor beaten: the round's end check calls this (GameScene_InterfaceManager.TryEndCurrentBattleRound).
        typeof(GameScene_InterfaceManager).GetMethod("LevelCompleteSequence", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(BattleScene.UI, null);
        var page = BattleScene.LevelWon;
        Host.Run(13);
        Assert.True(page.ModalClearReward.interactable); // the first clear waits for its tap
        page.OnClick_ClearFirstClearModel();
        Host.Run(2);
        Assert.True(page.SpecialRewardNextButton.gameObject.activeSelf);
        Assert.Equal(new[] { "BitIcon", "CrateIcon", null }, page.UnlockRewardIcon.Select(i => i.gameObject.activeSelf ? i.sprite.name : null));
        // 1720 bits and 30% (rank 1) for the cleared chest; the shut chest's bits are not earned.
        Assert.Equal("+2236", page.QuestRewardBitsAquired.text);

        page.OnClick_OpenRewardResultsScreen();
        Host.Run(8);
        var bar = page.PlayerExperienceBar.GetComponent<EnergyBar>();
        Assert.Equal(new[] { 81, 210, 324 }, new[] { bar.valueMin, bar.valueCurrent, bar.valueMax }); // 0 + 210 XP: rank 2
        Assert.Equal("Rank. 2", page.PlayerExperienceBar.CurrentLevelText.text);
        Assert.True(page.RankUpText.gameObject.activeSelf);
        var crateIcons = page.ListCrateRewards.transform.Cast<Transform>()
            .Select(t => t.GetComponent<ListItem_CrateReward>().UnlockedSpriteIcon).ToList();
        Assert.Equal(3, crateIcons.Count);
        Assert.All(crateIcons, i => Assert.True(i.gameObject.activeSelf));
        Assert.True(page.QuestRewardNextButton.gameObject.activeSelf);

        BattleScene.UI.OnClick_RewardsPanel_Quit();
        RunUntilScene(Constants.SceneNames.CharacterMenuScene);
        Assert.Equal(Constants.SceneNames.CharacterMenuScene, Host.LoadedScene);
        reg.ResetProperties();
        reg.Load();
        Assert.Equal(210, reg.PlayerAccountProgression.ExperienceGained);
        Assert.Equal(bits + 2236, reg.PlayerAccountProgression.BitsAttained);
        Assert.Equal(new[] { quest }, reg.QuestProgression.Select(q => q.QuestSaveKey));
        var characters = DatabaseManager.Instance.GetAllCharacters();
        Assert.Equal(crateIcons.Select(i => i.sprite.name), reg.CharacterProgression.Skip(owned)
            .Select(p => "character_icon_" + characters.First(c => c.CharacterID == p.CharacterID).SpriteIndex));
        Assert.Empty(Host.Errors);
    }
}
