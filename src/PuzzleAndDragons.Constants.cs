/*
 * Holds the game's fixed identifiers and tuning values as compile-time constants, sorted into
 * nested static classes and a few enums. The scene controllers, for example, pass SceneNames
 * values to BootController.SwitchScene. Most groups are plain int or string constants, so a value
 * from one group is just an int or a string, and the compiler won't stop it being used where
 * another group's value is meant. Only the enums give typed names. Because every member is const,
 * its value is copied into each use at compile time, so a change takes effect only once the using
 * code is rebuilt.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Not static, so it can be instantiated, though it has no instance members; all access goes
/// through the nested types.
/// </summary>
public class Constants
{
    public static class AttackTypes
    {
        public const int RegularAttack = 0;
        public const int SkillGemAttack = 1;
        public const int HealGem = 2;
    }
    public static class Attributes
    {
        /// <summary>
        /// All is -1, outside the 0 to 6 used by the single attributes, so it never equals any of
        /// them.
        /// </summary>
        public const int All = -1;
        public const int Health = 0;
        public const int Attack = 1;
        public const int Defence = 2;
        /// <summary>
        /// The bonus attributes follow Health, Attack and Defence in the same order, each 3 above
        /// its base: BonusAttack 4 is Attack 1 plus 3.
        /// </summary>
        public const int BonusHealth = 3;
        public const int BonusAttack = 4;
        public const int BonusDefence = 5;
        public const int SkillLevel = 6;
    }
    public static class BalancingNumbers
    {
        /// <summary>
        /// A width of 800 and a height of 1280 give a portrait aspect of 0.625.
        /// </summary>
        public const int ScreenWidth = 800;
        public const int ScreenHeight = 1280;
        public const int MaxNumberOfBallToSpawnAtOnce = 6;
        public const int ChanceOfGeneratingSameBallType = 25;
        public const int DefaultMinNumberOfBallsOnScreen = 36;
        public const int BallExplosionDelayFactor = 60;
        /// <summary>
        /// Only this and DefaultPlayerAttackPanelDuration are float. The rest are int, so dividing
        /// two of them truncates: BaseChanceOfHeartGem / ChanceOfGeneratingSameBallType is 5 / 25 =
        /// 0 unless one side is cast to float.
        /// </summary>
        public const float ExperienceGrowthModifier = 1.618f;
        public const int MinNumberOfBallsToCreateMagic = 6;
        public const int PlayerRoundDuration = 5;
        public const int BaseChanceOfHeartGem = 5;
        public const int PlayerDamageBaseModifier = 700;
        public const int EnemyDamageBaseModifier = 600;
        public const float DefaultPlayerAttackPanelDuration = 0.7f;
        public const int MaxPlayerRankLevel = 100;
        /// <summary>
        /// Only EnergyRefreshRateMinutes names its unit; the other values carry none in their
        /// names.
        /// </summary>
        public const int StartingPlayerEnergy = 10;
        public const int EnergyRefreshRateMinutes = 5;
    }
    public static class CharacterClasses
    {
        /// <summary>
        /// Values 0 to 4 are the non-material classes and 5 to 7 the three material kinds, in one
        /// run with no gaps. While that order holds, a test such as value &gt;= EvolutionMaterial
        /// picks out exactly the material kinds.
        /// </summary>
        public const int PhysicalFitness = 0;
        public const int Attack = 1;
        public const int Recovery = 2;
        public const int Balance = 3;
        public const int Technical = 4;
        public const int EvolutionMaterial = 5;
        public const int ExperienceMaterial = 6;
        public const int SocketMaterial = 7;
    }
    public static class CharacterKeys
    {
        /// <summary>
        /// The keys are GUID-form strings, so a string comparison matches them only exactly,
        /// including case and hyphens.
        /// </summary>
        public const string Character0 = "87cc0517-8227-4e3c-8b98-77d6fb105d0d";
        public const string Character1 = "558e1285-236c-427e-890d-cc0ed6732af3";
        public const string Character2 = "6dfa0859-5b0d-4588-b8f9-f2e47e453008";
        public const string Character3 = "276589cd-63a9-44fe-b5d8-858026486a40";
        public const string Character4 = "7254590a-1bac-4180-b8b7-1edd6cc130a8";
        public const string Character5 = "70daa357-447e-4635-aa9c-3d6af99bda60";
        public const string Character6 = "376df9c8-10c1-415c-942b-b2dfb489c788";
        public const string Character7 = "8a5f84d3-f780-44b9-9d73-6668ff08fb42";
        public const string Character8 = "81fed4e7-79bb-49e8-9795-8af074f90d2e";
        public const string Material1 = "adc8d39a-34f5-4fb4-b017-188f2fe1be1c";
        public const string Material2 = "dd0e1648-1518-4e77-bf49-912eded9b086";
        public const string Material3 = "c64a3e4c-c15a-429c-8eb1-432e331bd142";
        public const string Material4 = "2898fc74-9ca4-4fb0-8421-a1e4e31dda0b";
        public const string Material5 = "99c96bd9-8d47-4abb-a157-09b7bd1179fd";
        public const string Material6 = "89f5f53b-5cff-4915-bb4e-b878a5cfc5b9";
        public const string Material7 = "442af915-0e0a-4128-870e-eca738c1521b";
        public const string Material8 = "504166c7-3a9c-4d58-b650-22be4ac654ab";
        public const string Material9 = "222afe1b-8df0-4f28-acf5-d4036ddce996";
        public const string Material10 = "6f5bed7b-0d7c-48e8-8294-9f41170853a3";
        public const string Material11 = "37a89d33-3546-44f2-917d-ab8f564747a9";
        public const string Material12 = "7a973aa4-e5c9-4c06-ae63-b89b8e74f389";
        public const string Material13 = "f98ab1b4-22ff-43a8-97ef-139a989428e1";
        public const string Material14 = "8d8b1f63-615b-4069-8724-3c15a559e2e4";
        public const string Material15 = "cd89349c-1adf-4e5c-a398-c636549452bf";
        public const string Material16 = "0f4fb772-ab24-41d6-a528-69b990bef019";
        public const string ExperienceMaterial1 = "00752078-9a19-44ef-b6ec-f776d1b5bb47";
        public const string ExperienceMaterial2 = "4a83377f-5ee5-4c97-981d-9b8d25351da6";
        public const string ExperienceMaterial3 = "35a6448f-c7f4-4993-8f31-a264fa4135c0";
        public const string ExperienceMaterial4 = "829cab29-1231-4726-9fc8-4ae60b86d4fd";
        public const string ExperienceMaterial5 = "b7fcc4b7-a69d-4702-8309-30f5b2bf10ac";
        public const string ExperienceMaterial6 = "2fe6d2a6-322e-4317-b2f2-b79ce551dcdb";
        public const string ExperienceMaterial7 = "f8a9b564-e4d7-4b6b-9077-10066811aeee";
        public const string ExperienceMaterial8 = "fd0d9076-e13c-440f-aa78-d265578c9168";
        public const string ExperienceMaterial9 = "a8aff5d8-7b62-4a29-9d67-0e061803498a";
        public const string ExperienceMaterial10 = "3a7190d5-1c7b-4d12-a977-dcf00884d449";
        public const string ExperienceMaterial11 = "dd6a23db-d739-4980-9219-32ae05d4641b";
        public const string ExperienceMaterial12 = "22411127-d274-424c-9d95-fcd513ccee3c";
        public const string ExperienceMaterial13 = "78787422-73f7-4f6f-9956-f902a79ff9e9";
        public const string ExperienceMaterial14 = "a62867e4-ecdf-496d-a411-093a637e5296";
        public const string ExperienceMaterial15 = "fbafd601-b843-4026-85c3-e0551b90cd7a";
        public const string ExperienceMaterial16 = "ab3261ff-d8b5-46c0-9e74-65ea2fba0804";
        /// <summary>
        /// ExperienceMaterial_Skill_17 continues the numbering after ExperienceMaterial16 but uses
        /// a different name pattern.
        /// </summary>
        public const string ExperienceMaterial_Skill_17 = "600267d5-a252-4cb5-ad33-ec7ceacda66f";
        /// <summary>
        /// Four socket materials, one each for Attack, Defence, Health and Luck.
        /// </summary>
        public const string SocketMaterial_Attack = "d0bee448-9ead-427f-9130-2b5688853648";
        public const string SocketMaterial_Defence = "f3a79f1e-9d63-40f9-befc-ac9601f5577e";
        public const string SocketMaterial_Health = "c14c6194-1832-43f2-9a0c-9563202dce0f";
        public const string SocketMaterial_Luck = "be40d5fe-be7b-453f-9a00-6185338aa7cf";
    }
    public static class CharacterListActionTypes
    {
        /// <summary>
        /// Seven values, 0 to 6 with no gaps. The first two view or confirm, and the other five
        /// select materials or a character.
        /// </summary>
        public const int ViewCharacterDetails = 0;
        public const int ConfirmCharacterSwitch = 1;
        public const int SelectSocketMaterials = 2;
        public const int SelectEnhanceMaterials = 3;
        public const int SelectCharacterToEvolve = 4;
        public const int SelectCharacterToEnhance = 5;
        public const int SelectCharacterToSocket = 6;
    }
    /// <summary>
    /// Character colours by name, in the ElementColours order; an enum so that its names can be shown.
    /// </summary>
    public enum CharacterColourType
    {
        /// <summary>
        /// The values are pinned to match ElementColours, so casting ElementColours.Green (1) gives
        /// Earth. Heart, Silver and Rainbow (4 to 6) and Empty (-1) have no member, so such a cast
        /// yields an unnamed value whose ToString is the bare number.
        /// </summary>
        Fire = 0,
        Earth = 1,
        Water = 2,
        Light = 3,
    }
    public enum CharacterTeamSlots
    {
        /// <summary>
        /// Each slot's value equals its zero-based position, with Leader at 0.
        /// </summary>
        Leader = 0,
        Second = 1,
        Third = 2,
        Fourth = 3,
    }
    public static class DamageTypeEffectiveness
    {
        /// <summary>
        /// Normal is 0, the default of an int, so an unset effectiveness field reads as Normal.
        /// </summary>
        public const int Normal = 0;
        public const int Magnified = 1;
        public const int Weakend = 2;
    }
    public static class ElementColours
    {
        /// <summary>
        /// Empty is -1, below the 0 to 6 colours, so using it as an array index throws an
        /// out-of-range exception.
        /// </summary>
        public const int Empty = -1;
        public const int Red = 0;
        public const int Green = 1;
        public const int Blue = 2;
        public const int Yellow = 3;
        public const int Heart = 4;
        public const int Silver = 5;
        public const int Rainbow = 6;
    }
    public static class FusionResultTypes
    {
        /// <summary>
        /// As with DamageTypeEffectiveness, the first value is 0, so an unset int reads as Good.
        /// </summary>
        public const int Good = 0;
        public const int Great = 1;
        public const int Super = 2;
    }
    public static class HierachyNames
    {
        /// <summary>
        /// Plain strings; the class keeps the spelling HierachyNames, which every reference must
        /// use.
        /// </summary>
        public const string ObjectPools = "ObjectPools";
        public const string Scripts = "Scripts";
    }
    /// <summary>
    /// Its one member, Trainer, is 3, the same number as ElementColours.Yellow and
    /// CharacterColourType.Light, so casting either of those to ItemColour gives Trainer.
    /// </summary>
    public enum ItemColour
    {
        /// <summary>
        /// The Socket of Luck's colour; those stones give no stat.
        /// </summary>
        Trainer = 3,
    }
    public static class LayerMasks
    {
        /// <summary>
        /// Unity layer names. "Ignore Raycast" is Unity's built-in layer and must keep its space,
        /// and LayerMask.NameToLayer returns -1 for a name with no matching layer.
        /// </summary>
        public const string Default = "Default";
        public const string Obstacle = "Obstacle";
        public const string IgnoreRaycast = "Ignore Raycast";
    }
    public enum Messages
    {
        /// <summary>
        /// Every member has an explicit value, running from 0 to 36 without gaps. A member added at
        /// the end without a value gets 37, while one inserted with a value already in use makes
        /// two names share a number.
        /// </summary>
        Global_GameStarted=0,
        Global_GamePaused=1,
        Global_GameResumed=2,
        Balls_Line_Created=3,
        Balls_Line_Destroyed_Started=4,
        Balls_Line_Destroyed_Ended=5,
        Interface_Transition_OnAppear_OnStart=6,
        Interface_Transition_OnHide_OnStart=7,
        Interface_Input_EnemyTargeted=8,
        Interface_Input_ClearEnemyTargeted=9,
        Interface_MenuScene_SetHomeRowButtons_Interactive=10,
        Interface_Buttons_SetEnabled=11,
        Interface_SoundToggled=12,
        Interface_MusicToggled=13,
        Interface_3DSpin_PositionUpdated=14,
        Data_Campaigns_Updated=15,
        Battle_Floor_Intro_Started=16,
        Battle_Floor_Intro_Finished=17,
        Battle_Room_PlayerAttacksStarted=18,
        Battle_Room_RoundEnded=19,
        Battle_Countdown_Started=20,
        Battle_Countdown_Finished=21,
        Battle_Team_SwitchPositions=22,
        Battle_ApplyDamageOnEnemy_Started=23,
        Battle_ApplyDamageOnPlayer_Started=24,
        Entity_HealthChanged=25,
        Player_HealthChanged=26,
        Player_Attributes_Updated=27,
        Entity_Died=28,
        Player_Died=29,
        Character_LeveledUp=30,
        Player_RankUp=31,
        Player_PrismSpent=32,
        Player_Energy_Refreshed=33,
        CharacterAbility_PSkill_OnStart=34,
        CharacterAbility_GSkill_OnStart=35,
        CharacterAbility_GSkill_AddDuration=36,
    }
    public static class ObjectPoolTypes
    {
        /// <summary>
        /// Pool keys; GameBall has the same text as Tags.GameBall.
        /// </summary>
        public const string GameBall = "GameBall";
        public const string Effect_Ball_Destroyed = "Effect_Ball_Destroyed";
        public const string AttackQueue_Item_Compact = "AttackQueue_Item_Compact";
        public const string AttackQueue_Item = "AttackQueue_Item";
        public const string Effect_Enemy_Attack_Regular = "Effect_Enemy_Attack_Regular";
        public const string Effect_Player_Attack_Regular = "Effect_Player_Attack_Regular";
        public const string Text_Damage_Player_Regular = "Text_Damage_Player_Regular";
        public const string Effect_Enemy_Death_End = "Effect_Enemy_Death_End";
        public const string Text_Damage_Strength = "Text_Damage_Strength";
        public const string Gskill_CharacterPopup = "Gskill_CharacterPopup"; 
        public const string TextBallExplodeCount = "TextBallExplodeCount";
        public const string Effect_Player_Heal = "Effect_Player_Heal";
        public const string Effect_Buff_AttackUp = "Effect_Buff_AttackUp";
    }
    public static class QuestKeys
    {
        /// <summary>
        /// Quest1 to Quest3 hold the same strings as Character0 to Character2, and Quest4 the same
        /// as Character4, so a string comparison alone does not tell these quest and character keys
        /// apart.
        /// </summary>
        public const string Quest1 = "87cc0517-8227-4e3c-8b98-77d6fb105d0d";
        public const string Quest2 = "558e1285-236c-427e-890d-cc0ed6732af3";
        public const string Quest3 = "6dfa0859-5b0d-4588-b8f9-f2e47e453008";
        public const string Quest4 = "7254590a-1bac-4180-b8b7-1edd6cc130a8";
    }
    public static class RewardTypes
    {
        public const int Bit = 0;
        public const int Prism = 1;
        public const int Crate = 2;
    }
    public static class SceneNames
    {
        /// <summary>
        /// Each name reaches SceneManager.LoadSceneAsync through BootController, so it must match a
        /// scene in the build. RestartScene is what allows GameScene to be reloaded: SwitchScene
        /// ignores a request for the current scene, so GameController switches to RestartScene, and
        /// RestartController then switches back to GameScene.
        /// </summary>
        public const string BootScene = "BootScene";
        public const string SplashScene = "SplashScene";
        public const string CharacterMenuScene = "CharacterMenuScene";
        public const string GameScene = "GameScene";
        public const string RestartScene = "RestartScene";
    }
    public static class SkillTypes
    {
        public const int GemSkill = 0;
        public const int PanelSkill = 1;
    }
    public static class SoundEffects
    {
        /// <summary>
        /// The sound keys keep mixed casing, as in ui_page_onAppear, so any exact match must keep
        /// that casing too.
        /// </summary>
        public const string BallDestroyed = "ball_destroyed";
        public const string BallBounce = "ball_bounce";
        public const string BallInputEnter = "ball_input_enter";
        public const string UI_Page_OnAppear = "ui_page_onAppear";
        public const string UI_Subpage_OnAppear = "ui_subpage_onAppear";
        public const string Enemy_Appear = "enemy_appear";
        public const string UI_BattleFloor_BarIntro = "ui_battleFloor_BarIntro";
        public const string UI_BattleFloor_FloorIntro = "ui_battleFloor_FloorIntro";
        public const string Voice_Countdown = "voice_countdown";
        public const string UI_Battle_AttackPanel_Hit = "ui_battle_attackpanel_hit";
        public const string Enemy_Death = "enemy_death";
        public const string Player_TakeDamage = "player_takeDamage";
        public const string Enemy_Turnupdate_Normal = "enemy_turnupdate_normal";
        public const string Enemy_Turnupdate_Attack = "enemy_turnupdate_attack";
        public const string Gskill_Activated = "gskill_activated";
        public const string UI_Boss_Warning_Intro = "ui_boss_warning_intro";
    }
    public static class SpriteMapNames
    {
        /// <summary>
        /// Every value ends in an underscore. BallTilemap_ is a prefix of BallTilemap_Selected_ and
        /// BallTilemap_Linked_, so a StartsWith test on BallTilemap_ matches all three.
        /// </summary>
        public const string CharacterSpriteTilemap = "character_sprite_";
        public const string CharacterIconTilemap = "character_icon_";
        public const string CharacterGSkillIcon = "character_gskill_";
        public const string BallTilemap = "BallTilemap_";
        public const string BallTilemapSelected = "BallTilemap_Selected_";
        public const string BallTilemapLinked = "BallTilemap_Linked_";
        public const string ElementalTilemap = "ElementalTilemap_";
    }

    public static class Tags
    {
        /// <summary>
        /// Player and MainCamera are tags Unity defines itself, and Camera.main finds the camera
        /// tagged MainCamera; the other tags must be added in the project's tag list.
        /// </summary>
        public const string Player = "Player";
        public const string CameraMain = "MainCamera";
        public const string CameraUI = "UICamera";
        public const string GameBall = "GameBall";
        public const string BallSpawner = "BallSpawner";
    }
}
