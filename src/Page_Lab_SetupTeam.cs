/*
 * Lab team setup page that refreshes the team list each time it appears and uses the same slide
 * and fade animations as its sibling pages.
 */
using UnityEngine.UI;

public class Page_Lab_SetupTeam : BaseNavigationPage
{
    public Image PanelBackgroundImage;
    public List_Team ListTeams;

    UnityEngine.CanvasGroup _canvasGroup;

    protected override void OnAwake()
    {
        _canvasGroup = GetComponent<UnityEngine.CanvasGroup>();
    }

    public override void PanelTransition_OnAppear()
    {
        base.PanelTransition_OnAppear();
        NavigationAnimations.OnAppear_SlideTopBarAndTextFadeIntoView(TopPanel, ContentPanel, transform, PanelTitle);

        // Called on every appearance, so team changes made elsewhere show up on each visit.
        ListTeams.UpdateOverviewPanel();
    }

    public override void PanelTransition_OnHide(UnityEngine.Transform panelToShow)
    {
        base.PanelTransition_OnHide(panelToShow);

        // Only the characters home is excluded from the slide-out; going there, or to any non-home
        // page, fades the title text instead.
        if (panelToShow.GetComponent<BaseNavigationPage>().IsHomePage && panelToShow != MenuScene_InterfaceManager.Instance.Page_Characters_Home)
        {
            NavigationAnimations.OnHide_SlideTopBarAndPanelOutOfView(TopPanel, ContentPanel, panelToShow, new SlideTopBarAndTextFadeAnimationReset { CanvasGroup = _canvasGroup, OriginGameObject = this.gameObject });
        }
        else
        {
            NavigationAnimations.OnHide_SlideTopBarAndTextFade(TopPanel, ContentPanel, panelToShow, PanelTitle, new SlideTopBarAndTextFadeAnimationReset { CanvasGroup = _canvasGroup, OriginGameObject = this.gameObject });
        }
    }
}
