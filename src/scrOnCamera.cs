/*
 * Latches true the first time a renderer here becomes visible; nothing resets it.
 */
using UnityEngine;

public class scrOnCamera : MonoBehaviour
{
    public bool onCamera;
    void Awake()
    {
        onCamera = false;
    }
    void OnBecameVisible()
    {
        onCamera = true;
    }
}
