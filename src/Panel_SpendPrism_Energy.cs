/*
 * Handles the two buttons of a panel that offers to spend a prism for energy. Both buttons slide
 * the content up and fade the overlay over 0.5 s, then hide the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Panel_SpendPrism_Energy : MonoBehaviour
{
    public Image BlackMaskOverlay;
    public RectTransform ContentArea;

    public void OnClick_SpendPrism()
    {
        // Spending uses one prism and sets energy to the maximum allowed by the player's
        // experience. Both changes are announced and saved before the closing animation starts.
        Reg.Instance.PlayerAccountProgression.PrismsAttained -= 1;
        Reg.Instance.PlayerAccountProgression.CurrentEnergy = AttributeBodyMath.GetMaxPlayerEnergyFromExperience(Reg.Instance.PlayerAccountProgression.ExperienceGained);
        Messenger.Broadcast(Constants.Messages.Player_PrismSpent.ToString(), new GenericMessage() { IntValue = 1 });
        Messenger.Broadcast(Constants.Messages.Player_Energy_Refreshed.ToString(), new GenericMessage());
        Reg.Instance.Save();
        BlackMaskOverlay.DOFade(0f, 0.5f).OnComplete(delegate ()
        {
            BlackMaskOverlay.gameObject.SetActive(false);
        });
        ContentArea.DOAnchorPosY(1280f, 0.5f).OnComplete(delegate ()
        {
            // The content is moved back to the origin after it has left the screen, so it is in
            // place when the panel is shown again.
            ContentArea.localPosition = Vector3.zero;
            this.gameObject.SetActive(false);
        });
    }

    public void OnClick_ClosePanel()
    {
        BlackMaskOverlay.DOFade(0f, 0.5f).OnComplete(delegate ()
        {
            BlackMaskOverlay.gameObject.SetActive(false);
        });
        ContentArea.DOAnchorPosY(1280f, 0.5f).OnComplete(delegate ()
        {
            ContentArea.localPosition = Vector3.zero;
            this.gameObject.SetActive(false);
        });
    }
}
