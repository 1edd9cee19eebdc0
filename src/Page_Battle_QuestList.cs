/*
 * Battle quest list page. It always fades its title in on appear. On hide it chooses between
 * sliding the whole panel out and fading the title, depending on the target page.
 */
using UnityEngine;

public sealed class Page_Battle_QuestList : BaseNavigationPage
{   // Generic
    CanvasGroup _canvasGroup;

    protected override void OnAwake() {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public override void PanelTransition_OnAppear() {
        base.PanelTransition_OnAppear();

        // Transition Animation
        NavigationAnimations.OnAppear_SlideTopBarAndTextFadeIntoView(TopPanel, ContentPanel, this.transform, PanelTitle);
    }

    public override void PanelTransition_OnHide(Transform panelToShow) {
        base.PanelTransition_OnHide(panelToShow);

        // Transition Animation
        if (panelToShow.GetComponent<BaseNavigationPage>().IsHomePage && panelToShow != MenuScene_InterfaceManager.Instance.Page_Battle_CampaignList) {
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
