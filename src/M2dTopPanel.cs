/*
 * A top bar that refreshes a numeric stats panel and a description panel from one Player. It
 * animates the numeric panel between two stored value sets and asks for confirmation before
 * leaving the screen.
 */
using System;
using UnityEngine;

public class M2dTopPanel : MonoBehaviourExt
{
    [SerializeField]
    private tk2dUIItem btn_back;

    [SerializeField]
    private M2dPlayerInfo values;
    [SerializeField]
    private M2dPlayerInfoDescription description;

    [SerializeField]
    private M2dConfirm confirm;

    private Values player, playerNew;

    private static Action aok;

    public void UpdateLabel(Player val)
    {
        description.UpdateValues(val);
        values.UpdateValues(val);
    }

    protected void OnEnable()
    {
        if (btn_back != null)
        {
            btn_back.OnClick += back;
        }
    }

    protected void OnDisable()
    {
        if (btn_back != null)
        {
            btn_back.OnClick -= back;
        }
    }

    private void back()
    {
        // Each click creates a new confirm dialog under this panel's parent, placed two units back
        // on z. Only a submit pops the current view.
        var obj = Instantiate(confirm, Vector3.back, Quaternion.identity) as M2dConfirm;
        obj.transform.parent = transform.parent;
        obj.transform.localPosition = Vector3.back * 2;

        obj.OnSubmit += () => UINavigationController.Instance.PopViewController(true);
    }

    public void SetValues(Values val1, Values val2)
    {
        // Stores the references only; StartAnimation hands them to the numeric panel later, so
        // SetValues must run first.
        player = val1;
        playerNew = val2;
    }

    /// <summary>
    /// The object argument is ignored, which lets this method match Action&lt;object&gt;, the type
    /// of M2dResult.On3ColumnStart. The description panel is refreshed at once from Player.Instance
    /// rather than animated.
    /// </summary>
    public void StartAnimation(object o)
    {
        values.StartAnimation(player, playerNew);
        description.UpdateValues(Player.Instance);
    }

    /// <summary>
    /// Unlike OnEnable, this setter does not check btn_back for null, so it must be assigned.
    /// </summary>
    public bool interactable { set { btn_back.enabled = value; } }
}
