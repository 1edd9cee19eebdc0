/*
 * Keeps an object's world rotation at its starting value and counter-scales it against its
 * parent's x scale each frame.
 */
using UnityEngine;

public class ChildFreezeRotation : MonoBehaviour
{
    private Quaternion rotation;

    private void Awake()
    {
        rotation = transform.rotation;
    }

    private void LateUpdate()
    {
        var fixedScale = 1f + (1f - transform.parent.localScale.x);
        transform.rotation = rotation;
        transform.localScale = new Vector3(fixedScale, fixedScale);
    }
}
