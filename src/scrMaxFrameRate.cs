using UnityEngine;

public class scrMaxFrameRate : MonoBehaviour
{
    
    void Update()
    {
        // Only caps higher targets. Values of 60 or below, including the default of -1, are left
        // alone.
        if(Application.targetFrameRate > 60)
        {
            Application.targetFrameRate = 60;
        }
    }
}
