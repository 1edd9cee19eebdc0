/*
 * Base class for menu pages. Awake caches the RectTransform and then calls the OnAwake hook that
 * subclasses override. Hiding a page can append it to the shared Reg navigation history when
 * navigation moves forward.
 */
using System.Linq;
using UnityEngine;

public class BaseNavigationPage : MonoBehaviour
{
	[Header("Navigation Components")]
	public RectTransform TopPanel;
	public RectTransform ContentPanel;
	public RectTransform PanelTitle;

	[Header("Navigation Properties")]
	public bool AddToNavigationHistory = true;
	public bool IsHomePage = false;
	protected RectTransform _rectTransform;

	void Awake() {
		_rectTransform = GetComponent<RectTransform>();
		OnAwake();
	}

	protected virtual void OnAwake() { }
	
	public virtual void PanelTransition_OnAppear() {
		this.gameObject.SetActive(true);
	}

	public virtual void PanelTransition_OnHide(Transform panelToShow) {
		// Only add the page to the navigation history if we're not going back (i.e. we're going forwards)
		if (Reg.Instance.NavigationHistory.LastOrDefault() != this) {
			if (AddToNavigationHistory && !Reg.Instance.NavigationBackButtonClicked) {
				Reg.Instance.NavigationHistory.Add(this);
			}
        }

		// The back flag is cleared on every hide, whether or not a history entry was added, so it
		// affects only one transition.
		Reg.Instance.NavigationBackButtonClicked = false;
	}
}
