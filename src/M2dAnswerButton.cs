/*
 * Shows one answer's text on a tappable tk2d item and re-raises that item's click as OnClick,
 * carrying the assigned Answer. The item is found and subscribed on enable, and unsubscribed on
 * disable.
 */
using UnityEngine;
using System;

public class M2dAnswerButton: MonoBehaviour
{
    tk2dUIItem item;
    
    [SerializeField] tk2dTextMesh tm_text;
    Answer _answer;

    public event Action<Answer> OnClick;
	void OnEnable ()
	{
        item = GetComponent<tk2dUIItem>();
        if (item != null)
	        item.OnClick += Click;
	}
	void OnDisable ()
    {
        if (item != null)
            item.OnClick -= Click;
	}
    public Answer answer
    {
        // Assigning an answer also refreshes the label, so tm_text must be set in the inspector.
        set {
            _answer = value;
            tm_text.text = _answer.Text;
        }
        get {
            return _answer;
        }
    }
    public void Click()
    {
        if (OnClick != null) OnClick(answer);
    }

}
