/*
 * Sets up the battle floor's entrance and exit animations. AnimateIntro shows one elemental sprite
 * per enemy in the current room, plays a sound and moves the camera along Z while fading the
 * material in. AnimateOutro moves the camera away and then puts back the starting Z and
 * transparency.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class Animation_BattleFloorIntro : MonoBehaviour
{
    public SpriteRenderer[] CurrentColorSprites;
    public Transform RenderTextureCamera;
  public Material RenderTextrueMaterial;
  public float CameraTweenStart;
  public float CameraTweenEnd;
  public AnimationCurve _bounceAnimationCurve;

  Renderer _renderer;

  void Awake()
  {
    _renderer = GetComponent<Renderer>();
    // Starting fully transparent lets the intro's DOFade bring the floor in from alpha 0;
    // AnimateOutro restores this same value.
    RenderTextrueMaterial.color = new Color(1,1,1,0);
  }

  public void AnimateIntro()
  {
    // Every slot is hidden first, so slots beyond the current enemy count stay hidden instead of
    // keeping an earlier room's sprites.
    for(int i = 0; i < CurrentColorSprites.Length; i++)
    {
      CurrentColorSprites[i].gameObject.SetActive(false);
    }
    var slotIndex = 0;
    foreach(var enemy in Reg.Instance.CurrentRoomEnemies)
    {
      CurrentColorSprites[slotIndex].gameObject.SetActive(true);
                CurrentColorSprites[slotIndex].SetSprite("ElementalTilemap_" + enemy.GetElementType());
                slotIndex++;
    }
		MasterAudio.PlaySound("ui_battleFloor_FloorIntro");
               


    var sequence = DOTween.Sequence();
    sequence.Append(RenderTextureCamera.DOMoveZ(CameraTweenEnd, 0.7f).SetEase(_bounceAnimationCurve));
    // Join starts the one-second fade together with the 0.7-second camera move rather than after
    // it.
    sequence.Join(RenderTextrueMaterial.DOFade(1, 1));
  }

  public void AnimateOutro()
  {
    var sequence = DOTween.Sequence();
    // The camera is snapped to CameraTweenStart only once the move to -2.14 completes, which
    // prepares it for the next intro.
    sequence.Append(RenderTextureCamera.DOMoveZ(-2.14f, 1).OnComplete(() =>{
                RenderTextureCamera.position = new Vector3(RenderTextureCamera.position.x, RenderTextureCamera.position.y, CameraTweenStart);
                RenderTextrueMaterial.color = new Color(1, 1, 1, 0);
                
    }));
   
  }
}
