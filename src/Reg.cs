/*
 * Holds the game's cross-scene state in one MonoBehaviour singleton and reads and writes the
 * player's progress to a binary save file. Awake registers the instance and keeps its object alive
 * across scene loads. It also fixes the frame rate, loads the sprite collection, sets up DOTween
 * and builds the save path, so Save and the Load methods depend on it having run. Save copies the
 * progress lists, account data and audio flags into a private GameSaveData record. Load reads that
 * record back through a binder that admits only the listed save types, and falls back to
 * AppDataReset, which builds a fresh profile with a starter team, when the file is absent or
 * unreadable. ResetProperties restores the gameplay fields and replaces most lists, the progress
 * lists included, with empty ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Main Application Datastore for data that persists and exists between scenes.
/// </summary>
public class Reg : MonoBehaviour
{
    /// <summary>
    /// In debug builds these are written from the matching fields of Reg_Debug. ResetProperties
    /// leaves them alone.
    /// </summary>
    [Header("DEBUG")]
	[HideInInspector] public bool ForceOneBallType;
	[HideInInspector] public bool ForceMissionIntroSkip;
	[HideInInspector] public bool EnableFPSDisplay;
	#region Game Plays
	[HideInInspector] public bool GameRunning;
	[HideInInspector] public bool PlayingCutscene;
	/// <summary>
	/// This represents the number of balls that we have yet to receive but... still not 100% sure exactly what purpose we depend on it for
	/// </summary>
	[HideInInspector] public int NumberOfBalls;
	/// <summary>
	/// List of references to the balls so far ejected in the current level.
	/// </summary>
	[HideInInspector] public List<GameBall> CurrentBallsInLine;
	#endregion
	#region Unity Sprites
	/// <summary>
	/// Filled from the SpriteContainer asset in Awake; stays null if that asset cannot be loaded.
	/// </summary>
	[HideInInspector] public List<Sprite> SpriteResources;
	#endregion
	#region Navigation
	/// <summary>
	/// Current Page Open Reference
	/// </summary>
	[HideInInspector] public Transform CurrentNavigationPageOpen;
	[HideInInspector] public bool NavigationPageIsTweening;
	/// <summary>
	/// Current Team open for editing in the Team Editor Slot
	/// </summary>
    [HideInInspector] public int CurrentTeamNumberOpen;
    [HideInInspector] public int CurrentTeamNumberOpenOnHomepage;
    [HideInInspector] public int CurrentTeamSlotNumberOpen;
	/// <summary>
	/// ResetProperties replaces this with an empty list, so a reset drops all navigation history.
	/// </summary>
	[HideInInspector] public List<BaseNavigationPage> NavigationHistory;
	[HideInInspector] public bool NavigationBackButtonClicked;
	#endregion
	#region Quests & Dungeon Management
	/// <summary>
	/// ResetProperties does not clear the campaign or quest, so a chosen pair survives a reset;
	/// Reg_Debug can set both at startup.
	/// </summary>
	[HideInInspector] public Model_Campaign CurrentCampaign;
	[HideInInspector] public Model_Campaign_Quest CurrentQuest;
	/// <summary>
	/// ResetProperties starts the floor at 1 and the turn count at 0, with ContinueUsed false.
	/// </summary>
	[HideInInspector] public int CurrentDungeonFloor;
	[HideInInspector] public int NumberOfPlayerTurnsUsed;
	[HideInInspector] public bool ContinueUsed;
	#endregion
	#region Game Mechanics
	[HideInInspector] public bool BallLineTrackerEnabled;
	[HideInInspector] public bool BallSpawnerEnabled;
    [HideInInspector] public float PlayerAttackPanelDelay;
    #endregion
    #region Game Data
    /// <summary>
    /// This represents the available characters playing on the coresponding board
    /// </summary>
    [HideInInspector] public List<Entity_Player> CurrentGameTeamCharacters;
    /// <summary>
    /// The list of enemies in the current room
    /// </summary>
    [HideInInspector] public List<Entity_Enemy> CurrentRoomEnemies;
	/// <summary>
	/// Currently Targeting Enemy Position in play
	/// </summary>
	[HideInInspector] public int TargetingEnemyPosition;
	/// <summary>
	/// Whether the round countdown is active or not
	/// </summary>
	[HideInInspector] public bool RoundCountdownActive;
	/// <summary>
	/// Countdown for how many rounds until after the next enemy attack phase/round have completed before an attack by the player is allowed to resolve.
	/// </summary>
	[HideInInspector] public int CurrentRoundCountdownTime;
	/// <summary>
	/// Current attack queue state for the attack resolution phase
	/// </summary>
	[HideInInspector] public List<AttackQueueInfo> AttackQueue;
	/// <summary>
	/// Overall current running total health for the player team
	/// </summary>
	[HideInInspector] public int CurrentPlayerHealth;
	/// <summary>
	/// The accumulated maximum health of the players team
	/// </summary>
	[HideInInspector] public int MaxPlayerHealth;
	/// <summary>
	/// Minimum number of balls that are allowed on the screen at for the current player turn
	/// </summary>
	[HideInInspector] public int MinNumberOfBallsOnScreen;
	#endregion
	#region System Data
	/// <summary>
	/// All of the player characters built by the player.
	/// </summary>
	[HideInInspector] public List<CharacterProgress> CharacterProgression;
	/// <summary>
	/// The current characters in the players teams
	/// </summary>
	[HideInInspector] public List<CharacterTeam> CharacterTeams;
	/// <summary>
	/// User Profile progression data.
	/// </summary>
	[HideInInspector] public PlayerAccountProgress PlayerAccountProgression;
	/// <summary>
	/// Quest Progress Store
	/// </summary>
	[HideInInspector] public List<QuestProgress> QuestProgression;
	/// <summary>
	/// Stored in the save file with the progress data and restored by Load; GameSaveData defaults
	/// both to true.
	/// </summary>
	[HideInInspector] public bool SoundEnabled;
	[HideInInspector] public bool MusicEnabled;
	#endregion

	/// <summary>
	/// Built in Awake under Application.persistentDataPath and null until then, so Save and every
	/// Load method must be called after Awake.
	/// </summary>
	private string _systemSaveFileLocation;
    /// <summary>
    /// Holds the most recent Reg whose Awake ran; a second instance logs an error but still
    /// replaces it.
    /// </summary>
    private static Reg _reg = null;
    public static Reg Instance
    {
        get { return _reg; }
    }
    private void Awake()
    {
		// A duplicate only logs here and does not destroy itself, so the newer component becomes
		// Instance.
		if (_reg != null)
            Debug.LogError(name + ": error: already initialized", this);

        _reg = this;

        _systemSaveFileLocation = Application.persistentDataPath + "/GameSaveData.dat";

        // Keeps the whole GameObject, not just this component, alive across scene loads, so the
        // stored state is shared between scenes.
        DontDestroyOnLoad(transform.gameObject);

        GameRunning = true;

		LoadUnitySprites();

        Application.targetFrameRate = 60;

        // On most platforms Unity ignores targetFrameRate while vSync is on, so vSync is turned
        // off to let the 60 cap apply.
        QualitySettings.vSyncCount = 0;
		
	    // DOTween code 
	    if (Debug.isDebugBuild)
	    {
		    // In debug builds DOTween starts with tween recycling and safe mode both off and logs
		    // errors only; release builds take DOTween's default settings.
		    DOTween.Init (
			    false
			    ,false
			    ,LogBehaviour.ErrorsOnly
			    );
	    }
	    else
	    {
		    DOTween.Init();
	    }
        // Reserves DOTween's pools for 200 tweeners and 150 sequences up front.
        DOTween.SetTweensCapacity(200, 150);
	    // end DOTween code
    }

    /// <summary>
    /// Returns gameplay, navigation and audio flags to their starting values and gives the progress
    /// and per-level lists new empty instances. It touches nothing on disk, so a Save afterwards
    /// overwrites the file with this blank state.
    /// </summary>
    public void ResetProperties()
    {
        GameRunning = true;
        BallSpawnerEnabled = true;
        PlayingCutscene = false;
        // Reset to -1, a value no list index can take.
        TargetingEnemyPosition = -1;
        BallLineTrackerEnabled = true;
        CurrentDungeonFloor = 1;
        NumberOfBalls = 0;
        CurrentPlayerHealth = 0;
        MaxPlayerHealth = 0;
        NumberOfPlayerTurnsUsed = 0;
        ContinueUsed = false;
        MusicEnabled = true;
        SoundEnabled = true;
        NavigationBackButtonClicked = false;
        NavigationPageIsTweening = false;
        CharacterTeams = new List<CharacterTeam>();
		CharacterProgression = new List<CharacterProgress>();
        CurrentGameTeamCharacters = new List<Entity_Player>();
        AttackQueue = new List<AttackQueueInfo>();
        CurrentRoomEnemies = new List<Entity_Enemy>();
        PlayerAccountProgression = new PlayerAccountProgress();
		QuestProgression = new List<QuestProgress>();
        NavigationHistory = new List<BaseNavigationPage>();
        CurrentBallsInLine = new List<GameBall>();
    }

	/// <summary>
	/// Loads the SpriteContainer asset from a Resources folder and copies its sprites into a new
	/// list; if the asset is missing, SpriteResources keeps its previous value.
	/// </summary>
	private void LoadUnitySprites()
	{
		SpriteContainer sprites = Resources.Load("SpriteCollections/SpriteContainer", typeof(SpriteContainer)) as SpriteContainer;
		if (sprites != null)
		{
			SpriteResources = new List<Sprite>();
			SpriteResources.AddRange(sprites.GetSprites());
		}
	}

    #region Serialization

    /// <summary>
    /// Writes only the persistent subset as one GameSaveData graph. The live lists are referenced
    /// rather than copied, so a later Load accepts the file only if every object in them is of a
    /// type SaveDataBinder allows.
    /// </summary>
    public void Save()
    {
		using (FileStream fs = File.Open(_systemSaveFileLocation, FileMode.OpenOrCreate))
        {
            BinaryFormatter bf = new BinaryFormatter();
			GameSaveData data = new GameSaveData();
			data.CharacterProgression = CharacterProgression;
			data.CharacterTeams = CharacterTeams;
			data.PlayerAccountProgression = PlayerAccountProgression;
			data.QuestProgression = QuestProgression;
			data.SoundEnabled = SoundEnabled;
			data.MusicEnabled = MusicEnabled;
			bf.Serialize(fs, data);
        }
    }

	/// <summary>
	/// Restores the persistent fields from disk. Any exception while deserializing, a type rejected
	/// by SaveDataBinder included, marks the file unusable. That case and a missing file both end
	/// in AppDataReset, which builds and saves a fresh profile.
	/// </summary>
	public void Load()
    {
		if (File.Exists(_systemSaveFileLocation))
		{
			bool canLoad;
			using (FileStream fs = File.Open(_systemSaveFileLocation, FileMode.Open))
			{
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SaveDataBinder();
                try
				{
					GameSaveData data = (GameSaveData)bf.Deserialize(fs);
					CharacterProgression = data.CharacterProgression;
					CharacterTeams = data.CharacterTeams;
					QuestProgression = data.QuestProgression;
					SoundEnabled = data.SoundEnabled;
					MusicEnabled = data.MusicEnabled;
					// A save whose quest list was stored as null gets an empty list, so
					// AddQuestToProgressSave can still search it.
					if (QuestProgression == null)
					{
						QuestProgression = new List<QuestProgress>();
					}
					PlayerAccountProgression = data.PlayerAccountProgression;
					canLoad = true;
                }
				catch (Exception)
				{
					canLoad = false;
				}
			}
			// The reset runs only after the using block has closed the file, because AppDataReset
			// calls Save. Save reopens the same path, and File.Open without a share mode would
			// refuse a second handle.
			if (!canLoad)
			{
				AppDataReset();
			}
		}
		else
		{
			AppDataReset();
		}
    }

    /// <summary>
    /// Reads only character progress, teams and account data, leaving quests and audio flags as
    /// they are. Unlike Load it has no catch, so a rejected or damaged file throws to the caller; a
    /// missing file changes nothing.
    /// </summary>
    public void LoadCharacterProgression()
    {
		if (File.Exists(_systemSaveFileLocation))
		{
			using (FileStream fs = File.Open(_systemSaveFileLocation, FileMode.Open))
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new SaveDataBinder();
				GameSaveData data = (GameSaveData)bf.Deserialize(fs);
				CharacterProgression = data.CharacterProgression;
				CharacterTeams = data.CharacterTeams;
				PlayerAccountProgression = data.PlayerAccountProgression;
			}
		}
    }
	
	/// <summary>
	/// Refreshes just the team assignments from disk. It uses the same binder and, like
	/// LoadCharacterProgression, throws on a bad file and does nothing when the file is missing.
	/// </summary>
	public void LoadCharacterTeams()
	{
		if (File.Exists(_systemSaveFileLocation))
		{
			using (FileStream fs = File.Open(_systemSaveFileLocation, FileMode.Open))
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new SaveDataBinder();
				GameSaveData data = (GameSaveData)bf.Deserialize(fs);
				CharacterTeams = data.CharacterTeams;
			}
		}
	}

    /// <summary>
    /// Restricts save file deserialization to the known save data types.
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Rebuilds the type from the stream's assembly and type names. Any name that does not
        /// resolve or is not allowed throws SerializationException, which aborts the whole
        /// Deserialize call.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in save data: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Arrays and List&lt;T&gt; are checked through their element type recursively, so
        /// List&lt;CharacterProgress&gt; passes while a Dictionary or any unlisted class fails.
        /// Primitives, string and Guid cover the field types of the save classes and the arrays
        /// inside List&lt;T&gt;.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsAllowed(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive
                || type == typeof(string)
                || type == typeof(Guid)
                || type == typeof(GameSaveData)
                || type == typeof(PlayerAccountProgress)
                || type == typeof(CharacterProgress)
                || type == typeof(CharacterTeam)
                || type == typeof(QuestProgress);
        }
    }

    /// <summary>
    /// Private envelope that is the single root object of the save file.
    /// </summary>
    [Serializable]
	private class GameSaveData
    {
		public List<CharacterProgress> CharacterProgression;
		public List<CharacterTeam> CharacterTeams;
		public PlayerAccountProgress PlayerAccountProgression;
		public List<QuestProgress> QuestProgression;
		public bool SoundEnabled;
		public bool MusicEnabled;

		/// <summary>
		/// Runs before the stored field values are written in, so whatever the stream sets replaces
		/// these starting values and whatever it leaves unset keeps them.
		/// </summary>
		[OnDeserializing]
		private void SetPlayerAccountProgressionDefault(StreamingContext sc)
		{
			PlayerAccountProgression = new PlayerAccountProgress()
			{
				BitsAttained = 1000,
				CratesAttained = 0,
				PrismsAttained = 10,
				ExperienceGained = 0
			};
			SoundEnabled = true;
			MusicEnabled = true;
		}
    }

   /// <summary>
   /// Account-wide currencies and energy. TicksLastEnergyUpdate holds DateTime ticks, as
   /// AppDataReset sets it from DateTime.Now.
   /// </summary>
   [Serializable]
   public class PlayerAccountProgress
   {
       public int ExperienceGained;
       public int BitsAttained;
       public int PrismsAttained;
       public int CratesAttained;
       public int CurrentEnergy;
	   public long TicksLastEnergyUpdate;
   }

   
   [Serializable]
   public class CharacterProgress
   {
       /// <summary>
       /// CharacterID is matched against the database's characters. CharacterSaveKey identifies
       /// this particular owned copy and is what CharacterTeam points at, so the same character can
       /// be owned more than once.
       /// </summary>
       public Guid CharacterID;
       public Guid CharacterSaveKey;
       public int ExperienceGained;
       public int NumberOfSocketsUsed;
       public int AttackSocketPower;
       public int DefenceSocketPower;
       public int HealthSocketPower;
       public int SkillLevel;
   }

   [Serializable]
   public class CharacterTeam
   {
       /// <summary>
       /// One team slot, which finds its character through CharacterSaveKey rather than
       /// CharacterID. AppDataReset fills team 0 from slot 0 upward.
       /// </summary>
       public int TeamID;
       public int SlotID;
       public Guid CharacterSaveKey;
   }

   [Serializable]
   public class QuestProgress
   {
       public Guid QuestSaveKey;
   }

    #endregion

	#region ProgressManagement

	/// <summary>
	/// Sets bits and prisms back to 1000 and 10 and saves at once; all other account values are
	/// kept.
	/// </summary>
	public void AppCurrencyReset()
    {
        Instance.PlayerAccountProgression.BitsAttained = 1000;
        Instance.PlayerAccountProgression.PrismsAttained = 10;
        Save();
    }

    /// <summary>
    /// ResetProperties and the first Save write a blank file, and then each starting character gets
    /// a fresh save key. Characters whose ID is one of the three listed also take the next slot of
    /// team 0, in the order the database returns them; three matches give slots 0, 1 and 2. The
    /// account values are set after that, and a second Save stores the result.
    /// </summary>
    public void AppDataReset()
    {
        ResetProperties();
        Save();

        var startingCharacters = DEVMODE_GetOneOfEachStartingCharacter();
        Instance.CharacterTeams = new List<CharacterTeam>();
        int slot = 0;
        foreach (var startingCharacter in startingCharacters)
        {
            Guid key = Guid.NewGuid();
            Instance.CharacterProgression.Add(new CharacterProgress()
            {
                CharacterID = startingCharacter.CharacterID,
                CharacterSaveKey = key
            });
            if (startingCharacter.CharacterID == new Guid("87cc0517-8227-4e3c-8b98-77d6fb105d0d") ||
                startingCharacter.CharacterID == new Guid("6dfa0859-5b0d-4588-b8f9-f2e47e453008") ||
                startingCharacter.CharacterID == new Guid("7254590a-1bac-4180-b8b7-1edd6cc130a8"))
            {
                Instance.CharacterTeams.Add(new CharacterTeam() { CharacterSaveKey = key, SlotID = slot, TeamID = 0 });
                slot++;
            }
        }

        //INITIAL EXTRAS
        PlayerAccountProgression.ExperienceGained = 0;
        PlayerAccountProgression.CurrentEnergy = Constants.BalancingNumbers.StartingPlayerEnergy;
        PlayerAccountProgression.TicksLastEnergyUpdate = DateTime.Now.Ticks;
        PlayerAccountProgression.BitsAttained = 1200;
        PlayerAccountProgression.PrismsAttained = 10;
        PlayerAccountProgression.CratesAttained = 0;

		Save();
    }

	/// <summary>
	/// Keeps only the database characters whose ID is in this fixed list; listed IDs that are not
	/// in the database are simply not returned.
	/// </summary>
	private List<Model_Character> DEVMODE_GetOneOfEachStartingCharacter()
	{
		return DatabaseManager.Instance.GetAllCharacters().Where(q => 
			q.CharacterID == new Guid("87cc0517-8227-4e3c-8b98-77d6fb105d0d") || 
			q.CharacterID == new Guid("6dfa0859-5b0d-4588-b8f9-f2e47e453008") || 
			q.CharacterID == new Guid("7254590a-1bac-4180-b8b7-1edd6cc130a8") ||
			q.CharacterID == new Guid("376df9c8-10c1-415c-942b-b2dfb489c788") ||
			q.CharacterID == new Guid("adc8d39a-34f5-4fb4-b017-188f2fe1be1c") ||
			q.CharacterID == new Guid("99c96bd9-8d47-4abb-a157-09b7bd1179fd") ||
			q.CharacterID == new Guid("222afe1b-8df0-4f28-acf5-d4036ddce996") ||
			q.CharacterID == new Guid("f98ab1b4-22ff-43a8-97ef-139a989428e1") ||
			q.CharacterID == new Guid("00752078-9a19-44ef-b6ec-f776d1b5bb47") ||
			q.CharacterID == new Guid("b7fcc4b7-a69d-4702-8309-30f5b2bf10ac") ||
			q.CharacterID == new Guid("a8aff5d8-7b62-4a29-9d67-0e061803498a") ||
			q.CharacterID == new Guid("78787422-73f7-4f6f-9956-f902a79ff9e9") ||
			q.CharacterID == new Guid("600267d5-a252-4cb5-ad33-ec7ceacda66f") ||
			q.CharacterID == new Guid("d0bee448-9ead-427f-9130-2b5688853648") ||
			q.CharacterID == new Guid("f3a79f1e-9d63-40f9-befc-ac9601f5577e") ||
			q.CharacterID == new Guid("c14c6194-1832-43f2-9a0c-9563202dce0f") ||
			q.CharacterID == new Guid("be40d5fe-be7b-453f-9a00-6185338aa7cf")).ToList();
	}

	/// <summary>
	/// Copies every character from the database into a new list.
	/// </summary>
	private List<Model_Character> DEVMODE_GetAllStartingCharacters()
    {
		return DatabaseManager.Instance.GetAllCharacters().ToList();
    }

	/// <summary>
	/// Returns every database character except the four listed IDs.
	/// </summary>
	private List<Model_Character> DEVMODE_GetOnlyStartingTeamCharacters()
    {
		return DatabaseManager.Instance.GetAllCharacters().Where(q => 
			q.CharacterID != new Guid("558e1285-236c-427e-890d-cc0ed6732af3") && 
			q.CharacterID != new Guid("276589cd-63a9-44fe-b5d8-858026486a40") && 
			q.CharacterID != new Guid("70daa357-447e-4635-aa9c-3d6af99bda60")  &&
			q.CharacterID != new Guid("8a5f84d3-f780-44b9-9d73-6668ff08fb42") ).ToList();
    }

	/// <summary>
	/// Appends a new owned character with a fresh save key and returns that key for use in a
	/// CharacterTeam. It changes only memory, so a Save must follow to keep it.
	/// </summary>
	public Guid AddCharacterToProgressSave(Guid characterID, int experience, int socketsUsed = 0)
    {
        Guid saveKey = Guid.NewGuid();
        Instance.CharacterProgression.Add(new CharacterProgress() { CharacterID = characterID, ExperienceGained = experience, CharacterSaveKey = saveKey, NumberOfSocketsUsed = socketsUsed });
        return saveKey;
    }

    /// <summary>
    /// Adds the quest key only when no entry with it exists, so repeated calls leave a single
    /// entry. Like the character method, it does not save.
    /// </summary>
    public void AddQuestToProgressSave(Guid questSaveKey)
    {
        var existingQuest = Instance.QuestProgression.FirstOrDefault(q => q.QuestSaveKey == questSaveKey);
        if (existingQuest == null)
        {
            Instance.QuestProgression.Add(new QuestProgress() { QuestSaveKey = questSaveKey });
        }
    }

    #endregion
}
