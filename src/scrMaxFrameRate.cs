using UnityEngine;

public class scrMaxFrameRate : MonoBehaviour
{
    
    void Update()
    {
        // Caps higher targets and the default of -1 (no limit); values from 1 to 60 are left alone.
        if(Application.targetFrameRate > 60 || Application.targetFrameRate < 1)
        {
            Application.targetFrameRate = 60;
        }
    }
}
