/*
 * Builds character level labels, showing "Max Level" once the level reaches maxLevel and "Lv."
 * with the level otherwise. The formatted variant wraps the label in rich-text size and colour
 * tags unless the matching font size is -1.
 */
using UnityEngine;

public static class ResourceStringHelpers
{
	public static string GetCharacterLevelLabelFormatted(
		int level,
		int maxLevel,
		int levelFontSize = -1,
		int maxLevelFontSize = -1
	)
	{
		string result;

		// Only exact equality counts as max level, so a level above maxLevel still shows as "Lv.".
		if (level == maxLevel)
		{
			if (maxLevelFontSize == -1)
			{
				result = "Max Level";
			}
			else
			{
				result = string.Format("<size={0}><color=#FFED00FF>Max Level</color></size>", maxLevelFontSize);
			}
		}
		else
		{
			if (levelFontSize == -1)
			{
				// Levels below 1 are shown as 1, so a level of 0 gives "Lv.1".
				result = "Lv." + Mathf.Max(level, 1);
			}
			else
			{
				result = string.Format("<color=white><size={0}>Lv.</size>{1}</color>", levelFontSize, Mathf.Max(level, 1));
			}
		}

		return result;
	}

	public static string GetCharacterLevelLabel(
		int level,
		int maxLevel
	)
	{
		string result;

		if (level == maxLevel)
		{
			result = "Max Level";
		}
		else
		{
			result = "Lv." + Mathf.Max(level, 1);
		}

		return result;
	}
}
