/*
 * Enables the edge collider only while a renderer on this object is visible to a camera.
 */
using UnityEngine;

public class scrHideRender : MonoBehaviour
{
    EdgeCollider2D Col;
    void Start()
    {
        Col = GetComponent<EdgeCollider2D>();
    }

    private void OnBecameInvisible() 
    {
        Col.enabled = false;
    }
    private void OnBecameVisible() 
    {
        Col.enabled =true;
    }
}
