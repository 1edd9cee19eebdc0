using UnityEngine;

/// <summary>
/// DontDestroyOnLoad keeps only root GameObjects, so this belongs on an object with no parent.
/// </summary>
public sealed class MessengerHelper : MonoBehaviour
{
    void Awake()
    {
        // objects will exist between levels
        DontDestroyOnLoad(gameObject);
    }
}
