/*
 * An asset that stores a sprite list by reference; Reg loads it from Resources and copies the list
 * out.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteContainer : ScriptableObject
{
    public List<Sprite> AllSprites;
    private string _objectName = "SpriteContainer";

    public void AddSprites(List<Sprite> allSprites)
    {
        AllSprites = allSprites;
    }

    public List<Sprite> GetSprites()
    {
        return AllSprites;
    }
}
