/*
 * Team selection page for battle. It fades its title in and refreshes the team list's overview
 * panel each time it appears. On hide it slides fully out only toward a home page other than the
 * characters home page.
 */
using UnityEngine;
using UnityEngine.UI;

public class Page_Battle_SelectTeam : BaseNavigationPage
{
    // Generic
    CanvasGroup _canvasGroup;

    // Panel specific
    public Image PanelBackgroundImage;
    public List_Team ListTeams;

    protected override void OnAwake() {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public override void PanelTransition_OnAppear() {
        base.PanelTransition_OnAppear();

        // Transition Animation
        NavigationAnimations.OnAppear_SlideTopBarAndTextFadeIntoView(TopPanel, ContentPanel, this.transform, PanelTitle);

        // Runs on every appear, after the animation has started, so team changes made elsewhere
        // show up.
        ListTeams.UpdateOverviewPanel();
    }

    public override void PanelTransition_OnHide(Transform panelToShow) {
        base.PanelTransition_OnHide(panelToShow);

        // Transition Animation
        if (panelToShow.GetComponent<BaseNavigationPage>().IsHomePage && panelToShow != MenuScene_InterfaceManager.Instance.Page_Characters_Home) {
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
