/*
 * A leaderboard row that reuses the base stat display but abbreviates numbers with K and M
 * suffixes. It also exposes its layout size and a frame toggle to whatever arranges the rows.
 */
using UnityEngine;

public class M2dPlayerInfoLeaderboard : M2dPlayerInfo
{
    [SerializeField]
    private tk2dUIToggleButton frame;

    public Vector3 size
    {
        get
        {
            var l = GetComponent<tk2dUILayout>();
           // Requires a tk2dUILayout on the same GameObject.
           return l.GetMaxBounds() - l.GetMinBounds();
        }
    }


    public bool _frame
    {
        set
        {
            if (frame != null)
            {
                frame.IsOn = value;
            }
        }
    }

    public override void UpdateValues(Player ins, bool animated = false)
    {
        // The base call writes the Total: score text first, and the lines below then overwrite it
        // with the short form. Even when animated, ins.Score is read here, so ins must not be
        // null.
        base.UpdateValues(ins, animated);

        if (tm_scores != null)
        {
            tm_scores.text = FormatNumber(ins.Score, "#0;-#0;0");
        }
    }

    protected override string FormatNumber(float num, string format = "#,##0;-#,##0;0")
    {
        string ret = string.Empty;
        // Uses the absolute value so negative numbers shorten too. For example, 3600000 becomes
        // 3.6, which #0 formats as 4M; 2400 becomes 2K; 999 stays 999.
        if (Mathf.Abs(num) >= 1000000) //Millions
        {
            ret = (num / 1000000f).ToString(format) + "M";
        }
        else if (Mathf.Abs(num) >= 1000) //Thousands
        {
            ret = (num / 1000f).ToString(format) + "K";
        }
        else
        {
            ret = num.ToString(format);
        }

        return ret;
    }
}
