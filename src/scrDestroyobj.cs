using System.Collections;
using UnityEngine;

public class scrDestroyobj : MonoBehaviour
{
    public float TimeToDestroy;
    void Update()
    {
        // A new coroutine starts each frame, and the earliest one destroys the object
        // TimeToDestroy seconds after the first Update.
        StartCoroutine("DestroyObject");
    }

    IEnumerator DestroyObject()
    {
        yield return new WaitForSeconds(TimeToDestroy);
        Destroy(gameObject);
    }
}
