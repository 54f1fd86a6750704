/*
 * Turns a one-shot DoShakeCam request into a short shake of the virtual camera's Perlin noise:
 * Update swaps the flag for a 0.3 second timer, drives strong gains while it runs, then drops back
 * to a mild idle noise. Callers set ShakeAmplitude before raising the flag, and the value persists
 * until changed.
 */
using UnityEngine;
using Cinemachine;

public class scrCameraShake : MonoBehaviour
{
    public bool DoShakeCam;
    private float ShakeElpasedTime;
    private float ShakeDuration = .3f;
    public float ShakeAmplitude = .4f;
    private float ShakeFrequency = 40f;

    public CinemachineVirtualCamera VirtualCamera;
    CinemachineBasicMultiChannelPerlin virtualCameraNoise;

    void Start()
    {
        if(VirtualCamera != null)
        {
            virtualCameraNoise = VirtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        }
    }


    void Update()
    {
        if (DoShakeCam == true)
        {
            ShakeElpasedTime = ShakeDuration;
            DoShakeCam = false;
        }

        if (VirtualCamera != null && virtualCameraNoise != null)
        {
            if (ShakeElpasedTime > 0)
            {
                virtualCameraNoise.m_AmplitudeGain = ShakeAmplitude;
                virtualCameraNoise.m_FrequencyGain = ShakeFrequency;
                // Counts down by frame time, so a shake lasts about 0.3 s at any frame rate; a new
                // request during a shake restarts the full timer.
                ShakeElpasedTime -= Time.deltaTime;
            }
            else
            {
                //stop
                virtualCameraNoise.m_AmplitudeGain = .5f;
                virtualCameraNoise.m_FrequencyGain = .5f;
                ShakeElpasedTime = 0f;
            }
        }
        
    }
}
