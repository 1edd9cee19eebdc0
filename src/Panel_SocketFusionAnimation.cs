/*
 * Animates socket fusion results, one tile per material. SetSocketMaterials must run first: it
 * stores the list, removes trainer materials from it, hides the claim button, resets every tile
 * and shows an icon for each remaining material. TriggerEnhancementAnimation then plays one
 * sequence that slides the tiles in, reveals each material's stat gain in turn and finally fades
 * in the claim button. ResetAnimations returns the tiles and the button to their hidden state.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Panel_SocketFusionAnimation : MonoBehaviour
{
    public Image[] MaterialImages;
    public Sprite[] AttributeIcons;
    public RectTransform MaterialsParentFolder;
    public TextMeshProUGUI FusionResultText;
    public CanvasGroup ClaimResultsButton;

    private List<FusionSocketMaterial> _socketMaterials;

    public void SetSocketMaterials(List<FusionSocketMaterial> socketMaterials)
    {
        _socketMaterials = socketMaterials;

        //Removed trainers from material display
        _socketMaterials.RemoveAll(q => q.CharacterMat.CharacterColour == (int)Constants.ItemColour.Trainer);

        ClaimResultsButton.gameObject.SetActive(false);

        ResetMaterialImages();

        for (int i = 0; i < socketMaterials.Count; i++)
        {
            MaterialImages[i].gameObject.SetActive(true);
            MaterialImages[i].SetSprite("character_icon_" + socketMaterials[i].CharacterMat.SpriteIndex);
        }
    }

    public void TriggerEnhancementAnimation()
    {
        Sequence mySequence = DOTween.Sequence();

        for (int i = 0; i < _socketMaterials.Count; i++)
        {
            // From makes each tile start 1280 units below its laid-out position and rise over 0.6
            // s, one tile after another.
            mySequence.Append(MaterialImages[i].GetComponent<RectTransform>().DOAnchorPosY(-1280, 0.6f).From());
        }

        mySequence.AppendInterval(0.3f);
        for (int i = 0; i < _socketMaterials.Count; i++)
        {
            // The callbacks run after the loop has ended, so they use this per-iteration copy.
            // Capturing i instead would give every callback the final count.
            int localIndex = i;

            // Each material takes 1.2 s here (0.3 shake, 0.1, 0.2 fade, 0.2, 0.4). With two
            // materials the whole sequence runs about 1.2 + 0.3 + 2.4 + 0.2 = 4.1 s.
            mySequence.Append(MaterialImages[i].transform.DOShakeRotation(0.3f, new Vector3(0, 0, 90), 6, 90, true));

            mySequence.AppendInterval(0.1f);
            mySequence.AppendCallback(delegate ()
            {
                MaterialImages[localIndex].transform.FindChild("Effect_SocketFusion_Result").gameObject.SetActive(true);
            });
            mySequence.Append(MaterialImages[localIndex].DOFade(0f, 0.2f));
            mySequence.AppendInterval(0.2f);
            mySequence.AppendCallback(delegate ()
            {
                TextMeshProUGUI resultText = MaterialImages[localIndex].transform.FindChild("Result_Text").GetComponent<TextMeshProUGUI>();
                CanvasGroup resultGroup = MaterialImages[localIndex].transform.FindChild("Result_Text").GetComponent<CanvasGroup>();
                MaterialImages[localIndex].transform.FindChild("Result_Text").gameObject.SetActive(true);
                resultGroup.alpha = 0f;
                resultGroup.DOFade(1f, 0.2f);
                // The result reads "+" and the boost, with a max note added for attack, defence or
                // health. AttributeType also indexes AttributeIcons, so it must be a valid index
                // into that array.
                resultText.text = "+" + _socketMaterials[localIndex].StatBoostAmount;

                if (_socketMaterials[localIndex].AttributeType == Constants.Attributes.Attack)
                {
                    resultText.text = resultText.text + Environment.NewLine + "<size=24>(10 max)</size>";
                }
                if (_socketMaterials[localIndex].AttributeType == Constants.Attributes.Defence)
                {
                    resultText.text = resultText.text + Environment.NewLine + "<size=24>(7 max)</size>";
                }
                if (_socketMaterials[localIndex].AttributeType == Constants.Attributes.Health)
                {
                    resultText.text = resultText.text + Environment.NewLine + "<size=24>(15 max)</size>";
                }

                MaterialImages[localIndex].transform.FindChild("Result_Text").FindChild("Icon_Type").GetComponent<Image>().sprite = AttributeIcons[_socketMaterials[localIndex].AttributeType];
                MaterialImages[localIndex].transform.FindChild("Result_Text").FindChild("Icon_Type").gameObject.SetActive(true);
            });
            mySequence.AppendInterval(0.4f);
        }
        mySequence.AppendCallback(delegate ()
        {
            ClaimResultsButton.gameObject.SetActive(true);
            ClaimResultsButton.alpha = 0f;
        });
        mySequence.Append(ClaimResultsButton.DOFade(1f, 0.2f));
    }

    private void ResetMaterialImages()
    {
        for (int i = 0; i < MaterialImages.Length; i++)
        {
            MaterialImages[i].gameObject.SetActive(false);
            // Restores full alpha, because the reveal fades each tile to 0.
            MaterialImages[i].color = new Color(1f, 1f, 1f, 1);
            MaterialImages[i].transform.FindChild("Effect_SocketFusion_Result").gameObject.SetActive(false);
            MaterialImages[i].transform.FindChild("Result_Text").gameObject.SetActive(false);
        }
    }

    public void ResetAnimations()
    {
        ClaimResultsButton.gameObject.SetActive(false);
        ResetMaterialImages();
    }
}
