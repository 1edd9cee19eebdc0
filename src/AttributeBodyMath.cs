using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Used to calculate attribute scores, attack damage and all the other body related mechanics.
/// </summary>
public static class AttributeBodyMath
{
    /// <summary>
    /// Gets the amount of experience required for a certain character level
    /// </summary>
    /// <param name="level">Level of character you want to get the required experience for</param>
    /// <param name="evolutionLevel">Evolution Level of the character</param>
    /// <returns></returns>
    public static int GetExperiencePointsFromLevel(int level, int evolutionLevel)
    {
        // This equals 80.9 × evolutionLevel × level². For example, level 10 at evolution 1 needs
        // 10 × 50 × 16.18 = 8090. Level 0 needs 0.
        return Mathf.RoundToInt(level*(50*evolutionLevel)*(level*1.618f));
    }

    /// <summary>
    /// Gets the amount of experience required for a player rank level
    /// </summary>
    /// <param name="level">Rank of playerLevel you want to get the required experience for</param>
    /// <returns></returns>
    public static int GetPlayerRankExperiencePointsFromLevel(int level)
    {
        // This is the same curve with the evolution factor fixed at 1. For example, rank 10 needs
        // 8090.
        return Mathf.RoundToInt(level* 50 *(level*1.618f));
    }

    /// <summary>
    /// Gets the character level based on experince points
    /// </summary>
    /// <param name="experiencePoints"></param>
    /// <returns></returns>
    public static int GetLevelFromExperience(int experiencePoints, int evolutionLevel, int maxLevel)
    {
        //Figure out what level this Character is at with the XP Points
        int characterLevel = 1;

        // Bracket i holds the XP for level i, and reaching it gives level i + 1. At evolution 1,
        // 8090 XP gives level 11. Bracket 0 is 0, so any non-negative XP gives at least level 1.
        // The 30 brackets cap the result at 30 before maxLevel is applied.
        var experienceBrackets = GetExperienceBrackets(evolutionLevel);
        for (int i = 0; i < experienceBrackets.Count; i++) {
            if (experienceBrackets[i] <= experiencePoints) {
                characterLevel = i + 1;
            }
        }

        //Make sure LEvel is capped at max
        if (characterLevel > maxLevel) {
            characterLevel = maxLevel;
        }

        return characterLevel;

    }

    /// <summary>
    /// Gets the player rank based on experince points
    /// </summary>
    /// <param name="experiencePoints"></param>
    /// <returns></returns>
    public static int GetPlayerRankFromExperience(int experiencePoints)
    {
        //Figure out what level this Character is at with the XP Points
        int rank = 1;

        // Like character levels, reaching bracket i gives rank i + 1. The list has 100 entries, so
        // the rank never exceeds 100.
        var experienceBrackets = GetPlayerRankExperienceBrackets();
        for (int i = 0; i < experienceBrackets.Count; i++)
        {
            if (experienceBrackets[i] <= experiencePoints)
            {
                rank = i + 1;
            }
        }

        //Make sure LEvel is capped at max
        if (rank > 100)
        {
            rank = 100;
        }

        return rank;

    }

    /// <summary>
    /// Gets the players energy max based on experience
    /// </summary>
    /// <param name="experiencePoints"></param>
    /// <returns></returns>
    public static int GetMaxPlayerEnergyFromExperience(int experiencePoints)
    {
        int rank = GetPlayerRankFromExperience(experiencePoints);

        // Rank 1 gives 10 + 1 = 11 energy. Rank 100 gives 10 + 75 = 85.
        int energyRequired = 10 + Mathf.CeilToInt(rank * 0.75f);

        return energyRequired;

    }
    
    /// <summary>
    /// Gets the gradiuate list of experience 
    /// </summary>
    /// <returns></returns>
    private static List<int> GetExperienceBrackets(int evolutionLevel)
    {
        List<int> experienceBrackets = new List<int>();
        for (int i = 0; i < 30; i++) {
            experienceBrackets.Add(GetExperiencePointsFromLevel(i, evolutionLevel));
        }

        return experienceBrackets;
    }
    
    /// <summary>
    /// Gets the gradiuate list of player rank experience
    /// </summary>
    /// <returns></returns>
    private static List<int> GetPlayerRankExperienceBrackets()
    {
        List<int> experienceBrackets = new List<int>();
        for (int i = 0; i < 100; i++)
        {
            experienceBrackets.Add(GetPlayerRankExperiencePointsFromLevel(i));
        }

        return experienceBrackets;
    }

    /// <summary>
    /// returns the max amount of xp you can have for a character level
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int GetMaxExperienceForLevel(int level, int evoLevel)
    {
        var experienceBrackets = GetExperienceBrackets(evoLevel);

        // level indexes the 30 brackets directly, so it must be between 0 and 29.
        return experienceBrackets[level];
    }

    /// <summary>
    /// returns the max amount of xp you can have for a character level
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int GetMaxExperienceForPlayerRank(int level)
    {
        var experienceBrackets = GetPlayerRankExperienceBrackets(); //Tends to use ExperienceBrackets[1..x], as it doesnt start at zero. This doesnt apply for player level.

        // level must be between 0 and 99.
        return experienceBrackets[level];
    }


    /// <summary>
    /// Basically gets the percentage of you bar you need to fill for the next level
    /// </summary>
    /// <param name="experience"></param>
    /// <returns></returns>
    public static int GetPercentageOfPlayerExperienceProgress(int experience)
    {
        int playerRank = GetPlayerRankFromExperience(experience);
        // A rank r is reached at the XP for level r - 1, so that value is the lower edge of the
        // bar and the XP for level r is the upper edge.
        int minExperience = GetPlayerRankExperiencePointsFromLevel(playerRank - 1);
        int maxExperience = GetPlayerRankExperiencePointsFromLevel(playerRank);

        int totalExperience = maxExperience - minExperience;
        int currentExperience = (experience - minExperience);
        int percentage = UnityHelper.GetPercentageOfTwoNumbers(currentExperience, totalExperience);

        return percentage;

    }


    /// <summary>
    /// Calculates the damage of a player attack made with a number of gems
    /// </summary>
    /// <param name="gemColour"></param>
    /// <param name="nubmerOfGems"></param>
    /// <param name="attackerPower"></param>
    /// <param name="attackerElement"></param>
    /// <param name="victimDefence"></param>
    /// <param name="victimElement"></param>
    /// <returns></returns>
    public static DamageResultInfo CalculatePlayerAttackDamage(int gemColour, int nubmerOfGems, int attackerPower, int attackerElement, int victimDefence, int victimElement)
    {
        // A special attack is one made with gems matching the attacker's own element. It gets a
        // 1.25× multiplier, and a regular attack gets 1×.
        bool isSpecial = gemColour == attackerElement ? true : false;

        int compatability = GetAttributeCompatability(attackerElement, victimElement);
        float specialMagnification = 1.25f; //This is the magnification that gets added beforethe for Dmg Calc, I use special magnification, because It Seem clear at the time that it was a think that was for special attacks. However it is also applies to regular attacks.
        if (!isSpecial)
        {
            specialMagnification = 1f;
        }

        float dmgEffectivenessMagnification = 1f;
        if (compatability == Constants.DamageTypeEffectiveness.Magnified)
        {
            dmgEffectivenessMagnification = 1.3f;
        }
        if (compatability == Constants.DamageTypeEffectiveness.Weakend)
        {
            dmgEffectivenessMagnification = 0.7f;
        }

        // The table is indexed by number of gems + 1, so the gem count must be between 0 and 44.
        int[] basedDamage = new int[] { 151, 200, 249, 328, 380, 486, 595, 696, 801, 1000, 1045, 1200, 1300, 1442, 1590, 1728, 1887, 1998, 2318, 2460, 2583, 2750, 2898, 3000, 3200, 3276, 3429, 3584, 3741, 3900, 4030, 4192, 4323, 4488, 4620, 4788, 4921, 5092, 5226, 5400, 5535, 5670, 5762, 5984, 5985, 5980 };
        // Worked example for 5 gems: entry 6 is 595. A special, effective attack gives 595 × 1.25
        // × 1.3 = 966.875.
        float baseDamage = basedDamage[nubmerOfGems + 1] * specialMagnification * dmgEffectivenessMagnification;

        // Attack power is scaled against 700, so 966.875 at power 700 floors to 966.
        int fDamage = Mathf.FloorToInt(baseDamage * (attackerPower / 700f)); //fully geared should be at 1042 damage for 5 gems.

        GameManager.Instance.PrintDebug("#COMBAT# Damage Before Armor: " + fDamage);

        //The defence value is capped at 80% of the damage. This means, if your defence is like set at 0, you'll still get 20% of the damage
        int maxDefense = Mathf.RoundToInt(UnityHelper.GetPercentageOfNumber(fDamage, 80f));

        // Defence absorbs at most 80% of the damage. For 966 damage the cap is 773, which leaves
        // at least 193.
        if (victimDefence > maxDefense)
        {
            victimDefence = maxDefense;
        }

        GameManager.Instance.PrintDebug("#COMBAT# Max Attac Capped at: " + maxDefense);
        GameManager.Instance.PrintDebug("#COMBAT# Defence: " + victimDefence);

        fDamage -= victimDefence;
        GameManager.Instance.PrintDebug("#COMBAT# Damage After Armor: " + fDamage);

        // With the cap in place this can only be reached when the damage itself was 0 or less.
        if (fDamage < 0)
        {
            fDamage = 0;
        }

        return new DamageResultInfo {
            Damage = fDamage,
            DamageTypeEffectiveness = compatability
        };
    }

    /// <summary>
    /// Calculates total attack/special damage for a CHARACTER
    /// </summary>
    /// <param name="attackerPower"></param>
    /// <param name="attackerElement"></param>
    /// <param name="victimDefence"></param>
    /// <param name="victimElement"></param>
    /// <returns></returns>
    public static DamageResultInfo CalculateEnemyAttackDamage(int attackerPower, int attackerElement, int victimDefence, int victimElement) {
        int compatability = GetAttributeCompatability(attackerElement, victimElement);
        float dmgEffectivenessMagnification = 1f;
        if (compatability == Constants.DamageTypeEffectiveness.Magnified) {
            dmgEffectivenessMagnification = 1.3f;
        }
        if (compatability == Constants.DamageTypeEffectiveness.Weakend) {
            dmgEffectivenessMagnification = 0.7f;
        }

        int[] basedDamage = new int[4] { 200, 249, 328, 380 };
        // The enemy base damage is a random pick of one of four values. The divisor is 600 and the
        // result is rounded, unlike the player's floored result against 700.
        float baseDamage = basedDamage[UnityHelper.RandomRollInclusive(0, 3)] * dmgEffectivenessMagnification;
        int fDamage = Mathf.RoundToInt(baseDamage * (attackerPower / 600f));

        //The defence value is capped at 80% of the damage. This means, if your defence is like set at 0, you'll still get 20% of the damage
        int maxDefense = Mathf.RoundToInt(UnityHelper.GetPercentageOfNumber(fDamage, 80f));
        if (victimDefence > maxDefense) {
            victimDefence = maxDefense;
        }

        fDamage -= victimDefence;
        // Every enemy hit deals at least 25 damage, whatever the defence.
        if (fDamage < 25) {
            fDamage = 25;
        }
        
        return new DamageResultInfo {
            Damage = fDamage,
            DamageTypeEffectiveness = compatability
        };
    }

    /// <summary>
    /// Calculats attack power with S storyboard skills
    /// </summary>
    /// <param name="attackerPower"></param>
    /// <param name="numberOfGems"></param>
    /// <returns></returns>
    public static int CalculateGSkillAttackPower(int attackerPower, int numberOfGems, float magnification) {
        // The result is 10% of power per gem beyond the first, times magnification. For example,
        // power 1000 with 4 gems at 1× gives 300. A single gem gives 0, which is raised to the
        // floor of 10.
        int attackPower = Mathf.RoundToInt((attackerPower * .1f * (numberOfGems - 1)) * magnification);
        if (attackPower < 10)
            attackPower = 10;
        return attackPower;
    }


    public static DamageResultInfo CalculatePSkillDamage(int attackerPower, int attackerElement, int victimDefence, int victimElement) {

        int compatability = GetAttributeCompatability(attackerElement, victimElement);
        float dmgEffectivenessMagnification = 1f;
        if (compatability == Constants.DamageTypeEffectiveness.Magnified) {
            // A resisted P skill keeps 0.8 of its damage, where other attacks keep 0.7.
            dmgEffectivenessMagnification = 1.3f;
        }
        if (compatability == Constants.DamageTypeEffectiveness.Weakend) {
            dmgEffectivenessMagnification = 0.8f;
        }

        int[] basedDamage = new int[4] { 200, 249, 328, 380 };
        float baseDamage = basedDamage[UnityHelper.RandomRollInclusive(0, 3)] * dmgEffectivenessMagnification;
        int fDamage = Mathf.RoundToInt(baseDamage * (attackerPower / 600f));

        // Defence is subtracted with no 80% cap. The result is floored at 50 instead.
        fDamage -= victimDefence;
        if (fDamage < 50) {
            fDamage = 50;
        }

        return new DamageResultInfo {
            Damage = fDamage,
            DamageTypeEffectiveness = compatability
        };
    }

    /// <summary>
    /// What an awkward function for element compatabilities
    /// </summary>
    /// <param name="attackerElement"></param>
    /// <param name="victimElement"></param>
    /// <returns></returns>
    private static int GetAttributeCompatability(int attackerElement, int victimElement) {
        // The matchups form a cycle: 0 beats 1, 1 beats 3, 3 beats 2, and 2 beats 0. The reverse
        // of each pair is resisted. Same-element pairs, the other pairs and unknown elements give
        // 0.
        int compatability = 0; //0 normal, 1 effective, 2 not effective
        if (attackerElement == 0) {
            if (victimElement == 1) {
                compatability = Constants.DamageTypeEffectiveness.Magnified;
            }
            if (victimElement == 2) {
                compatability = Constants.DamageTypeEffectiveness.Weakend;
            }
        }
        if (attackerElement == 1) {
            if (victimElement == 3) {
                compatability = Constants.DamageTypeEffectiveness.Magnified;
            }
            if (victimElement == 0) {
                compatability = Constants.DamageTypeEffectiveness.Weakend;
            }
        }
        if (attackerElement == 3) {
            if (victimElement == 2) {
                compatability = Constants.DamageTypeEffectiveness.Magnified;
            }
            if (victimElement == 1) {
                compatability = Constants.DamageTypeEffectiveness.Weakend;
            }
        }
        if (attackerElement == 2) {
            if (victimElement == 0) {
                compatability = Constants.DamageTypeEffectiveness.Magnified;
            }
            if (victimElement == 3) {
                compatability = Constants.DamageTypeEffectiveness.Weakend;
            }
        }

        return compatability;
    }

    /// <summary>
    /// Gets attributes with a Guid of the character and thus level and gem progress analysed.
    /// Uses CharacterClass, BaseTier, EvolutionLevel, CharacterClass & Colour to calculate atts
    /// </summary>
    /// <param name="characterSaveKey"></param>
    /// <returns></returns>
    public static Dictionary<int, int> TryGetAttributes(Guid characterSaveKey, List<Model_Character> allCharacters) {
        Dictionary<int, int> atts = new Dictionary<int, int>();

        // A progression entry must exist for this key, and its CharacterID must be present in
        // allCharacters. Both values are dereferenced without a check.
        var characterProgress = Reg.Instance.CharacterProgression.FirstOrDefault(q => q.CharacterSaveKey == characterSaveKey);

        var character = allCharacters.FirstOrDefault(q => q.CharacterID == characterProgress.CharacterID);

        int characterLevel = AttributeBodyMath.GetLevelFromExperience(characterProgress.ExperienceGained, character.EvolutionLevel, character.MaxLevel);

        atts = AttributeBodyMath.GetAttributes(characterLevel, character.MaxLevel, character.EvolutionLevel, character.CharacterClass, character.CharacterColour, character.HiddenTier);

        //For Gem Level Calculation
        if (characterSaveKey != System.Guid.Empty) {
            atts = AddSocketValuesToAttributes(new ModelData_Character {
                CharacterModel = character,
                CharacterSaveKey = characterSaveKey,
                ExperienceGained = characterProgress.ExperienceGained,
                CharacterLevel = characterLevel,
                NumberOfSocketsUsed = characterProgress.NumberOfSocketsUsed,
                AttackSocketPower = characterProgress.AttackSocketPower,
                DefenceSocketPower = characterProgress.DefenceSocketPower,
                HealthSocketPower = characterProgress.HealthSocketPower,
                SkillLevel = characterProgress.SkillLevel
            }, atts);
        }

        return atts;
    }

    /// <summary>
    /// Gets attributes with a Guid of the character and thus level and gem progress analysed.
    /// </summary>
    /// <param name="character"></param>
    /// <returns></returns>
    public static Dictionary<int, int> TryGetAttributes(ModelData_Character character) {
        Dictionary<int, int> atts = new Dictionary<int, int>();

        int characterLevel = AttributeBodyMath.GetLevelFromExperience(character.ExperienceGained, character.CharacterModel.EvolutionLevel, character.CharacterModel.MaxLevel);

        atts = AttributeBodyMath.GetAttributes(characterLevel, character.CharacterModel.MaxLevel, character.CharacterModel.EvolutionLevel, character.CharacterModel.CharacterClass, character.CharacterModel.CharacterColour, character.CharacterModel.HiddenTier);

        //For Gem Level Calculation
        atts = AddSocketValuesToAttributes(character, atts);

        return atts;
    }

    /// <summary>
    /// Try to get attributes with a characters progress
    /// </summary>
    /// <returns></returns>
    public static Dictionary<int, int> TryGetAttributes(Model_Character character) {
        Dictionary<int, int> attributes = new Dictionary<int, int>();

        // Without progress, the character is rated at level 1 with no socket values.
        attributes = AttributeBodyMath.GetAttributes(1, character.MaxLevel, character.EvolutionLevel, character.CharacterClass, character.CharacterColour, character.HiddenTier);

        return attributes;
    }

    /// <summary>
    /// Gets the attribute scores for the character at the given level. For higher levels, pass in levels instead of XP.
    /// </summary>
    /// <param name="currentLevel"></param>
    /// <param name="characterClass"></param>
    /// <param name="characterColour"></param>
    /// <param name="tier"></param>
    /// <param name="maxLevel"></param>
    /// <param name="evolutionLevel"></param>
    /// <returns></returns>
    public static Dictionary<int, int> GetAttributes(int currentLevel, int maxLevel, int evolutionLevel, int characterClass, int characterColour, int tier) {
        Dictionary<int, int> atts = new Dictionary<int, int>();

        float partAAttributeRate = 0;
        float partBAttributeRate = 0;
        float partCAttributeRate = 0;


        int baseTotalAttributeValue = 0;
        // A tier outside 1 to 5 leaves the base at 0, so every attribute comes out 0.
        if (tier == 1) {
            baseTotalAttributeValue = 750;
        } else if (tier == 2) {
            baseTotalAttributeValue = 900;
        } else if (tier == 3) {
            baseTotalAttributeValue = 1500; //This Changed from 1200 to 1500
        } else if (tier == 4) {
            baseTotalAttributeValue = 2400;
        } else if (tier == 5) {
            baseTotalAttributeValue = 3000;
        }

        //Now we have to add an addition per level



        //This is the number that determines the amount of points to be added per additional evolution level. (It's a percentage)
        baseTotalAttributeValue += Mathf.RoundToInt(UnityHelper.GetPercentageOfNumber(baseTotalAttributeValue, 60 * (evolutionLevel - 1)));

        //Set rates per Class

        //STR-BAL-ADV
        if (characterClass == 3) //3 = PARAMEDIC
        {
            partAAttributeRate = 50;
            partBAttributeRate = 30;
            partCAttributeRate = 20;

            //Colour Bonuses
            if (characterColour == 2) //2 = BLUE
            {
                // The 10% colour bonus applies after the evolution increase, so it compounds with
                // it.
                baseTotalAttributeValue += Mathf.RoundToInt(UnityHelper.GetPercentageOfNumber(baseTotalAttributeValue, 10));
            }
        }

        //STR-ADV-BAL
        if (characterClass == 1) //1 = SOLDIER
        {
            partAAttributeRate = 45;
            partBAttributeRate = 40;
            partCAttributeRate = 15;

            //Colour Bonuses
            if (characterColour == 0) //0 = RED
            {
                baseTotalAttributeValue += Mathf.RoundToInt(UnityHelper.GetPercentageOfNumber(baseTotalAttributeValue, 10));
            }
        }

        //ADV-BAL-STR
        if (characterClass == 0) //0 = COLONIST
        {
            partAAttributeRate = 60;
            partBAttributeRate = 25;
            partCAttributeRate = 15;
        }

        //BAL-ADV-STR
        if (characterClass == 4) //4 = ARCHITECH
        {
            partAAttributeRate = 45;
            partBAttributeRate = 35;
            partCAttributeRate = 20;

            //Colour Bonuses
            if (characterColour == 3) //3 = GREEN
            {
                baseTotalAttributeValue += Mathf.RoundToInt(UnityHelper.GetPercentageOfNumber(baseTotalAttributeValue, 10));
            }
        }

        //BAL-STR-ADV
        if (characterClass == 2) //2 = TECHWORKER
        {
            partAAttributeRate = 40;
            partBAttributeRate = 25;
            partCAttributeRate = 35;

            //Colour Bonuses
            if (characterColour == 1) //1 = YELLOW
            {
                baseTotalAttributeValue += Mathf.RoundToInt(UnityHelper.GetPercentageOfNumber(baseTotalAttributeValue, 10));
            }
        }


        // Each class's three rates sum to 100, so the parts split the total. Tier 1, evolution 1,
        // class 1 with colour 0 gives 825, and part A is 45% of that, 371.
        int partA = Mathf.RoundToInt(UnityHelper.GetPercentageOfNumber(baseTotalAttributeValue, partAAttributeRate));
        int partB = Mathf.RoundToInt(UnityHelper.GetPercentageOfNumber(baseTotalAttributeValue, partBAttributeRate));
        int partC = Mathf.RoundToInt(UnityHelper.GetPercentageOfNumber(baseTotalAttributeValue, partCAttributeRate));


        // Max rate calculations based on globals
        /* x2 the basic score max for the max level. */
        int partAMaxScore = partA * 2;
        int partBMaxScore = partB * 2;
        int partCMaxScore = partC * 2;

        //Calculate multiplier from current level to maxlevel.
        float multiplier = (UnityHelper.GetPercentageOfTwoNumbers(currentLevel - 1, maxLevel - 1) / 100f);

        float partARaw = Mathf.Lerp(partA, partAMaxScore, multiplier);
        float partBRaw = Mathf.Lerp(partB, partBMaxScore, multiplier);
        float partCRaw = Mathf.Lerp(partC, partCMaxScore, multiplier);

        // atts is freshly created, so Add cannot hit duplicate keys. Keys 0 to 6 are the layout
        // that callers and AddSocketValuesToAttributes index into.
        atts.Add(Constants.Attributes.Health, Mathf.RoundToInt(partARaw)); //part A
        atts.Add(Constants.Attributes.Attack, Mathf.RoundToInt(partBRaw)); //part B
        atts.Add(Constants.Attributes.Defence, Mathf.RoundToInt(partCRaw)); //part C
        atts.Add(Constants.Attributes.BonusHealth, 0);//health socket
        atts.Add(Constants.Attributes.BonusAttack, 0);//attack socket
        atts.Add(Constants.Attributes.BonusDefence, 0);//defence socket
        atts.Add(Constants.Attributes.SkillLevel, 1);//skill level
        return atts;
    }

    /// <summary>
    /// Gets the value to add for sockets
    /// </summary>
    /// <param name="character"></param>
    /// <param name="attributes"></param>
    /// <returns></returns>
    public static Dictionary<int, int> AddSocketValuesToAttributes(ModelData_Character character, Dictionary<int, int> attributes) {
        // The socket values overwrite the bonus attribute slots, rather than adding to
        // them.
        attributes[Constants.Attributes.BonusAttack] = character.AttackSocketPower;
        attributes[Constants.Attributes.BonusDefence] = character.DefenceSocketPower;
        attributes[Constants.Attributes.BonusHealth] = character.HealthSocketPower;
        // Skill level is never reported below 1.
        attributes[Constants.Attributes.SkillLevel] = Mathf.Max(character.SkillLevel, 1);

        return attributes;
    }

    /// <summary>
    /// Gets the max value for the number of sockets counted and added together
    /// </summary>
    /// <param name="socketType">HEALTH, ATTACK OR DEFENCE</param>
    /// <param name="numberOfSockets"></param>
    /// <returns></returns>
    public static int GetMaxValueForSocketNumber(int socketType, int numberOfSockets) {
        int value = 0;
        // Each socket adds at most 10 attack, 15 defence or 20 health. An unknown socket type
        // gives 0.
        if (socketType == Constants.Attributes.BonusAttack) {
            value = (numberOfSockets * 10);
        }
        if (socketType == Constants.Attributes.BonusDefence) {
            value = (numberOfSockets * 15);
        }
        if (socketType == Constants.Attributes.BonusHealth) {
            value = (numberOfSockets * 20);
        }

        return value;
    }

    public static float GetHealAmount(int gemsDestroyed) {
        // The heal is based only on the team member with the lowest slot number. The team must not
        // be empty.
        var firstCharacter = Reg.Instance.CurrentGameTeamCharacters.OrderBy(q => q.GetSlotNumber()).FirstOrDefault();
        int defence = firstCharacter.GetDefenceAttribute();
        int globalDamage = defence* gemsDestroyed;       
        // For example, defence 300 with 4 gems gives 1200 / 6 = 200.
        float healAmount = Mathf.RoundToInt(globalDamage / 6f);

        return healAmount;
    }
}
