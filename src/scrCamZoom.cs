/*
 * Each physics step sets the tagged virtual camera's orthographic size to the negated z of this
 * object, so moving it along z zooms the view.
 */
using UnityEngine;
using Cinemachine;

public class scrCamZoom : MonoBehaviour
{

    private GameObject cam;
    private CinemachineVirtualCamera vcam;

    // Start is called before the first frame update
    void Start()
    {
        cam = gameObject;
        vcam = GameObject.FindGameObjectWithTag("vCam").GetComponent<CinemachineVirtualCamera>();
        
    }

    void FixedUpdate()
    {
        controlZoom();
    }

    void controlZoom()
    {
        float valuePosZ = cam.transform.position.z;
        // For example, a z of -10 gives a size of 10.
        vcam.m_Lens.OrthographicSize = -valuePosZ;
    }
}
