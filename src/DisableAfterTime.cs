using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DisableAfterTime : MonoBehaviour
{
    public float Timeout;

    /// <summary>
    /// Runs on every enable, so each activation hides the object again Timeout seconds later.
    /// </summary>
    void OnEnable()
    {
        Sequence sequence = DOTween.Sequence();

        sequence.AppendInterval(Timeout);
        sequence.AppendCallback(() => { gameObject.SetActive(false); });
        sequence.Play();
    }
}
