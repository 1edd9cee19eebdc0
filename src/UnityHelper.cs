/*
 * Stateless helpers shared across the game: colour conversion, and 2D physics lookups that return
 * the first collider on one named layer matching an optional tag. It also holds random picks and
 * rolls built on UnityEngine.Random, percentage arithmetic, and small formatting, audio and camera
 * utilities. Each method works only on its arguments and on Unity's global state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public static class UnityHelper
{
    public static Color ConvertBinaryColour(Color color)
    {
        return ConvertBinaryColour(color.r, color.g, color.b);
    }

    /// <summary>
    /// Scales 0–255 channel values to Unity's 0–1 range with full alpha; (255, 128, 0) gives (1,
    /// about 0.502, 0, 1).
    /// </summary>
    public static Color ConvertBinaryColour(float r, float g, float b)
    {
        return new Color(r / 255, g / 255, b / 255, 1);
    }

    /// <summary>
    /// Accepts six hex digits with or without a leading '#'; "#FF8000" gives (255, 128, 0, 255).
    /// Characters after the sixth are ignored, a shorter string makes Substring throw, and an empty
    /// string throws at the first index check.
    /// </summary>
    public static Color ConvertHexToColor(string hex)
    {
        if (hex[0] == '#')
        {
            hex = hex.Substring(1);
        }
        byte red = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte green = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte blue = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

        return new Color32(red, green, blue, 255);
    }

    /// <summary>
    /// Casts the ray on the single layer named by layermask and keeps up to 10 hits. It returns the
    /// first filled result whose tag matches, or the first hit of any tag when tag is null or
    /// empty, and null when nothing qualifies.
    /// </summary>
    public static GameObject FindEntityRayCastNonAlloc(Vector3 origin, Vector2 direction, float distance, string layermask, string tag)
    {
        RaycastHit2D[] raycastHit2D = new RaycastHit2D[10]; //This the highest amount of possible enemies that could theoretically be on the same vertical cell.
        int rayCastNonAllocHitCount = Physics2D.RaycastNonAlloc(origin: origin, direction: direction, results: raycastHit2D, distance: distance, layerMask: 1 << UnityEngine.LayerMask.NameToLayer(layermask));
        if (rayCastNonAllocHitCount > 0)
        {
            for (int hitIndex = 0; hitIndex < raycastHit2D.Length; hitIndex++)
            {
                // The buffer is new on each call, so unfilled slots hold default hits with no
                // collider and are skipped.
                if (raycastHit2D[hitIndex].collider == null)
                {
                    continue;
                }
                if (String.IsNullOrEmpty(tag))
                {
                    return raycastHit2D[hitIndex].collider.gameObject;
                }
                if (raycastHit2D[hitIndex].collider.tag == tag)
                {
                    return raycastHit2D[hitIndex].collider.gameObject;
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Queries the axis-aligned bounds of collider2D, so the given collider can itself be returned
    /// if it lies on that layer and matches the tag.
    /// </summary>
    public static GameObject FindEntityOverlapAreaAlloc(Collider2D collider2D, string layermask, string tag)
    {
        var entities = Physics2D.OverlapAreaAll(
            pointA: collider2D.bounds.min,
            pointB: collider2D.bounds.max,
            layerMask: 1 << UnityEngine.LayerMask.NameToLayer(layermask));

        for (int entityIndex = 0; entityIndex < entities.Length; entityIndex++)
        {
            if (String.IsNullOrEmpty(tag))
            {
                return entities[entityIndex].gameObject;
            }
            if (entities[entityIndex].tag == tag)
            {
                return entities[entityIndex].gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Only whether something was hit matters, so a one-slot buffer is enough.
    /// </summary>
    public static bool RayCastNonAllocInDirection(Vector3 origin, Vector2 direction, float distance, string layermask)
    {
        RaycastHit2D[] hits = new RaycastHit2D[1];
        int rayCastNonAllocHitCount = Physics2D.RaycastNonAlloc(origin: origin, direction: direction, results: hits, distance: distance, layerMask: 1 << UnityEngine.LayerMask.NameToLayer(layermask));
        return (rayCastNonAllocHitCount > 0);
    }

    /// <summary>
    /// An empty list returns default(T) instead of throwing. Otherwise the index is drawn from 0 to
    /// Count - 1, so 4 items give 0 to 3.
    /// </summary>
    public static T GetRandomItemFromList<T>(List<T> someList)
    {
        if (someList.Count == 0)
        {
            return someList.FirstOrDefault();
        }
        int randomIndex = RandomRollInclusive(0, someList.Count - 1);
        return someList.Skip(randomIndex).Take(1).First();
    }

    public static IEnumerable<T> GetRandomItemsFromList<T>(this IEnumerable<T> source, int count)
    {
        // Take stops at the source size, so asking for more items than exist returns all of them
        // in shuffled order.
        return source.Shuffle().Take(count);
    }

    public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
    {
        // Orders by a new Guid for each element. The result is lazy, so enumerating it twice gives
        // two different orders.
        return source.OrderBy(x => Guid.NewGuid());
    }

    public static int RandomRollInclusive(int min, int max)
    {
        // Unity's integer Random.Range excludes its upper bound, so one is added; (1, 6) draws
        // from 1 to 6.
        return Random.Range(min, max + 1);
    }

    /// <summary>
    /// A chance of 100 or more always passes and 0 or less always fails. Between those, the draw
    /// covers 0 to 100 and passes when it is below chance, so chance 30 passes on 0 to 29.
    /// </summary>
    public static bool RollRandomChance(int chance = 50)
    {
        if (chance >= 100)
        {
            return true;
        }
        if (chance <= 0)
        {
            return false;
        }

        return RandomRollInclusive(0, 100) < chance;
    }

    public static float GetPercentageOfNumber(float original, float percentage)
    {
        // 15 percent of 200 is 200 * 0.15 = 30.
        return original * (percentage / 100.0f);
    }

    /// <summary>
    // This function will return what percentage a fraction is or calculate the percentage that a number represents
    // If you are going to supply a fraciton as the whole number the fraction that are completed, then the remining is the wholeNumber.
    // The second number is the whole factor of the fraction, so for instance 5/10 = 50%. 
    /// </summary>
    /// <param name="fraction"></param>
    /// <param name="wholeNumber"></param>
    /// <returns></returns>
    public static int GetPercentageOfTwoNumbers(float fraction, float wholeNumber)
    {
        // Fraction 1 with wholeNumber 3 gives 33.33, which rounds to 33.
        return Mathf.RoundToInt((fraction * 100.0f) / wholeNumber);
    }

    public static bool IsSoundPlaying(string groupName)
    {
        // True while any MasterAudio variation of that sound group is playing.
        return MasterAudio.GetAllPlayingVariations().Any(q => q.SoundGroupName == groupName);
    }

    /// <summary>
    /// Projects the transform's world origin to the screen through the canvas camera, then back
    /// into the world through worldCamera. The screen depth is discarded when stored in a Vector2,
    /// so the second step unprojects at zero distance from worldCamera.
    /// </summary>
    public static Vector2 GetWorldPostionFromCanvas(Camera canvasCamera, Camera worldCamera, Transform targetPosition)
    {
        Vector2 screenPoint = canvasCamera.WorldToScreenPoint(targetPosition.TransformPoint(Vector3.zero));
        return worldCamera.ScreenToWorldPoint(screenPoint);
    }

    /// <summary>
    /// Uses local time and the current culture's calendar. With FirstDay and Monday, week 1 is the
    /// week holding 1 January, and each new week starts on a Monday.
    /// </summary>
    public static int GetWeekOfYear()
    {
        var culture = CultureInfo.CurrentCulture;
        var date = System.DateTime.Now;
        return culture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
    }

    /// <summary>
    /// Groups thousands with the current culture's separator and always shows at least one digit;
    /// 1234567 gives "1,234,567" in an English culture and 0 gives "0".
    /// </summary>
    public static string GetCommaDelimitedNumber(int number)
    {
        return number.ToString("#,##0");
    }
}
