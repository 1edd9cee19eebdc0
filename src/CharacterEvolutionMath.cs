/*
 * Computes the numbers behind character fusion: experience and skill levels gained from material
 * characters, gold costs, the fusion result tier and its experience bonus, socket boosts and
 * socket caps. It also picks random quest rewards and crate drops, where the player's rank, from
 * AttributeBodyMath, limits the rarity and the material tier that can drop. All methods are static
 * and stateless. Randomness comes from UnityHelper, and the skill-up material check is shared by
 * the experience and skill-level calculations.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class CharacterEvolutionMath
{
	/// <summary>
	/// Returns a total experience amount, not a form. Each material is floored at 100 experience,
	/// and an experience-material class adds 1000 per HiddenTier and sets the multiplier to 1 + 0.1
	/// per tier. A colour match with the base adds 0.5. For example, an ExperienceGained of 40,
	/// tier 2 and the same colour gives (100 + 2000) * 1.7 = 3570.
	/// </summary>
	public static int GetNextEnhancedFormFromMaterials(
		ModelData_Character baseCharacter,
		List<ModelData_Character> materials
	)
	{
		int totalExperience = 0;

		foreach (ModelData_Character material in materials)
		{
			// Skill-up materials are kept separately and must not contribute to normal level/skill progression.
			if (IsSkillUpMaterial(material.CharacterModel.CharacterID))
			{
				continue;
			}

			float baseExperience = Mathf.Max(material.ExperienceGained, 100);
			float multiplier = 1f;

			if (
				material.CharacterModel.CharacterClass == Constants.CharacterClasses.ExperienceMaterial
			)
			{
				// The multiplier is set here rather than added to, so the colour bonus below
				// always stacks on top of it.
				baseExperience += (1000 * material.CharacterModel.HiddenTier);
				multiplier = (1f + (0.1f * material.CharacterModel.HiddenTier));
			}
			if (baseCharacter.CharacterModel.CharacterColour == material.CharacterModel.CharacterColour)
			{
				multiplier += 0.5f;
			}

			// Experience is rounded twice: the base before multiplying, and the product
			// afterwards.
			totalExperience += Mathf.RoundToInt(Mathf.RoundToInt(baseExperience) * multiplier);
		}

		return totalExperience;
	}

	/// <summary>
	/// Counts only the materials that IsSkillUpMaterial accepts, which are exactly the ones the
	/// experience total skips; an empty list gives 0.
	/// </summary>
	public static int GetSkillLevelFromMaterials(
		ModelData_Character baseCharacter,
		List<ModelData_Character> materials
	)
	{
		int skillLevels = 0;

		foreach (ModelData_Character material in materials)
		{
			if (IsSkillUpMaterial(material.CharacterModel.CharacterID))
			{
				skillLevels++;
			}
		}

		return skillLevels;
	}

	/// <summary>
	/// The cost is linear in both arguments, for example level 5 with 3 materials gives 5 * 300 =
	/// 1500.
	/// </summary>
	public static int GetCostOfEnhancementFusion(int baseMaterialLevel, int numberOfMaterials)
	{
		return baseMaterialLevel * (100 * numberOfMaterials);
	}

	/// <summary>
	/// For example, 4 sockets and 2 materials give 4 * 200 * 0.75 = 600.
	/// </summary>
	public static int GetCostFromSocketCount(int numberOfMaterials, int totalNumberOfSockets)
	{
		return Mathf.RoundToInt((totalNumberOfSockets * (100 * numberOfMaterials)) * 0.75f);
	}

	/// <summary>
	/// Returns 0 when UnityHelper.RollRandomChance(75) succeeds and 2 otherwise; no other value is
	/// ever produced.
	/// </summary>
	public static int GetQuestSpecialRewardType()
	{
		const int CHARACTER_EXP = 0;
		const int GIFT_BOX = 2;

		if (UnityHelper.RollRandomChance(75))
		{
			return CHARACTER_EXP;
		}
		else
		{
			return GIFT_BOX;
		}
	}

	/// <summary>
	/// The quest's MaxRewardRarity is lowered to the cap that comes from player experience, and
	/// material classes are kept out of the base pool. From rank 2 up, a random sample of materials
	/// is added, their HiddenTier capped at 1 for ranks 2–20, 2 for 21–40, 3 for 41–60 and 4 above
	/// 60. One entry is then drawn from the combined pool.
	/// </summary>
	public static Model_Character GetRandomCharacterFromCrate(
		List<Model_Character> allCharacters,
		Model_Campaign_Quest currentQuest,
		int playerExperience
	)
	{
		int rewardTier = currentQuest.MaxRewardTier;
		int maxRewardRarity = currentQuest.MaxRewardRarity;

		int maxRarityFromExp = GetMaxRewardRarityFromPlayerExperience(playerExperience);

		// Limit the max rarity that can drop to the player's rarity
		if (maxRarityFromExp < maxRewardRarity)
		{
			maxRewardRarity = maxRarityFromExp;
		}

		// Actual character pool from campaign parameters
		List<Model_Character> characterPool = allCharacters
			.Where(q =>
				 q.HiddenTier <= rewardTier
				 && q.Rarity <= maxRewardRarity
				 && q.CharacterClass != Constants.CharacterClasses.EvolutionMaterial
				 && q.CharacterClass != Constants.CharacterClasses.ExperienceMaterial
				 && q.CharacterClass != Constants.CharacterClasses.SocketMaterial
			)
			.ToList();

		int playerRank = AttributeBodyMath.GetPlayerRankFromExperience(playerExperience);

		// Lock supercharges at rank 2
		if (playerRank >= 2)
		{
			List<Model_Character> allSuperCharges = allCharacters
				.Where(q =>
					q.CharacterClass == Constants.CharacterClasses.EvolutionMaterial
					|| q.CharacterClass == Constants.CharacterClasses.ExperienceMaterial
					|| q.CharacterClass == Constants.CharacterClasses.SocketMaterial
				)
				.ToList();

			int maxMaterialTier = 1;

			if (playerRank > 20 && playerRank <= 40)
			{
				maxMaterialTier = 2;
			}

			if (playerRank > 40 && playerRank <= 60)
			{
				maxMaterialTier = 3;
			}

			if (playerRank > 60)
			{
				maxMaterialTier = 4;
			}

			List<Model_Character> supercharges = allSuperCharges
				.Where(q =>
					q.HiddenTier <= maxMaterialTier
				)
				.ToList();

			// Base it on the number of characters in the pool
			int numberOfSuperCharges = Mathf.Max(Mathf.RoundToInt((float)characterPool.Count / 20f), 1);

			characterPool.AddRange(UnityHelper.GetRandomItemsFromList(supercharges, numberOfSuperCharges));
		}

		return UnityHelper.GetRandomItemFromList(characterPool);
	}

	/// <summary>
	/// Ranks up to 20 give 1, 21–40 give 2, 41–60 give 3, 61–80 give 4 and 81–99 give 5. Any rank
	/// above 99 falls through to 1.
	/// </summary>
	public static int GetMaxRewardRarityFromPlayerExperience(int experience)
	{
		int playerRank = AttributeBodyMath.GetPlayerRankFromExperience(experience);

		if (playerRank <= 10)
		{
			return 1;
		}
		if (playerRank > 10 && playerRank <= 20)
		{
			return 1;
		}
		if (playerRank > 20 && playerRank <= 30)
		{
			return 2;
		}
		if (playerRank > 30 && playerRank <= 40)
		{
			return 2;
		}
		if (playerRank > 40 && playerRank <= 50)
		{
			return 3;
		}
		if (playerRank > 50 && playerRank <= 60)
		{
			return 3;
		}
		if (playerRank > 60 && playerRank <= 70)
		{
			return 4;
		}
		if (playerRank > 70 && playerRank <= 80)
		{
			return 4;
		}
		if (playerRank > 80 && playerRank <= 99)
		{
			return 5;
		}

		return 1;
	}

	/// <summary>
	/// The percentage grows by 5 per rank from 25, so rank 10 asks for 75 percent of the base gold
	/// reward.
	/// </summary>
	public static int GetQuestSpecialBitReward(int playerRank, int baseQuestGoldReward)
	{
		int percentageAmount = 25 + (playerRank * 5);
		int giftBoxAmount = Mathf.RoundToInt(UnityHelper.GetPercentageOfNumber(baseQuestGoldReward, percentageAmount));

		return giftBoxAmount;
	}

	/// <summary>
	/// The result is the attribute's range plus one, minus a pool roll, so a roll of 1 gives the
	/// top value: ATK roll 1 gives 10 and roll 10 gives 1.
	/// </summary>
	public static int GetSocketBoost(int attributeType, int numberOfLuckMats)
	{
		GetRandomAmountFromDistributionPool(numberOfLuckMats, 10);

		int result;

		// A lower pool roll gives a higher boost. ATK spans 1–10, DEF 1–7 and HEALTH 1–15, and any
		// other attribute gives 1.
		switch (attributeType)
		{
			case Constants.Attributes.Attack:
				int atkValue = GetRandomAmountFromDistributionPool(numberOfLuckMats, 10);
				int atk = 11 - atkValue;
				result = atk;
				break;
			case Constants.Attributes.Defence:
				int defValue = GetRandomAmountFromDistributionPool(numberOfLuckMats, 7);
				int def = 8 - defValue;
				result = def;
				break;
			case Constants.Attributes.Health:
				int healthValue = GetRandomAmountFromDistributionPool(numberOfLuckMats, 15);
				int health = 16 - healthValue;
				result = health;
				break;
			default:
				result = 1;
				break;
		}

		return result;
	}

	/// <summary>
	/// Builds a list where each value i from 1 to rollRange appears i times, so higher values are
	/// likelier. With rollRange 3 it is [1,2,2,3,3,3]. The first draw is then replaced by any lower
	/// one from numberOfLuckMats extra draws, so more luck mats push the result toward 1. Zero luck
	/// mats leave a single draw.
	/// </summary>
	private static int GetRandomAmountFromDistributionPool(int numberOfLuckMats, int rollRange)
	{
		List<int> modifiers = new List<int>();

		for (int i = 1; i <= rollRange; i++)
		{
			for (int j = 1; j <= i; j++)
			{
				modifiers.Add(i);
			}
		}

		int roll = UnityHelper.GetRandomItemFromList(modifiers);

		for (int i = 0; i < numberOfLuckMats; i++)
		{
			int rollNext = UnityHelper.GetRandomItemFromList(modifiers);

			if (rollNext < roll)
			{
				roll = rollNext;
			}
		}

		return roll;
	}

	/// <summary>
	/// The thresholds start at 1000/100/1 and each rainbow experience material raises them by
	/// 100/10/1. A second raise applies only when baseMaterialColour is itself Rainbow, since every
	/// filtered material has that colour.
	/// </summary>
	public static int GetFusionResultType(List<ModelData_Character> materials, int baseMaterialColour)
	{
		int rainbowWeighting = 1000;
		int colourWeighting = 100;
		int baseWeighting = 1;

		List<ModelData_Character> rainbowMaterials = materials.Where(q => q.CharacterModel.CharacterClass == Constants.CharacterClasses.ExperienceMaterial && q.CharacterModel.CharacterColour == Constants.ElementColours.Rainbow).ToList();

		for (int i = 0; i < rainbowMaterials.Count; i++)
		{
			rainbowWeighting += 100;
			colourWeighting += 10;
			baseWeighting += 1;

			if (rainbowMaterials[i].CharacterModel.CharacterColour == baseMaterialColour)
			{
				rainbowWeighting += 100;
				colourWeighting += 10;
				baseWeighting += 1;
			}
		}

		// With no rainbow materials the inclusive roll spans 0–1000. Rolls 0–1 give Super, rolls
		// up to 100 give Great, and the rest give Good.
		int roll = UnityHelper.RandomRollInclusive(0, rainbowWeighting);
		int result;

		if (roll <= baseWeighting)
		{
			result = Constants.FusionResultTypes.Super;
		}
		else if (roll <= colourWeighting)
		{
			result = Constants.FusionResultTypes.Great;
		}
		else
		{
			result = Constants.FusionResultTypes.Good;
		}

		return result;
	}

	/// <summary>
	/// Great scales the experience by 1.5, Super doubles it, and any other type returns it
	/// unchanged.
	/// </summary>
	public static int GetExperienceBoostFromFusionType(int experience, int fusionType)
	{
		int result;

		switch (fusionType)
		{
			case Constants.FusionResultTypes.Great:
				result = Mathf.RoundToInt(experience * 1.5f);
				break;
			case Constants.FusionResultTypes.Super:
				result = Mathf.RoundToInt(experience * 2.0f);
				break;
			default:
				result = experience;
				break;
		}

		return result;
	}

	/// <summary>
	/// True only for the single character ID fixed here.
	/// </summary>
	public static bool IsSkillUpMaterial(System.Guid characterID)
	{
		return characterID == new System.Guid("600267d5-a252-4cb5-ad33-ec7ceacda66f") ? true : false;
	}

	/// <summary>
	/// The rarity supplies the tens digit and the tier is added to it, so rarity 3 with tier 4
	/// gives 34; the result never exceeds 99.
	/// </summary>
	public static int GetMaxSocketCount(int rarity, int hiddenTier)
	{
		return Mathf.Min((rarity * 10 + hiddenTier), 99);
	}
}
