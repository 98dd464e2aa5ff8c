/*
 * Implements a two-state switch whose thumb slides along a bar on one axis. Its position is a
 * Value from 0 to 1, and the switch is on at 0.5 or above. Pressing the thumb subscribes
 * MoveScrollThumbButton to the UI manager's input update, so the thumb follows the touch until
 * release. Releasing the thumb or tapping the bar starts ReturnToPosition, which moves Value
 * toward 0 or 1 to match IsOn. Changing IsOn toggles the state objects, raises OnToggle and, when
 * no drag is under way, snaps Value to the matching end.
 */
using System;
using System.Collections;

using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("2D Toolkit/UI/tk2dUISwitchButton")]
public class tk2dUISwitchButton : MonoBehaviourExt
{
	public tk2dUIItem barUIItem;
	public float scrollBarLength;
	public Axes scrollAxes = Axes.YAxis;
	public tk2dUIItem thumbBtn;
    public Transform thumbTransform;
    public float thumbLength;
    public GameObject offStateGO;
	public GameObject onStateGO;
	
	private bool isScrollThumbButtonDown = false;
	private float percent;
	private bool isOn;
	
	public float speed = 5f;
	
    public enum Axes {
         XAxis,
         YAxis
    }

	public event Action<tk2dUISwitchButton> OnToggle;
	
	private Vector3 moveThumbBtnOffset = Vector3.zero;

    private float Value
    {
        get { return percent; }
        // Clamping keeps Value between 0 and 1, for example 1.3 becomes 1, so the state and the
        // thumb position always come from a value in range.
        set {
			percent = Mathf.Clamp(value, 0f, 1f);

			IsOn = percent >= 0.5f;

			SetScrollThumbPosition();
        }
    }  

    public bool IsOn
    {
        get { return isOn; }
        set 
		{
			if (isOn != value)
			{
	            isOn = value;
				
				SetState();
				
				// Setting Value here enters IsOn again, but isOn already matches, so the check at
				// the top ends the recursion. During a drag, Value is left alone so the thumb
				// stays under the finger.
				if (!isScrollThumbButtonDown)
					Value = System.Convert.ToInt16(isOn);
				
				if (OnToggle != null) OnToggle(this);
			}
        }
    }

    void OnEnable() {
    	if(barUIItem != null)
        {
            barUIItem.OnDown += ScrollTrackButtonDown;
        }

        if(thumbBtn != null) 
        {
			thumbBtn.OnDown += ScrollThumbButtonDown;
			thumbBtn.OnRelease += ScrollThumbButtonRelease;
        }
    }
    
    void OnDisable()
    {
        if( barUIItem != null )
        {
            barUIItem.OnDown -= ScrollTrackButtonDown;
        }
        if(thumbBtn!=null){
			thumbBtn.OnDown -= ScrollThumbButtonDown;
			thumbBtn.OnRelease -= ScrollThumbButtonRelease;
        }
        // When the switch is disabled in the middle of a drag, the input-update handler is removed
        // here, because ScrollThumbButtonRelease would no longer run.
        if (isScrollThumbButtonDown) {
            if (tk2dUIManager.Instance__NoCreate != null) {
                tk2dUIManager.Instance.OnInputUpdate -= MoveScrollThumbButton;
            }
            isScrollThumbButtonDown = false;
        }
    }
    
    void Start()
    {
		SetScrollThumbPosition();
	}

    void SetScrollThumbPosition() 
    {
    	if(thumbTransform!=null){
			// For example, a bar of 100 and a thumb of 20 at Value 0.5 give -40: the thumb sits at
			// x=+40 on the X axis, or y=-40 on the Y axis.
			float position = -((scrollBarLength-thumbLength) * Value);
			Vector3 pos = thumbTransform.localPosition;
			if(scrollAxes == Axes.XAxis)
				pos.x = -position;
			else if(scrollAxes == Axes.YAxis)
				pos.y = position;
			thumbTransform.localPosition = pos;
    	}
    }
    
    
    void MoveScrollThumbButton() 
    {
		ScrollToPosition( CalculateClickWorldPos(thumbBtn) + moveThumbBtnOffset );
    }
    
    void ScrollToPosition(Vector3 worldPos) 
    {
    	Vector3 localPos = thumbTransform.parent.InverseTransformPoint(worldPos);
    	float distance = 0;
    	
		if (scrollAxes == Axes.XAxis)
			distance = localPos.x;
		else if(scrollAxes == Axes.YAxis)
			distance = -localPos.y;
		
		Value = distance / (scrollBarLength - thumbLength);
    }
    
    
    void ScrollThumbButtonDown() 
    {
		// The check stops a second press from subscribing the handler twice.
		if (!isScrollThumbButtonDown)
			tk2dUIManager.Instance.OnInputUpdate += MoveScrollThumbButton;

		isScrollThumbButtonDown = true;
		
		Vector3 clickPos = CalculateClickWorldPos(thumbBtn);
		
		// The grab offset keeps the thumb's position relative to the touch point while dragging; z
		// is zeroed so only the plane offset is applied.
		moveThumbBtnOffset = thumbTransform.position - clickPos;
		moveThumbBtnOffset.z = 0f;         
    }
    
    void ScrollThumbButtonRelease() 
    {
  		if (isScrollThumbButtonDown) 
			tk2dUIManager.Instance.OnInputUpdate -= MoveScrollThumbButton;
	
		isScrollThumbButtonDown = false;
		
		StartCoroutine(ReturnToPosition());
    }
    
    
    void ScrollTrackButtonDown() {
		// The click point is shifted back by half the thumb length along the bar, so the thumb
		// centres on the tapped spot.
		ScrollToPosition(CalculateClickWorldPos(barUIItem) - (scrollAxes == Axes.XAxis ? Vector3.right : Vector3.down) * thumbLength / 2f);
		StartCoroutine(ReturnToPosition());
    }
    
    IEnumerator ReturnToPosition()
    {
		// Because Value is clamped, the last step lands exactly on 0 or 1 and ends the loop. A new
		// drag also ends it.
		while(this.Value != Convert.ToInt16(isOn) && !isScrollThumbButtonDown) 
		{
			Value += speed * tk2dUITime.deltaTime * (isOn ? 1:-1);
			yield return null;
		}
	}
	
	void SetState()
	{
		if (offStateGO != null) 
			offStateGO.SetActive(!isOn);

		if (onStateGO != null) 
			onStateGO.SetActive(isOn);
	}
	
	Vector3 CalculateClickWorldPos(tk2dUIItem btn)
	 {
		Camera uiCamera = tk2dUIManager.Instance.GetUICameraForControl(this.gameObject);
	  	Vector2 touch = btn.Touch.position;
		// The depth is set to the button's distance from the camera, so the touch maps onto the
		// button's plane.
		Vector3 worldPos = uiCamera.ScreenToWorldPoint(new Vector3(touch.x, touch.y, btn.transform.position.z - uiCamera.transform.position.z));
		worldPos.z = btn.transform.position.z;
		
		return worldPos;
	}    
}
