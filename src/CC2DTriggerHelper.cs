/*
 * Relays Unity trigger callbacks from the GameObject this sits on to a separate listener component
 * through SendMessage. Create attaches the helper and binds the listener. The 2D handlers forward
 * under the same message name, but only when the other collider is itself a trigger. The 3D
 * handlers always forward, under names ending in H, and pass this object's collider together with
 * the other collider.
 */
using UnityEngine;

public class CC2DTriggerHelper : MonoBehaviourExt 
{
	// The controller to the thing we want to get 
	// notified about e.g. Player
	private Component _listenerController;

	public static CC2DTriggerHelper Create (GameObject go, Component listener)
	{
		// Returns null without adding anything when either argument is missing.
		if (go == null || listener == null) 
			return null;

		CC2DTriggerHelper triggerHelper = go.GetOrAddComponent <CC2DTriggerHelper>();
		triggerHelper.setParentController(listener);
		return triggerHelper;
	}

	public static CC2DTriggerHelper Create (Component go, Component listener)
	{
		if (go == null)
			return null;

		return Create (go.gameObject, listener);
	}
	
	public void setParentController (Component parentController)
	{
		// This must be set through Create or this method before any trigger callback fires,
		// because every handler sends through it.
		this._listenerController = parentController;
	}

	//
	// 2D Methods
	//
	void OnTriggerEnter2D (Collider2D col)
	{
		// A non-trigger collider entering this trigger is ignored, so the listener hears only
		// trigger-to-trigger contact.
		if (col.isTrigger)
			_listenerController.SendMessage ("OnTriggerEnter2D", col, SendMessageOptions.DontRequireReceiver);
	}

	void OnTriggerStay2D (Collider2D col)
	{
		if (col.isTrigger)
			_listenerController.SendMessage ("OnTriggerStay2D", col, SendMessageOptions.DontRequireReceiver);
	}

	void OnTriggerExit2D (Collider2D col)
	{
		if (col.isTrigger)
			_listenerController.SendMessage ("OnTriggerExit2D", col, SendMessageOptions.DontRequireReceiver);
	}

	//
	// 3D Methods
	//
	void OnTriggerEnter (Collider col)
	{
		// The array is ordered with this object's collider first and the other collider second, so
		// the listener can tell which of its colliders was hit.
		_listenerController.SendMessage ("OnTriggerEnterH", new Collider[] { this.collider, col }, SendMessageOptions.DontRequireReceiver);
	}

	void OnTriggerStay (Collider col)
	{
		_listenerController.SendMessage ("OnTriggerStayH", new Collider[] { this.collider, col }, SendMessageOptions.DontRequireReceiver);
	}

	void OnTriggerExit (Collider col)
	{
		_listenerController.SendMessage ("OnTriggerExitH", new Collider[] { this.collider, col }, SendMessageOptions.DontRequireReceiver);
	}
}
