/*
 * Builds the in-memory character table: the constructor seeds LocalData with eight playable
 * characters and a set of single-level materials each time an instance is made, because the
 * freshly created list is empty. Each entry gets a GUID identity, a sprite index from a shared
 * counter and skill names stored as class-name strings. Playable characters form two-step chains
 * linked by previous and next form IDs, with Guid.Empty marking the open end, and a first form may
 * list the IDs of materials needed to evolve. Most materials go through three helpers that fix
 * their class number at 5, 6 or 7.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class TableData_Characters
{
    public List<Model_Character> LocalData;
    /// <summary>
    /// Incremented before each use, so the starting value of -1 gives the first character sprite
    /// index 0; seeding moves it to 99 before the materials.
    /// </summary>
    int _characterSpriteIndexIncrementer = -1;

    public TableData_Characters()
    {
        LocalData = new List<Model_Character>();
        _characterSpriteIndexIncrementer = -1;

        // The list was created on the line above, so this check is always true and every
        // construction reseeds the table.
        if (LocalData.Count == 0)
        {
            this.CreateFakeDatabaseData();
        }
    }

    #region Local Save Data

    #region CHARACTER BASIC 1

    /// <summary>
    /// Calling it again on a filled table appends a second copy of every entry with the same IDs;
    /// the playable characters continue numbering from the counter's current value, while the
    /// materials restart at 100 because of the reset to 99.
    /// </summary>
    public void CreateFakeDatabaseData()
    {
        //Character 1
        string capForm1 = "87cc0517-8227-4e3c-8b98-77d6fb105d0d";
        string capName = "Fire Cap";
        int capRarity = 1;
        int capColour = 0;
        int capClass = 1;
        int capMaxLevel = 10;
        int capTier = 1;
        int capEvolutionRequirement = 1;
        // Skills are stored as the type's name, so renaming PSkill_1 or GSkill_1 changes the
        // stored string.
        string capP = typeof(PSkill_1).Name;
        string capG = typeof(GSkill_1).Name;
        // Guid.Empty as previous form marks the first step of a chain; the next-form ID equals
        // Character 2's ID, which links the pair.
        string capPreviousForm = Guid.Empty.ToString();
        string capNextForm = "558e1285-236c-427e-890d-cc0ed6732af3";
        // The material list holds the ID of the Red Evolver entry created further down; IDs are
        // plain GUID values, so the entry named does not have to exist yet when this one is added.
        this.CreateCharacter(capForm1, capName, capRarity, capColour, capClass, capMaxLevel, capTier, capEvolutionRequirement, capP, capG, capPreviousForm, capNextForm, new List<Guid> {
            new Guid("adc8d39a-34f5-4fb4-b017-188f2fe1be1c"),
        });

        //Character 2
        string capForm2 = "558e1285-236c-427e-890d-cc0ed6732af3";
        string capName2 = "Fire Cap Resonator";
        int capRarity2 = 2;
        int capColour2 = 0;
        int capClass2 = 1;
        int capMaxLevel2 = 20;
        int capTier2 = 1;
        int capEvolutionRequirement2 = 2;
        string capP2 = typeof(PSkill_1).Name;
        string capG2 = typeof(GSkill_1).Name;
        string capPreviousForm2 = "87cc0517-8227-4e3c-8b98-77d6fb105d0d";
        // Guid.Empty as next form ends the chain at this second form, whose previous-form ID
        // points back to Character 1.
        string capNextForm2 = Guid.Empty.ToString();
        this.CreateCharacter(capForm2, capName2, capRarity2, capColour2, capClass2, capMaxLevel2, capTier2, capEvolutionRequirement2, capP2, capG2, capPreviousForm2, capNextForm2);



        //Character 3A
        string morrisForm1 = "6dfa0859-5b0d-4588-b8f9-f2e47e453008";
        string morrisName = "Revitalized Morris";
        int morrisRarity = 1;
        int morrisColour = 1;
        int morrisClass = 2;
        int morrisMaxLevel = 10;
        int morrisTier = 1;
        int morrisEvolutionRequirement = 1;
        string morrisP = typeof(PSkill_2).Name;
        string morrisG = typeof(GSkill_2).Name;
        string morrisPreviousForm = Guid.Empty.ToString();
        string morrisNextForm = "276589cd-63a9-44fe-b5d8-858026486a40";
        this.CreateCharacter(morrisForm1, morrisName, morrisRarity, morrisColour, morrisClass, morrisMaxLevel, morrisTier, morrisEvolutionRequirement, morrisP, morrisG, morrisPreviousForm, morrisNextForm, new List<Guid> {
            new Guid("70daa357-447e-4635-aa9c-3d6af99bda60")
        });

        //Character 3B
        string morrisForm2 = "276589cd-63a9-44fe-b5d8-858026486a40";
        string morrisName2 = "Revitalized Morris Type G";
        int morrisRarity2 = 2;
        int morrisColour2 = 1;
        int morrisClass2 = 2;
        int morrisMaxLevel2 = 20;
        int morrisTier2 = 1;
        int morrisEvolutionRequirement2 = 2;
        string morrisP2 = typeof(PSkill_2).Name;
        string morrisG2 = typeof(GSkill_2).Name;
        string morrisPreviousForm2 = "6dfa0859-5b0d-4588-b8f9-f2e47e453008";
        string morrisNextForm2 = Guid.Empty.ToString();
        this.CreateCharacter(morrisForm2, morrisName2, morrisRarity2, morrisColour2, morrisClass2, morrisMaxLevel2, morrisTier2, morrisEvolutionRequirement2, morrisP2, morrisG2, morrisPreviousForm2, morrisNextForm2);



        //Character 4A
        string dragonForm1 = "7254590a-1bac-4180-b8b7-1edd6cc130a8";
        string dragonName = "Digital Dragon";
        int dragonRarity = 1;
        int dragonColour = 2;
        int dragonClass = 3;
        int dragonMaxLevel = 10;
        int dragonTier = 1;
        int dragonEvolutionRequirement = 1;
        string dragonP = typeof(PSkill_3).Name;
        string dragonG = typeof(GSkill_3).Name;
        string dragonPreviousForm = Guid.Empty.ToString();
        string dragonNextForm = "70daa357-447e-4635-aa9c-3d6af99bda60";
        this.CreateCharacter(dragonForm1, dragonName, dragonRarity, dragonColour, dragonClass, dragonMaxLevel, dragonTier, dragonEvolutionRequirement, dragonP, dragonG, dragonPreviousForm, dragonNextForm);

        //Character 4B
        string dragonForm2 = "70daa357-447e-4635-aa9c-3d6af99bda60";
        string dragonName2 = "Diffused Digital Dragon";
        int dragonRarity2 = 2;
        int dragonColour2 = 2;
        int dragonClass2 = 3;
        int dragonMaxLevel2 = 20;
        int dragonTier2 = 1;
        int dragonEvolutionRequirement2 = 2;
        string dragonP2 = typeof(PSkill_3).Name;
        string dragonG2 = typeof(GSkill_3).Name;
        string dragonPreviousForm2 = "7254590a-1bac-4180-b8b7-1edd6cc130a8";
        string dragonNextForm2 = Guid.Empty.ToString();
        this.CreateCharacter(dragonForm2, dragonName2, dragonRarity2, dragonColour2, dragonClass2, dragonMaxLevel2, dragonTier2, dragonEvolutionRequirement2, dragonP2, dragonG2, dragonPreviousForm2, dragonNextForm2);

        //Character 5A
        string ritoForm1 = "376df9c8-10c1-415c-942b-b2dfb489c788";
        string ritoName = "Rito";
        int ritoRarity = 1;
        int ritoColour = 3;
        int ritoClass = 4;
        int ritoMaxLevel = 10;
        int ritoTier = 1;
        int ritoEvolutionRequirement = 1;
        string ritoP = typeof(PSkill_4).Name;
        string ritoG = typeof(GSkill_4).Name;
        string ritoPreviousForm = Guid.Empty.ToString();
        string ritoNextForm = "8a5f84d3-f780-44b9-9d73-6668ff08fb42";
        this.CreateCharacter(ritoForm1, ritoName, ritoRarity, ritoColour, ritoClass, ritoMaxLevel, ritoTier, ritoEvolutionRequirement, ritoP, ritoG, ritoPreviousForm, ritoNextForm);

        //Character 5B
        string ritoForm2 = "8a5f84d3-f780-44b9-9d73-6668ff08fb42";
        string ritoName2 = "Digital Silence Rito";
        int ritoRarity2 = 2;
        int ritoColour2 = 3;
        int ritoClass2 = 4;
        int ritoMaxLevel2 = 20;
        int ritoTier2 = 1;
        int ritoEvolutionRequirement2 = 2;
        string ritoP2 = typeof(PSkill_4).Name;
        string ritoG2 = typeof(GSkill_4).Name;
        string ritoPreviousForm2 = "376df9c8-10c1-415c-942b-b2dfb489c788";
        string ritoNextForm2 = Guid.Empty.ToString();
        this.CreateCharacter(ritoForm2, ritoName2, ritoRarity2, ritoColour2, ritoClass2, ritoMaxLevel2, ritoTier2, ritoEvolutionRequirement2, ritoP2, ritoG2, ritoPreviousForm2, ritoNextForm2);

        #endregion

        #region COMMONS

        // Jumps the counter so the first material gets sprite index 100 rather than 8: evolvers
        // take 100 to 115, fairies 116 to 131, the skill gem 132 and the sockets 133 to 136. The
        // eight playable characters take 0 to 7 in call order, so inserting an entry shifts every
        // later index in its block, and Entity_Enemy builds sprite names from these numbers.
        _characterSpriteIndexIncrementer = 99;

        #region EVOLVERS
        //Red Evolver
        this.CreateEvolutionMaterial("adc8d39a-34f5-4fb4-b017-188f2fe1be1c", "Red Evolver", 6, 0, 1, 1);
        this.CreateEvolutionMaterial("dd0e1648-1518-4e77-bf49-912eded9b086", "Red Dual-Evolver", 6, 0, 2, 2);
        this.CreateEvolutionMaterial("c64a3e4c-c15a-429c-8eb1-432e331bd142", "Red Calibrated Evolver", 6, 0, 3, 3);
        this.CreateEvolutionMaterial("2898fc74-9ca4-4fb0-8421-a1e4e31dda0b", "Red Master Evolver", 6, 0, 4, 4);

        //Green Evolver
        this.CreateEvolutionMaterial("99c96bd9-8d47-4abb-a157-09b7bd1179fd", "Green Evolver", 6, 1, 1, 1);
        this.CreateEvolutionMaterial("89f5f53b-5cff-4915-bb4e-b878a5cfc5b9", "Green Dual-Evolver", 6, 1, 2, 2);
        this.CreateEvolutionMaterial("442af915-0e0a-4128-870e-eca738c1521b", "Green Calibrated Evolver", 6, 1, 3, 3);
        this.CreateEvolutionMaterial("504166c7-3a9c-4d58-b650-22be4ac654ab", "Green Master Evolver", 6, 1, 4, 4);

        //Blue Evolver
        this.CreateEvolutionMaterial("222afe1b-8df0-4f28-acf5-d4036ddce996", "Blue Evolver", 6, 2, 1, 1);
        this.CreateEvolutionMaterial("6f5bed7b-0d7c-48e8-8294-9f41170853a3", "Blue Dual-Evolver", 6, 2, 2, 2);
        this.CreateEvolutionMaterial("37a89d33-3546-44f2-917d-ab8f564747a9", "Blue Calibrated Evolver", 6, 2, 3, 3);
        this.CreateEvolutionMaterial("7a973aa4-e5c9-4c06-ae63-b89b8e74f389", "Blue Master Evolver", 6, 2, 4, 4);

        //Yellow Evolver
        this.CreateEvolutionMaterial("f98ab1b4-22ff-43a8-97ef-139a989428e1", "Yellow Evolver", 6, 3, 1, 1);
        this.CreateEvolutionMaterial("8d8b1f63-615b-4069-8724-3c15a559e2e4", "Yellow Dual-Evolver", 6, 3, 2, 2);
        this.CreateEvolutionMaterial("cd89349c-1adf-4e5c-a398-c636549452bf", "Yellow Calibrated Evolver", 6, 3, 3, 3);
        this.CreateEvolutionMaterial("0f4fb772-ab24-41d6-a528-69b990bef019", "Yellow Master Evolver", 6, 3, 4, 4);
        #endregion

        #region EXPERIENCE FAIRIES

        //Red
        this.CreateExperienceMaterial("00752078-9a19-44ef-b6ec-f776d1b5bb47", "Tiny Red EXP Fairie", 6, 0, 1, 1);
        this.CreateExperienceMaterial("4a83377f-5ee5-4c97-981d-9b8d25351da6", "Small Red EXP Fairie", 6, 0, 2, 2);
        this.CreateExperienceMaterial("35a6448f-c7f4-4993-8f31-a264fa4135c0", "Medium Red EXP Fairie", 6, 0, 3, 3);
        this.CreateExperienceMaterial("829cab29-1231-4726-9fc8-4ae60b86d4fd", "Huge Red EXP Fairie", 6, 0, 4, 4);

        //Green
        this.CreateExperienceMaterial("b7fcc4b7-a69d-4702-8309-30f5b2bf10ac", "Tiny Green EXP Fairie", 6, 1, 1, 1);
        this.CreateExperienceMaterial("2fe6d2a6-322e-4317-b2f2-b79ce551dcdb", "Small Green EXP Fairie", 6, 1, 2, 2);
        this.CreateExperienceMaterial("f8a9b564-e4d7-4b6b-9077-10066811aeee", "Medium Green EXP Fairie", 6, 1, 3, 3);
        this.CreateExperienceMaterial("fd0d9076-e13c-440f-aa78-d265578c9168", "Huge Green EXP Fairie", 6, 1, 4, 4);

        //Blue
        this.CreateExperienceMaterial("a8aff5d8-7b62-4a29-9d67-0e061803498a", "Tiny Blue EXP Fairie", 6, 2, 1, 1);
        this.CreateExperienceMaterial("3a7190d5-1c7b-4d12-a977-dcf00884d449", "Small Blue EXP Fairie", 6, 2, 2, 2);
        this.CreateExperienceMaterial("dd6a23db-d739-4980-9219-32ae05d4641b", "Medium Blue EXP Fairie", 6, 2, 3, 3);
        this.CreateExperienceMaterial("22411127-d274-424c-9d95-fcd513ccee3c", "Huge Blue EXP Fairie", 6, 2, 4, 4);

        //Yellow
        this.CreateExperienceMaterial("78787422-73f7-4f6f-9956-f902a79ff9e9", "Tiny Yellow EXP Fairie", 6, 3, 1, 1);
        this.CreateExperienceMaterial("a62867e4-ecdf-496d-a411-093a637e5296", "Small Yellow EXP Fairie", 6, 3, 2, 2);
        this.CreateExperienceMaterial("fbafd601-b843-4026-85c3-e0551b90cd7a", "Medium Yellow EXP Fairie", 6, 3, 3, 3);
        this.CreateExperienceMaterial("ab3261ff-d8b5-46c0-9e74-65ea2fba0804", "Huge Yellow EXP Fairie", 6, 3, 4, 4);
        #endregion

        #region SKILL

        // Added inline rather than through CreateExperienceMaterial because its passive skill is
        // SkillMaterialSkill, although it shares class 6 with the fairies.
        LocalData.Add(new Model_Character
        {
            CharacterID = new Guid("600267d5-a252-4cb5-ad33-ec7ceacda66f"),
            SpriteIndex = this.GetCharacterSpriteIndexIncrementer(),
            Name = "Mythical Skill Gem",
            Rarity = 6,
            CharacterColour = 3,
            CharacterClass = 6,
            MaxLevel = 1,
            HiddenTier = 1,
            EvolutionLevel = 1,

            PSkill = typeof(SkillMaterialSkill).Name
        });

        #endregion

        #region SOCKET

        // The colour numbers here are 0 for Attack, 2 for Defence and 1 for Health, not the order
        // of the lines.
        this.CreateSocketMaterial("d0bee448-9ead-427f-9130-2b5688853648", "Socket of Attack", 6, 0, 1, 1);
        this.CreateSocketMaterial("f3a79f1e-9d63-40f9-befc-ac9601f5577e", "Socket of Defence", 6, 2, 1, 1);
        this.CreateSocketMaterial("c14c6194-1832-43f2-9a0c-9563202dce0f", "Socket of Health", 6, 1, 1, 1);

        // Also built inline so it can carry luckMaterialSkill while keeping the socket class 7.
        LocalData.Add(new Model_Character
        {
            CharacterID = new Guid("be40d5fe-be7b-453f-9a00-6185338aa7cf"),
            SpriteIndex = this.GetCharacterSpriteIndexIncrementer(),
            Name = "Socket of Luck",
            Rarity = 6,
            CharacterColour = 3,
            CharacterClass = 7,
            MaxLevel = 1,
            HiddenTier = 1,
            EvolutionLevel = 1,

            PSkill = typeof(luckMaterialSkill).Name
        });

        #endregion


        #endregion
    }

    /// <summary>
    /// Example: after the reset to 99 the first call returns 100 and the next returns 101.
    /// </summary>
    int GetCharacterSpriteIndexIncrementer()
    {
        _characterSpriteIndexIncrementer += 1;
        return _characterSpriteIndexIncrementer;
    }

    /// <summary>
    /// Fixes class 5 and max level 1; GSkill, the evolution forms and the material list keep
    /// whatever defaults Model_Character gives them.
    /// </summary>
    void CreateEvolutionMaterial(string characterID, string characterName, int rarity, int colour, int tier, int evoLevel)
    {
        LocalData.Add(new Model_Character
        {
            CharacterID = new Guid(characterID),
            SpriteIndex = this.GetCharacterSpriteIndexIncrementer(),
            Name = characterName,
            Rarity = rarity,
            CharacterColour = colour,
            CharacterClass = 5,
            MaxLevel = 1,
            HiddenTier = tier,
            EvolutionLevel = evoLevel,

            //Skills
            PSkill = typeof(EvolutionMaterialSkill).Name,
        });
    }

    /// <summary>
    /// Same shape as CreateEvolutionMaterial, differing only in class 6 and
    /// ExperienceMaterialSkill.
    /// </summary>
    void CreateExperienceMaterial(string characterID, string characterName, int rarity, int colour, int tier, int evoLevel)
    {
        LocalData.Add(new Model_Character
        {
            CharacterID = new Guid(characterID),
            SpriteIndex = this.GetCharacterSpriteIndexIncrementer(),
            Name = characterName,
            Rarity = rarity,
            CharacterColour = colour,
            CharacterClass = 6,
            MaxLevel = 1,
            HiddenTier = tier,
            EvolutionLevel = evoLevel,

            //Skills
            PSkill = typeof(ExperienceMaterialSkill).Name,
        });
    }

    /// <summary>
    /// Same shape again, with class 7 and SocketMaterialSkill.
    /// </summary>
    void CreateSocketMaterial(string characterID, string characterName, int rarity, int colour, int tier, int evoLevel)
    {
        LocalData.Add(new Model_Character
        {
            CharacterID = new Guid(characterID),
            SpriteIndex = this.GetCharacterSpriteIndexIncrementer(),
            Name = characterName,
            Rarity = rarity,
            CharacterColour = colour,
            CharacterClass = 7,
            MaxLevel = 1,
            HiddenTier = tier,
            EvolutionLevel = evoLevel,

            //Skills
            PSkill = typeof(SocketMaterialSkill).Name,
        });
    }

    /// <summary>
    /// Passes a new empty list, so entries made through this overload have a non-null
    /// EvolutionMaterials.
    /// </summary>
    void CreateCharacter(string characterID, string characterName, int rarity, int colour, int characterClass, int maxLevel, int tier, int evoLevel, string pSkill, string gSkill, string previousForm, string nextForm)
    {
        this.CreateCharacter(characterID, characterName, rarity, colour, characterClass, maxLevel, tier, evoLevel,
            pSkill, gSkill, previousForm, nextForm, new List<Guid>());
    }

    /// <summary>
    /// new Guid throws FormatException on a malformed string, so a typo in any seeded ID, previous
    /// form or next form makes the constructor fail. The sprite index is drawn when the entry is
    /// added, which ties it to call order.
    /// </summary>
    void CreateCharacter(string characterID, string characterName, int rarity, int colour, int characterClass, int maxLevel, int tier, int evoLevel, string pSkill, string gSkill, string previousForm, string nextForm, List<Guid> evolutionMaterials)
    {
        LocalData.Add(new Model_Character
        {
            //Character Information
            CharacterID = new Guid(characterID),
            SpriteIndex = this.GetCharacterSpriteIndexIncrementer(),
            Name = characterName,
            Rarity = rarity,
            CharacterColour = colour,
            CharacterClass = characterClass,
            MaxLevel = maxLevel,
            HiddenTier = tier,
            EvolutionLevel = evoLevel,

            //Skills
            PSkill = pSkill,
            GSkill = gSkill,

            //Evolution
            PreviousEvolutionForm = new Guid(previousForm),
            NextEvolutionForm = new Guid(nextForm),

            //Evolution Materials
            EvolutionMaterials = evolutionMaterials
        });
    }

    #endregion
}
