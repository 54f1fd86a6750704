/*
 * Pauses camera tracking until enough enemies fall: StopFollow disables the dolly's auto-tracking,
 * and while stopped Update compares the defeat count kept by scrEnemy.OnDestroy with
 * EnemiesToDefeat. Once the count is exceeded, tracking resumes and both counts are zeroed.
 */
using UnityEngine;
using Cinemachine;

public class srcCameraFollow : MonoBehaviour
{
    private Transform TargetCam;
    CinemachineVirtualCamera vcam;
    CinemachineTrackedDolly vcamDolly;
    public bool Follow;
    public int EnemiesDefeated;
    public int EnemiesToDefeat;

    // Start is called before the first frame update
    void Start()
    {
        TargetCam = GameObject.Find("CamTarget").transform;
        Follow = true;
        vcam = GameObject.FindGameObjectWithTag("vCam").GetComponent<CinemachineVirtualCamera>();
        vcamDolly = vcam.GetCinemachineComponent<CinemachineTrackedDolly>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Follow == false)
        {
            CheckFollow();
        }
    }

    void CheckFollow()
    {
        // With EnemiesToDefeat 3, the camera stays held until the fourth defeat brings the count
        // to 4.
        if (EnemiesDefeated <= EnemiesToDefeat)
        {
            StopFollow();
        }
        else
        {
            StartFollow();
        }
    }

    public void StopFollow()
    {
        Follow = false;
        vcamDolly.m_AutoDolly.m_Enabled = false;
    }

    void StartFollow()
    {
        Follow = true;
        vcamDolly.m_AutoDolly.m_Enabled = true;
        EnemiesDefeated = 0;
        EnemiesToDefeat = 0;
    }
}
