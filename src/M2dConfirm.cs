/*
 * Confirmation pop-up: the submit path raises OnSubmit once, clears its subscribers and destroys
 * the pop-up, while the other path only destroys it.
 */
using UnityEngine;
using System;

public class M2dConfirm : PopUpBaseController
{

    protected override void GoToMainMenu()
    {
        if (OnSubmit != null) OnSubmit();
        OnSubmit = null;
        Destroy(gameObject);
    }
    protected override void RestartLevel()
    {
        Destroy(gameObject);
    }

    public event Action OnSubmit;
}
