/*
 * Battle campaign list page that picks its slide animations from where navigation comes from and
 * where it goes. On appear it fades the title in only when the page currently open is the quest
 * list. On hide it slides the whole panel out when the target is a home page, otherwise it fades
 * the title, and it hands its CanvasGroup and GameObject to the animation for reset.
 */
using UnityEngine;

public sealed class Page_Battle_CampaignList : BaseNavigationPage
{
    // Generic
    CanvasGroup _canvasGroup;

    protected override void OnAwake() {
        // Cached once, because every hide animation receives this group for its reset.
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public override void PanelTransition_OnAppear() {
        base.PanelTransition_OnAppear();

        // Transition Animation
        if (Reg.Instance.CurrentNavigationPageOpen == MenuScene_InterfaceManager.Instance.Panel_Battle_QuestList) {
            NavigationAnimations.OnAppear_SlideTopBarAndTextFadeIntoView(TopPanel, ContentPanel, this.transform, PanelTitle);
        } else {
            NavigationAnimations.OnAppear_SlideTopBarAndPanelIntoView(TopPanel, ContentPanel, this.transform);
        }
    }

    public override void PanelTransition_OnHide(Transform panelToShow) {
        // Base runs first, so the history and back flag are settled before the animation starts.
        base.PanelTransition_OnHide(panelToShow);

        // Transition Animation
        if (panelToShow.GetComponent<BaseNavigationPage>().IsHomePage) {
            NavigationAnimations.OnHide_SlideTopBarAndPanelOutOfView(TopPanel, ContentPanel, panelToShow, new SlideTopBarAndTextFadeAnimationReset {
                CanvasGroup = _canvasGroup,
                OriginGameObject = this.gameObject,
            });
        } else {
            // Transition Animation
            NavigationAnimations.OnHide_SlideTopBarAndTextFade(TopPanel, ContentPanel, panelToShow, PanelTitle, new SlideTopBarAndTextFadeAnimationReset {
                CanvasGroup = _canvasGroup,
                OriginGameObject = this.gameObject,
            });
        }
    }
}
