/*
 * Scrolls a texture by moving its material's offset each frame, on a SpriteRenderer if present and
 * otherwise on a UI Image, along one axis.
 */
using UnityEngine;
using UnityEngine.UI;


public class scrScroller : MonoBehaviour
{

    public float speed;
    public bool vertical;
    private float pos = 0;

    private SpriteRenderer sprRend;
    private Image sprImage;

    void Start()
    {
        sprRend = GetComponent<SpriteRenderer>();
        if (sprRend == null)
        {
            sprImage = GetComponent<Image>();
        }
        
    }

    void Update()
    {
        pos += speed * Time.deltaTime;

        // Wraps past 1 by subtracting one: at speed 0.5 and pos 0.99, a 0.04 s frame gives 1.01,
        // which becomes 0.01.
        if (pos > 1)
        {
            pos--;
        }

        // vertical chooses which axis gets pos; the other stays 0.
        if (vertical == true)
        {
            VerticalScroll();
        }
        else
        {
            HorizontalScroll();
        }
        
    }

    private void VerticalScroll()
    {
        if (sprRend != null)
        {
            sprRend.material.mainTextureOffset = new Vector2(0, pos);
        }
        else
        {
            sprImage.material.mainTextureOffset = new Vector2(0, pos);
        }
    }

    private void HorizontalScroll()
    {
        if (sprRend != null)
        {
            sprRend.material.mainTextureOffset = new Vector2(pos, 0);
        }
        else
        {
            sprImage.material.mainTextureOffset = new Vector2(pos, 0);
        }
    }
}
