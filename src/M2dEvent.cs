/*
 * Shows a game event's description, bonus text and picture in a panel, and raises OnClose when its
 * OK button is clicked.
 */
using UnityEngine;
using System;

public class M2dEvent : MonoBehaviour
{
    [SerializeField] tk2dTextMesh description;
    [SerializeField] tk2dTextMesh bonusText;
    [SerializeField] tk2dBaseSprite eImage;
    [SerializeField] tk2dUIItem btn_ok;
    public bool sexIsMale = true;
    string[] eventImages = new string[]{
        "Jail event",
        "Good citizenship",
        "Suicide event"
    };

    public event Action OnClose;

    public GameEvent gEvent
    {
        set {
            description.text = value.description;
            bonusText.text = value.bonusString;
            // The event type's integer value indexes eventImages, so the enum order must match the
            // array. A female player gets the same sprite name with a _w suffix, which means
            // sexIsMale must be set before gEvent.
            string name = eventImages[(int)value.typeEvent] + (!sexIsMale ? "_w" : string.Empty);
            eImage.SetSprite(name);
        }
    }
	void OnEnable ()
    {
	    btn_ok.OnClick += Close;
    }
	
    void OnDisable ()
    {
        btn_ok.OnClick -= Close;
    }
    void Close()
    {
        if (OnClose != null) OnClose();
    }

}
