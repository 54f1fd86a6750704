using UnityEngine;

/// <summary>
/// Picks an animation variant through the numAnim parameter, set once at start.
/// </summary>
public class scrDecorativeNum : MonoBehaviour
{
    Animator anim;
    public int NumAnim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        anim.SetInteger("numAnim", NumAnim);
    }
}
