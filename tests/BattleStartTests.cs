/*
 * Drives a booted battle scene through Host frames in xUnit and checks what the battle has done by
 * reading Reg, the scene objects and Host.Errors. The first test writes a two-member team into the
 * save before entering, then checks the team panel, the shared health pool, the cutscene lock and
 * the first floor's enemies. The second test switches the ball spawner on over an empty board and
 * records how the ball count grows. The third test lays out a fixed 6x6 board and releases lines
 * on it, then checks what is destroyed, what is queued, the previews shown and the balls refilled.
 */
using System;
using System.Collections.Generic;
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
        // Maps a character name to the save key of the progression entry whose database record has
        // that name; First throws if either lookup finds nothing, so each name must be both in the
        // database and in the loaded progression.
        Guid Key(string name) => reg.CharacterProgression.First(p => characters.First(c => c.CharacterID == p.CharacterID).Name == name).CharacterSaveKey;
        reg.CharacterTeams.Add(new Reg.CharacterTeam { TeamID = 1, SlotID = 0, CharacterSaveKey = Key("Digital Dragon") });
        reg.CharacterTeams.Add(new Reg.CharacterTeam { TeamID = 1, SlotID = 1, CharacterSaveKey = Key("Fire Cap") });
        // Both slots are saved before the battle is entered, and the assertions below expect them
        // back in slot order: SlotID 0 first, then SlotID 1.
        reg.Save();

        BattleScene.EnterFromMenu(1, 3, 1);
        var team = reg.CurrentGameTeamCharacters;
        // Icons are compared by sprite name, "character_icon_" plus the character's SpriteIndex,
        // in team order.
        Assert.Equal(new[] { "Digital Dragon", "Fire Cap" }.Select(n => "character_icon_" + characters.First(c => c.Name == n).SpriteIndex),
            team.Select(p => p.CharacterIcon.sprite.name));
        Assert.All(team, p => Assert.Same(BattleScene.UI.PlayerTeamPanel, p.transform.parent));
        // Only the first member's stats panel is switched on.
        Assert.True(team[0].StatsPanel.gameObject.activeSelf);
        Assert.False(team[1].StatsPanel.gameObject.activeSelf);
        // The team shares one health pool: its maximum is the sum of each member's health
        // attribute, and the battle starts at that maximum.
        Assert.Equal(team.Sum(p => p.GetHealthAttribute()), reg.MaxPlayerHealth);
        Assert.True(reg.MaxPlayerHealth > 0);
        Assert.Equal(reg.MaxPlayerHealth, reg.CurrentPlayerHealth);
        var bar = BattleScene.Health.GetComponent<EnergyBar>();
        Assert.Equal(new[] { reg.MaxPlayerHealth, reg.MaxPlayerHealth }, new[] { bar.valueMax, bar.valueCurrent });
        // The cutscene flag stays true until the intro has run.
        Assert.True(reg.PlayingCutscene);

        BattleScene.RunIntro();
        Assert.False(BattleScene.UI.LevelIntroPanel.gameObject.activeSelf);
        Assert.Equal("1/3", BattleScene.UI.BattleCircleStartAlertText.text);
        // Quest 3, floor 1: three enemies with 3, 2 and 2 turns, in the three-enemy places.
        var enemies = BattleScene.Enemies;
        // The scene holds a fourth enemy slot, but only the first three belong to this room; the
        // fourth stays inactive.
        Assert.Equal(enemies.Take(3), reg.CurrentRoomEnemies);
        Assert.Equal(new[] { true, true, true, false }, enemies.Select(e => e.gameObject.activeSelf));
        Assert.Equal(new[] { "3", "2", "2" }, enemies.Take(3).Select(e => e.TurnsTextMesh.text));
        // Enemies take the three-enemy points in order, so enemy i stands at point i.
        Assert.Equal(BattleScene.Area.EnemyPositionPoints_ThreeEnemies.Select(p => p.position), enemies.Take(3).Select(e => e.transform.position));
        Assert.All(enemies.Take(3), e => Assert.Equal(100, e.GetComponent<TrackHealth>().HealthBar.valueCurrent));
        Assert.All(enemies.Take(3), e => Assert.Equal(e.GetHealthAttribute(), e.GetCurrentHealth()));
        Assert.Equal("character_sprite_" + characters.First(c => c.CharacterID == new Guid("376df9c8-10c1-415c-942b-b2dfb489c788")).SpriteIndex,
            enemies[1].EnemySprite.sprite.name);
        // Input is open.
        Assert.False(reg.PlayingCutscene);
        Assert.True(BattleScene.UI.Button_SkipTurn.gameObject.activeSelf);
        // Nothing was logged as an error through the whole run.
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SpawnerFillsTheBoardInGroupsOfAtMostSixOnlyWhileEnabled()
    {
        Reg reg = BattleScene.Boot();
        BattleScene.EnterFromMenu(1, 1, 0);
        // The spawner is off before the intro, so the board must stay empty until it is switched
        // on.
        reg.BallSpawnerEnabled = false;
        BattleScene.RunIntro();
        Assert.Empty(BattleScene.Balls());
        Assert.Equal(0, reg.NumberOfBalls);

        // Turned on, the first fill goes on in groups of six, 0.3 s apart, up to 36.
        reg.BallSpawnerEnabled = true;
        // Only changes in the ball count are recorded, so the list reads as the steps of the fill;
        // each step here must add exactly six.
        var counts = new List<int> { 0 };
        for (int i = 0; i < 180; i++)
        {
            Host.Frame();
            int n = BattleScene.Balls().Count;
            if (n != counts.Last()) counts.Add(n);
        }
        Assert.Equal(new[] { 0, 6, 12, 18, 24, 30, 36 }, counts);
        Assert.Equal(36, reg.NumberOfBalls);
        // Every spawned ball is interactable, has a non-negative type and starts at a height of 3
        // or above.
        Assert.All(BattleScene.Balls(), b => Assert.True(b.IsInteractable() && b.transform.position.y >= 3 && b.GetBallType() >= 0));

        // A full board takes no wave.
        BattleScene.Game.CreateNewBallWave();
        Assert.Equal(36, BattleScene.Balls().Count);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReleasedLineDestroysItsBallsQueuesAnAttackAndSpawnsAWave()
    {
        Reg reg = BattleScene.Boot();
        BattleScene.EnterFromMenu(1, 1, 0);
        reg.BallSpawnerEnabled = false;
        BattleScene.RunIntro();
        // Each string is one row, with one digit per column giving a ball colour; b[row, col]
        // returns the ball placed in that cell.
        var b = BattleScene.PlaceBoard("000012", "120312", "444444", "123123", "231231", "312312");
        reg.BallSpawnerEnabled = true;
        // The board is already full, so this run adds nothing, as the count of 36 below confirms.
        Host.Run(0.4f);
        var ui = BattleScene.UI;

        // One ball alone destroys nothing.
        BattleScene.Line((5, 0));
        Host.Run(1f);
        Assert.Equal(36, BattleScene.Balls().Count);
        Assert.Empty(reg.AttackQueue);
        Assert.False(reg.RoundCountdownActive);

        // (0,3) lies behind (0,2) and (1,1) is another colour: neither joins (nor does (0,2)).
        BattleScene.Line((0, 0), (0, 1), (0, 3), (1, 1), (1, 2));
        // Releasing a line that destroys balls starts the round countdown, shows its timer and
        // hides the skip button.
        Assert.True(reg.RoundCountdownActive);
        Assert.True(ui.RoundCountdownTimerFolder.gameObject.activeSelf);
        Assert.False(ui.Button_SkipTurn.gameObject.activeSelf);
        Host.Run(1f);
        // A cell counts as held when some ball sits exactly on that cell's position.
        bool Held(int row, int col) => BattleScene.Balls().Any(x => x.transform.position.Equals(BattleScene.Cell(row, col)));
        Assert.Equal(new[] { false, false, false, true, true, true },
            new[] { Held(0, 0), Held(0, 1), Held(1, 2), Held(0, 2), Held(0, 3), Held(1, 1) });
        var attack = Assert.Single(reg.AttackQueue);
        // Worked example: (0,0), (0,1) and (1,2) are all '0', so the attack records colour 0 with
        // 3 gems cleared, from attacker 0.
        Assert.Equal((Constants.AttackTypes.RegularAttack, 0, 3, 0), (attack.AttackType, attack.GemColour, attack.NumberOfGemsCleared, attack.AttackerCharacerID));
        // The leader (Fire Cap) is red, so the red line shows the colour bonus.
        string[] Previews() => ui.AttackQueueCompactFolderPanel.Cast<Transform>().Select(t => t.GetComponent<AttackQueueItem_Compact>())
            .Where(p => p != null && p.gameObject.activeSelf).Select(p => p.AttackTypeText.text).ToArray();
        Assert.Equal(new[] { "Color Bonus!" }, Previews());
        // Back in the pool, the three balls come out again as the spawner's new wave, which tops the board up.
        Assert.Equal(36, reg.NumberOfBalls);
        // Balls at a height of 3 or above are the new wave. Matching them to the destroyed balls
        // by instance ID shows that the same objects came back out.
        var wave = BattleScene.Balls().Where(x => x.transform.position.y >= 3);
        Assert.Equal(new[] { b[0, 0], b[0, 1], b[1, 2] }.OrderBy(x => x.GetInstanceID()), wave.OrderBy(x => x.GetInstanceID()));

        // Six hearts: a heal is queued and a skill ball is left where the line ended.
        BattleScene.Line((2, 0), (2, 1), (2, 2), (2, 3), (2, 4), (2, 5));
        Host.Run(1f);
        // Queued attacks keep their order of arrival, and the previews list them in the same
        // order.
        Assert.Equal(new[] { Constants.AttackTypes.RegularAttack, Constants.AttackTypes.HealGem }, reg.AttackQueue.Select(a => a.AttackType));
        Assert.Equal(new[] { "Color Bonus!", "Heal" }, Previews());
        var skill = Assert.Single(BattleScene.Balls(), x => x.IsSkillBall());
        Assert.Equal(BattleScene.Cell(2, 5), skill.transform.position);
        Assert.Equal(36, reg.NumberOfBalls);
        // NumberOfBalls stays at 36 while the scene holds 37 balls, so the skill ball left at
        // (2,5) is not part of that count.
        Assert.Equal(37, BattleScene.Balls().Count);
        Assert.Empty(Host.Errors);
    }
}
