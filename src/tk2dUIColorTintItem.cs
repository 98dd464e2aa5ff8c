/*
 * Tints a target sprite from uiItem's input events and its enabled state. A press sets the pressed
 * color and a release sets the normal color, while a change in enabled switches between the
 * disabled and normal colors. Handlers are attached in OnEnable and removed in OnDisable, and
 * Update polls uiItem.enabled every frame.
 */
using UnityEngine;

/*
 1. Subscribe to events from top-parent control for Over, Down, Up and Release.
 2. Set color on the control
 */

public class tk2dUIColorTintItem : tk2dUIBaseItemControl 
{
    public tk2dBaseSprite TargetGraphics;
	public Color NormalColor = Color.white;
	public Color HighlightedColor = new Color(245f/ 255f, 245f/ 255f, 245f/ 255f, 1f);
	public Color PressedColor = new Color(200f/ 255f, 200f/ 255f, 200f/ 255f, 1f);
	public Color DisabledColor = new Color(200f/ 255f, 200f/ 255f, 200f/ 255f, 128f/ 255f);
	
	/// <summary>
	/// This holds the enabled value last seen, so Update can notice when it changes.
	/// </summary>
	bool currentState = false;
	
	void OnEnable() 
	{
		if (uiItem)
        {
            currentState = uiItem.enabled;
            uiItem.OnDown += ButtonDown;
            uiItem.OnUp += ButtonUp;
            uiItem.OnClick += ButtonClick;
            uiItem.OnRelease += ButtonRelease;

            // The starting tint matches the enabled state at the moment of subscribing.
            TargetGraphics.color = (currentState == false) ? DisabledColor : NormalColor;
        }

	}
	
	void OnDisable() 
	{
        if (uiItem)
        {
            uiItem.OnDown -= ButtonDown;
            uiItem.OnUp -= ButtonUp;
            uiItem.OnClick -= ButtonClick;
            uiItem.OnRelease -= ButtonRelease;
        }
	}

    void ButtonDown()
    {
        // While uiItem is disabled, presses leave the disabled tint in place.
        if (uiItem.enabled == false)
            return;

        TargetGraphics.color = PressedColor;
    }
    
    void ButtonUp() {

    }
		
	void ButtonClick() {

	}

	void ButtonRelease()
	{
        if (uiItem.enabled == false)
            return;

		TargetGraphics.color = NormalColor;
	}

    void Update() 
    {
        if (uiItem)
        {
            if (uiItem.enabled != currentState)
            {
                // The color is chosen from the old state before it is updated: if the item was
                // enabled and that has changed, it is now disabled, so DisabledColor is used.
                TargetGraphics.color = (currentState == true) ? DisabledColor : NormalColor;
                currentState = uiItem.enabled;
            }
        }
    }
}
