/*
 * Picks a background sprite by index from one of two sprite sets, chosen by screen aspect ratio.
 * It then scales the object so the sprite spans the screen width; Awake shows startSprite.
 */
using UnityEngine;
using Macros;

public class M2dBackground : MonoBehaviourExt
{
    [SerializeField] Sprite[] iPhoneBacks;
    [SerializeField] Sprite[] iPadBacks;
    SpriteRenderer imgBack;
    [SerializeField] int startSprite = 1;

    void Start ()
    {
    
    }
	
    public void UpdateSprite(int index)
    {
        index = Mathf.Clamp(index, 0, iPhoneBacks.Length - 1);
        // A width/height ratio below 0.7 is a tall screen and uses the phone set: 640x1136 gives
        // about 0.56. Wider screens use the tablet set, e.g. 768x1024 gives 0.75.
        float p = (float)Screen.width / Screen.height;
        Sprite selsprite = null;
        if (p < 0.7f)
        {
            selsprite = iPhoneBacks[index];
        }
        else
        {
            selsprite = iPadBacks[index];
        }
        // The scale is the screen extents width divided by the sprite width, e.g. 10 / 5 = 2.
        transform.localScale = Vector3.one * (Defines.ScreenExtents.width / selsprite.bounds.size.x);
        imgBack.sprite = selsprite;
    }
    protected override void Awake()
    {
        imgBack = GetComponent<SpriteRenderer>();
        UpdateSprite(startSprite);
    }

}
