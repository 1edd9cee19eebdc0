/*
 * Static helpers that play DOTween show and hide animations for navigation pages and record the
 * result in Reg.Instance. The appear helpers use From() to animate from an offset back to the
 * current layout, then clear NavigationPageIsTweening and mark panelToShow as the open page. The
 * hide helpers slide the current page away and restore its layout and alpha for its next showing.
 * They then call PanelTransition_OnAppear on panelToShow to start the next page's entry and
 * deactivate the old page.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;

public static class NavigationAnimations{
    public static void OnAppear_SlidePageIntoView(CanvasGroup canvasGroup, RectTransform rectTransform, Transform panelToShow){
        canvasGroup.alpha = 1;
        // From() animates from x = 800 back to where the page already sits, so its resting layout
        // is the target.
        rectTransform.DOAnchorPosX(800, 0.3f)
            .From().OnComplete(()=>{
                Reg.Instance.NavigationPageIsTweening = false;
                Reg.Instance.CurrentNavigationPageOpen = panelToShow;
            });
    }
    
    public static void OnAppear_SlideTopBarAndPanelIntoView(RectTransform TopPanel, RectTransform ContentPanel, Transform panelToShow){
       
       var seq = DOTween.Sequence();
       // The steps run in sequence: the top bar drops in from y = -250 over 0.3 s, then the
       // content slides in from x = 900 over 0.3 s. The callback fires at 0.6 s.
       seq.Append(TopPanel.DOAnchorPosY(-250, 0.3f).From())
       .Append(ContentPanel.DOAnchorPosX(900, 0.3f).From())
       .AppendCallback(()=>{
           Reg.Instance.NavigationPageIsTweening = false;
           Reg.Instance.CurrentNavigationPageOpen = panelToShow;
       });
    }

    public static void OnAppear_SlideTopBarAndTextFadeIntoView(RectTransform topPanel, RectTransform contentPanel, Transform panelToShow, RectTransform panelTitle){
        TextMeshProUGUI panelTitleTextMesh = panelTitle.GetComponent<TextMeshProUGUI>();

       var seq = DOTween.Sequence();
       seq.Append(contentPanel.DOAnchorPosX(800, 0.3f).From());
       // Inserted at time 0, the title moves and fades in alongside the content. The 0.4 s title
       // tween makes the sequence 0.4 s long, so the callback fires then.
       seq.Insert(0, panelTitle.DOAnchorPosX(100, 0.4f).From());
       if(panelTitleTextMesh != null) {
        seq.Insert(0, panelTitleTextMesh.DOFade(0, 0.4f).From());
       }
       seq.AppendCallback(()=>{
           Reg.Instance.NavigationPageIsTweening = false;
           Reg.Instance.CurrentNavigationPageOpen = panelToShow;
       });
    }

    public static void OnHide_SlidePageOutOfViewAndFade(CanvasGroup canvasGroup, RectTransform rectTransform, Transform panelToShow, GameObject gameObject){
        var seq = DOTween.Sequence();
        seq.Append(rectTransform.DOAnchorPosX (800, 0.3f));
        // The fade takes half of the 0.3 s slide, so the page is invisible before it stops moving.
        seq.Join(canvasGroup.DOFade(0, 0.15f));
        seq.OnComplete(()=>{
            Reg.Instance.NavigationPageIsTweening = false;
            //put back in place
            rectTransform.localPosition = Vector2.zero;
            canvasGroup.alpha = 1;
            panelToShow.GetComponent<BaseNavigationPage>().PanelTransition_OnAppear();
            gameObject.SetActive(false);
        });
    }

    public static void OnHide_SlideTopBarAndTextFade(RectTransform topPanel, RectTransform contentPanel, Transform panelToShow, RectTransform panelTitle, SlideTopBarAndTextFadeAnimationReset animationReset){
        var panelTitleTextMesh = panelTitle.GetComponent<TextMeshProUGUI>();

        var seq = DOTween.Sequence();
        seq.Append(contentPanel.DOAnchorPosX(800, 0.2f));
        // The title slides left by 100 while the content slides right, and the callback runs after
        // the 0.3 s title tween.
        seq.Insert(0, panelTitle.DOAnchorPosX(-100, 0.3f));
        if(panelTitleTextMesh != null) {
            seq.Insert(0, panelTitleTextMesh.DOFade(0, 0.3f));
        }
        seq.AppendCallback(()=>{

            //put back in place
            animationReset.CanvasGroup.alpha = 1;
            contentPanel.localPosition = Vector2.zero;
            topPanel.anchoredPosition = new Vector2(0, -586);
            // Only x is reset; the title keeps its y.
            panelTitle.anchoredPosition = new Vector2(0, panelTitle.anchoredPosition.y);
            // A title without TextMeshProUGUI was not faded, so there is no alpha to restore.
            if(panelTitleTextMesh != null) {
                panelTitle.GetComponent<TextMeshProUGUI>().color = new Color(panelTitleTextMesh.color.r, panelTitleTextMesh.color.g, panelTitleTextMesh.color.b, 1);
            }
            panelToShow.GetComponent<BaseNavigationPage>().PanelTransition_OnAppear();
            animationReset.OriginGameObject.SetActive(false);
           
        });
    }

    public static void OnHide_SlideTopBarAndPanelOutOfView(RectTransform topPanel, RectTransform contentPanel, Transform panelToShow, SlideTopBarAndTextFadeAnimationReset animationReset){
        var seq = DOTween.Sequence();
        // The top bar and the content move one after the other, 0.4 s in total.
        seq.Append(topPanel.DOAnchorPosY(-250, 0.2f));
        seq.Append(contentPanel.DOAnchorPosX(800, 0.2f));
       
        seq.AppendCallback(()=>{
            Reg.Instance.NavigationPageIsTweening = false;
            //put back in place

            animationReset.CanvasGroup.alpha = 1;
            contentPanel.localPosition = Vector2.zero;
            topPanel.anchoredPosition = new Vector2(0, -586);
            panelToShow.GetComponent<BaseNavigationPage>().PanelTransition_OnAppear();
            animationReset.OriginGameObject.SetActive(false);
           
        });
    }
    
}

/// <summary>
/// Bundle passed to the hide helpers: the canvas group whose alpha is restored to 1, and the page
/// object deactivated when the animation ends.
/// </summary>
public class SlideTopBarAndTextFadeAnimationReset {
    public RectTransform RectTransform;
    public CanvasGroup CanvasGroup;
    public GameObject OriginGameObject;
}
