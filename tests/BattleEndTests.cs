using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Level won, player dies, pause; on the battle scene of tests/BattleScene.cs.</summary>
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
        reg.NumberOfPlayerTurnsUsed = reg.CurrentQuest.MaxNumberOfTurnsForReward + 1; // one over: the turns chest stays shut
        reg.ContinueUsed = true; // the no-continue chest stays shut
        Host.SeedRandom(1); // all three chests roll bits
        // The last floor beaten: the round's end check calls this (GameScene_InterfaceManager.TryEndCurrentBattleRound).
        typeof(GameScene_InterfaceManager).GetMethod("LevelCompleteSequence", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(BattleScene.UI, null);
        var page = BattleScene.LevelWon;
        Host.Run(13);
        Assert.True(page.ModalClearReward.interactable); // the first clear waits for its tap
        page.OnClick_ClearFirstClearModel();
        Host.Run(2);
        Assert.True(page.SpecialRewardNextButton.gameObject.activeSelf);
        Assert.Equal(new[] { "BitIcon", null, null }, page.UnlockRewardIcon.Select(i => i.gameObject.activeSelf ? i.sprite.name : null));
        // 1720 bits, then 30% (rank 1) more for each opened chest that rolled bits: the clear chest alone.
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

    // One health left, then skipped turns until an enemy's attack takes it (quest 1-3, floor 1: turns 3, 2, 2).
    static void Die(Reg reg)
    {
        reg.CurrentPlayerHealth = 1;
        for (int i = 0; i < 40 && !BattleScene.UI.LevelFailedPanel.gameObject.activeSelf; i++)
        {
            if (BattleScene.UI.Button_SkipTurn.gameObject.activeSelf) BattleScene.UI.OnClick_SkippedTurn();
            Host.Run(0.5f);
        }
    }

    [Fact]
    public void AtZeroHealthTheFailedPanelOffersAPaidContinueARestartAndTheMenu()
    {
        Reg reg = EnterQuest();
        var ui = BattleScene.UI;
        Die(reg);
        Assert.True(ui.LevelFailedPanel.gameObject.activeSelf);
        Assert.Equal(0, BattleScene.Health.GetComponent<EnergyBar>().valueCurrent);
        ui.OnClick_GameOver_Continue();
        Host.Run(1);
        Assert.False(ui.LevelFailedPanel.gameObject.activeSelf);
        Assert.Equal("9", ui.TextPrismCurrency.text);
        Assert.Equal(reg.MaxPlayerHealth, reg.CurrentPlayerHealth);
        Assert.Equal(reg.MaxPlayerHealth, BattleScene.Health.GetComponent<EnergyBar>().valueCurrent);
        Assert.True(ui.Button_SkipTurn.gameObject.activeSelf); // a new round
        Assert.False(reg.PlayingCutscene);

        // No prism: the continue is dimmed and does nothing.
        reg.PlayerAccountProgression.PrismsAttained = 0;
        Die(reg);
        Assert.False(ui.LevelFailedContinueButton.interactable);
        ui.OnClick_GameOver_Continue();
        Host.Run(1);
        Assert.True(ui.LevelFailedPanel.gameObject.activeSelf);
        Assert.Equal(0, reg.CurrentPlayerHealth);

        var scenes = RecordScenes();
        ui.OnClick_GameOver_Restart();
        RunUntilScene(Constants.SceneNames.RestartScene);
        RunUntilScene(Constants.SceneNames.GameScene);
        Assert.Equal(new[] { Constants.SceneNames.RestartScene, Constants.SceneNames.GameScene }, scenes);
        Assert.Equal(9, reg.PlayerAccountProgression.PrismsAttained); // the spent prism was saved, the test's 0 was not
        BattleScene.RunIntro();
        Die(reg);
        BattleScene.UI.OnClick_GameOver_Quit();
        RunUntilScene(Constants.SceneNames.CharacterMenuScene);
        Assert.Equal(Constants.SceneNames.CharacterMenuScene, Host.LoadedScene);
        Assert.Empty(Host.Errors);
    }

    static readonly string[] Board = { "000111", "222333", "000000", "110000", "333444", "123412" };

    [Fact]
    public void OptionsPauseTweensBallsAndInputAndRestartOrQuitOnlyAfterConfirming()
    {
        Reg reg = EnterQuest();
        var ui = BattleScene.UI;
        var balls = BattleScene.PlaceBoard(Board);
        BattleScene.Line((0, 0), (0, 1), (0, 2)); // the round's countdown starts
        Assert.Single(reg.AttackQueue);
        Host.Run(1.2f);
        int countdown = reg.CurrentRoundCountdownTime;
        ui.OnClick_Options_Appear();
        Host.Run(2);
        Assert.True(ui.OptionsPanelCanvasGroup.gameObject.activeSelf);
        Assert.Equal(countdown, reg.CurrentRoundCountdownTime);
        Assert.Equal(RigidbodyType2D.Static, balls[1, 0].GetComponent<Rigidbody2D>().bodyType);
        BattleScene.Line((1, 0), (1, 1), (1, 2)); // no line while paused
        Assert.Single(reg.AttackQueue);
        Assert.Empty(reg.CurrentBallsInLine);

        ui.OnClick_Options_Hide();
        Host.Run(1.5f);
        Assert.False(ui.OptionsPanelCanvasGroup.gameObject.activeSelf);
        Assert.True(reg.CurrentRoundCountdownTime < countdown);
        Assert.Equal(RigidbodyType2D.Dynamic, balls[1, 0].GetComponent<Rigidbody2D>().bodyType);

        // Restart asks first; the restarted battle takes input again.
        ui.OnClick_Options_Appear();
        ui.OnClick_Options_Restart();
        Host.Run(0.5f);
        Assert.True(ui.Panel_ConfirmationWindow.gameObject.activeSelf);
        Assert.Equal("Are you sure you want to restart? Current progress will be lost.", ui.Panel_ConfirmationWindow.ConfirmationMessage.text);
        var scenes = RecordScenes();
        ui.Panel_ConfirmationWindow.OnConfirmButtonClick();
        RunUntilScene(Constants.SceneNames.RestartScene);
        RunUntilScene(Constants.SceneNames.GameScene);
        Assert.Equal(new[] { Constants.SceneNames.RestartScene, Constants.SceneNames.GameScene }, scenes);
        reg.BallSpawnerEnabled = false;
        BattleScene.RunIntro();
        BattleScene.PlaceBoard(Board);
        BattleScene.Line((1, 0), (1, 1), (1, 2));
        Assert.Single(reg.AttackQueue);

        // Quit asks first.
        BattleScene.UI.OnClick_Options_Appear();
        BattleScene.UI.OnClick_Options_Quit();
        Host.Run(0.5f);
        Assert.Equal("Are you sure you want to quit? Current progress will be lost.", BattleScene.UI.Panel_ConfirmationWindow.ConfirmationMessage.text);
        Assert.Equal(Constants.SceneNames.GameScene, Host.LoadedScene);
        BattleScene.UI.Panel_ConfirmationWindow.OnConfirmButtonClick();
        RunUntilScene(Constants.SceneNames.CharacterMenuScene);
        Assert.Equal(Constants.SceneNames.CharacterMenuScene, Host.LoadedScene);
        Assert.Empty(Host.Errors);
    }
}
