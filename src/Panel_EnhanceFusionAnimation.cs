/*
 * Plays the fusion result animation on a lab panel for two flows, enhancement and evolution.
 * SetBaseMaterial must run first: it stores the material list, resets the animated elements
 * through SetEnhanceAnimationDefaults and loads the base and material sprites. Either trigger
 * method then builds one DOTween sequence in which the base image grows in, the ring of materials
 * spins and shrinks away, and a result appears. The enhance path ends by calling the caller's
 * callback, requesting the upgrade comparison page, then resetting and hiding the panel. The
 * evolve path leaves the panel showing the new character, its rarity and the view button.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Panel_EnhanceFusionAnimation : MonoBehaviour
{
    public Image[] MaterialImages;
    public Image BaseMaterialImage;
    public RectTransform MaterialsParentFolder;

    [Header("Enhance Pages")]
    public TextMeshProUGUI FusionResultText;
    public Transform EffectResultTextParticles;

    [Header("Evolve Pages")]
    public CanvasGroup EvolutionResultPanel;
    public Image EvolutionResultCharacterSprite;
    public TextMeshProUGUI[] RarityTexts;
    public List_RarityStars StarsList;
    public CanvasGroup ViewCharacterButton;
    public Transform EffectResultEvolutionParticles;
    public AnimationCurve EvolveTextBounceAnimationCurve;

    private List<int> _materialSpriteIndexes;

    public void SetBaseMaterial(int baseMatSpriteIndex, List<int> materialSpriteIndexes, bool useCharacterIcon = true)
    {
        _materialSpriteIndexes = materialSpriteIndexes;
        // The reset comes before the sprites are set, so the scale of 4 applied below for a full
        // sprite is not overwritten by the default scale of 3.
        SetEnhanceAnimationDefaults();

        if (useCharacterIcon)
            BaseMaterialImage.SetSprite("character_icon_" + baseMatSpriteIndex);
        else
        {
            BaseMaterialImage.SetSprite("character_sprite_" + baseMatSpriteIndex);
            BaseMaterialImage.transform.localScale = new Vector3(4f, 4f);
        }

        // Fills image slots in list order, so the list must have no more entries than
        // MaterialImages. Slots past the end of the list keep whatever active state they had,
        // because nothing here hides them.
        for (int i = 0; i < materialSpriteIndexes.Count; i++)
        {
            MaterialImages[i].gameObject.SetActive(true);
            MaterialImages[i].SetSprite("character_icon_" + materialSpriteIndexes[i]);
        }
    }

    public void TriggerEnhancementAnimation(Action<int, int> onCompleteCallback, int newExperienceAdded, int nextSkillLevel, int fusionType)
    {
        Sequence mySequence = DOTween.Sequence();

        // A fusionType that matches none of the three constants leaves the text from the previous
        // run.
        if (fusionType == Constants.FusionResultTypes.Good)
            FusionResultText.text = "GOOD";
        else if (fusionType == Constants.FusionResultTypes.Great)
            FusionResultText.text = "GREAT" + Environment.NewLine + "<size=50>+150%</size>";
        else if (fusionType == Constants.FusionResultTypes.Super)
            FusionResultText.text = "SUPER!" + Environment.NewLine + "<size=50>+200%</size>";

        // Starting from the defaults of scale 3 and alpha 0, the base image shrinks to 1 over 0.5
        // s and fades in during the first 0.2 s.
        mySequence.Append(BaseMaterialImage.transform.DOScale(new Vector3(1f, 1f), 0.5f));
        mySequence.Join(BaseMaterialImage.DOFade(1, 0.2f));
        mySequence.AppendCallback(delegate ()
        {
            MaterialsParentFolder.gameObject.SetActive(true);
        });
        // These three tweens run together. The ring fades to 0.9 while it turns 560 degrees about
        // z and shrinks from 1 to 0.2 at constant speed over 2 s. It then fades out over 0.2 s.
        mySequence.Append(MaterialsParentFolder.GetComponent<CanvasGroup>().DOFade(0.9f, 0.2f));
        mySequence.Join(MaterialsParentFolder.DORotate(new Vector3(0f, 0f, 560f), 2, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
        mySequence.Join(MaterialsParentFolder.transform.DOScale(new Vector3(0.2f, 0.2f), 2).SetEase(Ease.Linear));
        mySequence.Append(MaterialsParentFolder.GetComponent<CanvasGroup>().DOFade(0f, 0.2f));
        mySequence.AppendCallback(delegate ()
        {
            MaterialsParentFolder.gameObject.SetActive(false);
        });
        mySequence.AppendInterval(0.1f);
        mySequence.AppendCallback(delegate ()
        {
            FusionResultText.gameObject.SetActive(true);
            EffectResultTextParticles.gameObject.SetActive(true);
        });
        // The punch and the text slide overlap. From makes the text start at x = -800 and move to
        // its laid-out position after a 0.3 s delay.
        mySequence.Append(BaseMaterialImage.transform.DOPunchScale(new Vector3(0.5f, 0.5f), 0.8f, 1));
        mySequence.Join(FusionResultText.GetComponent<RectTransform>().DOAnchorPosX(-800f, 0.2f).From().SetDelay(0.3f));
        mySequence.AppendInterval(1.5f);
        // About 5.1 s in (0.5 + 2 + 0.2 + 0.1 + 0.8 + 1.5), the caller receives the experience and
        // skill values and navigation is requested. The panel is reset and hidden 1 s later.
        mySequence.AppendCallback(delegate ()
        {
            onCompleteCallback(newExperienceAdded, nextSkillLevel);
            MenuScene_InterfaceManager.Instance.RequestNavigationPage(MenuScene_InterfaceManager.Instance.Page_Lab_CharacterUpgradeComparison);
        });
        mySequence.AppendInterval(1f);
        mySequence.AppendCallback(delegate ()
        {
            SetEnhanceAnimationDefaults();
            this.gameObject.SetActive(false);
        });
    }

    public void TriggerEvolveAnimation(Model_Character newUnlockedCharacter)
    {
        for (int i = 0; i < RarityTexts.Length; i++)
        {
            RarityTexts[i].gameObject.SetActive(false);
        }

        Sequence mySequence = DOTween.Sequence();

        mySequence.Append(BaseMaterialImage.transform.DOScale(new Vector3(2f, 2f), 0.5f));
        mySequence.Join(BaseMaterialImage.DOFade(1, 0.2f));
        mySequence.AppendCallback(delegate ()
        {
            MaterialsParentFolder.gameObject.SetActive(true);
        });
        mySequence.Append(MaterialsParentFolder.GetComponent<CanvasGroup>().DOFade(0.9f, 0.2f));
        mySequence.Join(MaterialsParentFolder.DORotate(new Vector3(0f, 0f, 560f), 2, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
        mySequence.Join(MaterialsParentFolder.transform.DOScale(new Vector3(0.2f, 0.2f), 2).SetEase(Ease.Linear));
        mySequence.Append(MaterialsParentFolder.GetComponent<CanvasGroup>().DOFade(0f, 0.2f));
        mySequence.AppendCallback(delegate ()
        {
            MaterialsParentFolder.gameObject.SetActive(false);
            // The particles start as the ring disappears, and 0.5 s later the base image switches
            // to the new character's full sprite.
            EffectResultEvolutionParticles.gameObject.SetActive(true);
        });
        mySequence.AppendInterval(0.5f);
        mySequence.AppendCallback(delegate ()
        {
            BaseMaterialImage.SetSprite("character_sprite_" + newUnlockedCharacter.SpriteIndex);
        });
        mySequence.AppendInterval(1f);
        mySequence.AppendCallback(delegate ()
        {
            ViewCharacterButton.alpha = 0f;
            ViewCharacterButton.gameObject.SetActive(true);

            StarsList.SetRarityStarsCenterd(newUnlockedCharacter.Rarity);
            StarsList.GetComponent<CanvasGroup>().alpha = 0f;
            StarsList.gameObject.SetActive(true);

            EvolutionResultPanel.gameObject.SetActive(true);
            EvolutionResultPanel.alpha = 0f;
        });

        // Rarity is treated as 1-based, so rarity 3 picks RarityTexts[2]. The lookup happens when
        // the method is called, so a rarity outside 1 to RarityTexts.Length throws here and not
        // inside a sequence callback.
        TextMeshProUGUI rarityText = RarityTexts[newUnlockedCharacter.Rarity-1];

        mySequence.Append(EvolutionResultPanel.DOFade(1f, 0.5f));
        mySequence.AppendCallback(delegate ()
        {
            rarityText.gameObject.SetActive(true);
        });
        // From makes the label start at scale 3 and shrink to its normal size along
        // EvolveTextBounceAnimationCurve, while the stars fade in alongside it.
        mySequence.Append(rarityText.DOScale(3f, 0.4f).From().SetEase(EvolveTextBounceAnimationCurve));
        mySequence.Join(StarsList.GetComponent<CanvasGroup>().DOFade(1f, 0.5f));
        mySequence.AppendInterval(0.9f);
        mySequence.Join(ViewCharacterButton.DOFade(1f, 0.5f));
    }

    /// <summary>
    /// Puts the panel in the state both sequences start from. The panel and the ring are
    /// transparent, the ring is at scale 1 and hidden, the base image is at scale 3 and
    /// transparent, and the enhance text and particles are hidden. The null checks let it run when
    /// those enhance-only references are unassigned.
    /// </summary>
    private void SetEnhanceAnimationDefaults()
    {
        MaterialsParentFolder.transform.localScale = new Vector3(1f, 1f);
        GetComponent<CanvasGroup>().alpha = 0f;
        if (FusionResultText != null)
            FusionResultText.gameObject.SetActive(false);
        BaseMaterialImage.transform.localScale = new Vector3(3f, 3f);
        BaseMaterialImage.color = new Color(1f, 1f, 1f, 0f);
        MaterialsParentFolder.GetComponent<CanvasGroup>().alpha = 0f;
        MaterialsParentFolder.gameObject.SetActive(false);
        if (EffectResultTextParticles != null)
            EffectResultTextParticles.gameObject.SetActive(false);
    }
}
