/*
 * Lab hub page whose entry and exit animations depend on the page it comes from or goes to. It
 * caches its CanvasGroup on awake and passes it to the hide animations as their reset target.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class Page_Lab_Home : BaseNavigationPage
{
    CanvasGroup _canvasGroup;

    protected override void OnAwake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public override void PanelTransition_OnAppear()
    {
        base.PanelTransition_OnAppear();

        // Coming from one of the three lab subpages or from the characters home, as recorded in
        // Reg when this runs, the title text fades in; from anywhere else the whole panel slides
        // in.
        if(Reg.Instance.CurrentNavigationPageOpen == MenuScene_InterfaceManager.Instance.Page_Lab_EnhanceCharacter
            || Reg.Instance.CurrentNavigationPageOpen == MenuScene_InterfaceManager.Instance.Page_Lab_EvolveCharacter
            || Reg.Instance.CurrentNavigationPageOpen == MenuScene_InterfaceManager.Instance.Page_Lab_SocketCharacter)
        {
            NavigationAnimations.OnAppear_SlideTopBarAndTextFadeIntoView(TopPanel, ContentPanel, transform, PanelTitle);
        }
        else if (Reg.Instance.CurrentNavigationPageOpen == MenuScene_InterfaceManager.Instance.Page_Characters_Home)
        {
            NavigationAnimations.OnAppear_SlideTopBarAndTextFadeIntoView(TopPanel, ContentPanel, transform, PanelTitle);
        }
        else
        {
            NavigationAnimations.OnAppear_SlideTopBarAndPanelIntoView(TopPanel, ContentPanel, transform);
        }
    }

    public override void PanelTransition_OnHide(Transform panelToShow)
    {
        base.PanelTransition_OnHide(panelToShow);

        // Leaving for any home page slides the panel out, with no page excepted; any other target
        // gets the title text fade.
        if (panelToShow.GetComponent<BaseNavigationPage>().IsHomePage)
        {
            NavigationAnimations.OnHide_SlideTopBarAndPanelOutOfView(TopPanel, ContentPanel, panelToShow, new SlideTopBarAndTextFadeAnimationReset { CanvasGroup = _canvasGroup, OriginGameObject = this.gameObject });
        }
        else
        {
            NavigationAnimations.OnHide_SlideTopBarAndTextFade(TopPanel, ContentPanel, panelToShow, PanelTitle, new SlideTopBarAndTextFadeAnimationReset { CanvasGroup = _canvasGroup, OriginGameObject = this.gameObject });
        }
    }
}
