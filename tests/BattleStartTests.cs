using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleStartTests
{
    [Fact]
    public void BattleStartsWithTheOpenTeamAtFullHealthAndFloorOneEnemiesInPlace()
    {
        Reg reg = BattleScene.Boot();
        reg.ResetProperties();
        reg.Load();
        // Team 1 in the save: Digital Dragon leads, Fire Cap second.
        var characters = DatabaseManager.Instance.GetAllCharacters();
        Guid Key(string name) => reg.CharacterProgression.First(p => characters.First(c => c.CharacterID == p.CharacterID).Name == name).CharacterSaveKey;
        reg.CharacterTeams.Add(new Reg.CharacterTeam { TeamID = 1, SlotID = 0, CharacterSaveKey = Key("Digital Dragon") });
        reg.CharacterTeams.Add(new Reg.CharacterTeam { TeamID = 1, SlotID = 1, CharacterSaveKey = Key("Fire Cap") });
        reg.Save();

        BattleScene.EnterFromMenu(1, 3, 1);
        var team = reg.CurrentGameTeamCharacters;
        Assert.Equal(new[] { "Digital Dragon", "Fire Cap" }.Select(n => "character_icon_" + characters.First(c => c.Name == n).SpriteIndex),
            team.Select(p => p.CharacterIcon.sprite.name));
        Assert.All(team, p => Assert.Same(BattleScene.UI.PlayerTeamPanel, p.transform.parent));
        Assert.True(team[0].StatsPanel.gameObject.activeSelf);
        Assert.False(team[1].StatsPanel.gameObject.activeSelf);
        Assert.Equal(team.Sum(p => p.GetHealthAttribute()), reg.MaxPlayerHealth);
        Assert.True(reg.MaxPlayerHealth > 0);
        Assert.Equal(reg.MaxPlayerHealth, reg.CurrentPlayerHealth);
        var bar = BattleScene.Health.GetComponent<EnergyBar>();
        Assert.Equal(new[] { reg.MaxPlayerHealth, reg.MaxPlayerHealth }, new[] { bar.valueMax, bar.valueCurrent });
        Assert.True(reg.PlayingCutscene);

        BattleScene.RunIntro();
        Assert.False(BattleScene.UI.LevelIntroPanel.gameObject.activeSelf);
        Assert.Equal("1/3", BattleScene.UI.BattleCircleStartAlertText.text);
        // Quest 3, floor 1: three enemies with 3, 2 and 2 turns, in the three-enemy places.
        var enemies = BattleScene.Enemies;
        Assert.Equal(enemies.Take(3), reg.CurrentRoomEnemies);
        Assert.Equal(new[] { true, true, true, false }, enemies.Select(e => e.gameObject.activeSelf));
        Assert.Equal(new[] { "3", "2", "2" }, enemies.Take(3).Select(e => e.TurnsTextMesh.text));
        Assert.Equal(BattleScene.Area.EnemyPositionPoints_ThreeEnemies.Select(p => p.position), enemies.Take(3).Select(e => e.transform.position));
        Assert.All(enemies.Take(3), e => Assert.Equal(100, e.GetComponent<TrackHealth>().HealthBar.valueCurrent));
        Assert.All(enemies.Take(3), e => Assert.Equal(e.GetHealthAttribute(), e.GetCurrentHealth()));
        Assert.Equal("character_sprite_" + characters.First(c => c.CharacterID == new Guid("376df9c8-10c1-415c-942b-b2dfb489c788")).SpriteIndex,
            enemies[1].EnemySprite.sprite.name);
        // Input is open.
        Assert.False(reg.PlayingCutscene);
        Assert.True(BattleScene.UI.Button_SkipTurn.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
