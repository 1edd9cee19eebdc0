/*
 * Assigns a sprite by exact name to a SpriteRenderer or UI Image, searching
 * Reg.Instance.SpriteResources.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class SpriteExtension
{
  public static void SetSprite(this SpriteRenderer spriteRenderer, string spriteName)
  {
    // If no name matches, FirstOrDefault yields null and the sprite is cleared.
    spriteRenderer.sprite = Reg.Instance.SpriteResources.FirstOrDefault(q => q.name == spriteName);
  }

  public static void SetSprite(this Image image, string spriteName)
  {
    image.sprite = Reg.Instance.SpriteResources.FirstOrDefault(q => q.name == spriteName);
  }

}
