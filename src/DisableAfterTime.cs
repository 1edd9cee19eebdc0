using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DisableAfterTime : MonoBehaviour
{
    public float Timeout;

    private Sequence _sequence;

    /// <summary>
    /// Runs on every enable, so each activation hides the object again Timeout seconds later.
    /// </summary>
    void OnEnable()
    {
        _sequence = DOTween.Sequence();

        _sequence.AppendInterval(Timeout);
        _sequence.AppendCallback(() => { gameObject.SetActive(false); });
        _sequence.Play();
    }

    /// <summary>
    /// A disabled or destroyed object drops its pending timeout; the next enable starts a new one.
    /// </summary>
    void OnDisable()
    {
        _sequence.Kill();
    }
}
