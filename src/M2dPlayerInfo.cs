/*
 * Writes a player's name, total score and stat values into tk2d text meshes, either at once or as
 * a two-second count from one stat set to another. The public UpdateValues either fills every
 * label from a Player or, when animated, starts an iTween that calls Show3Column on each update.
 * Show3Column blends oldValue toward newValue and passes the result to the private
 * UpdateValues(Values), which formats each stat through the virtual FormatNumber. StartAnimation
 * must store both value sets before the tween runs, since Show3Column does nothing while either is
 * null.
 */
using UnityEngine;

public class M2dPlayerInfo : MonoBehaviour
{
    [SerializeField]
    protected tk2dTextMesh tm_name;
    [SerializeField]
    protected tk2dTextMesh tm_age;

    [SerializeField]
    protected tk2dTextMesh tm_health;
    [SerializeField]
    protected tk2dTextMesh tm_cash;
    [SerializeField]
    protected tk2dTextMesh tm_social;
    [SerializeField]
    protected tk2dTextMesh tm_emotion;
    [SerializeField]
    protected tk2dTextMesh tm_career;
    [SerializeField]
    protected tk2dTextMesh tm_reputation;

    public tk2dTextMesh tm_scores;
    /// <summary>
    /// When set, labels show only the number, with no prefix such as Health:.
    /// </summary>
    [SerializeField]
    private bool clear;
    /// <summary>
    /// Start and end stats for the animated path; only StartAnimation sets them.
    /// </summary>
    private Values oldValue;
    private Values newValue;

    protected virtual void OnEnable()
    {
        
    }

    public virtual void UpdateValues(Player ins, bool animated = false)
    {
        // The animated path never reads ins, which is why StartAnimation can pass null. Stopping
        // first keeps an earlier tween from writing over the new one.
        if (animated)
        {
            iTween.Stop(gameObject);
            // iTween finds Show3Column by name through messages on this GameObject, so renaming
            // that method silently stops the count.
            iTween.ValueTo(gameObject, iTween.Hash(
               "from", 0,
               "to", 1f,
               "time", 2f,
               "onupdate", "Show3Column"));   
        }
        else
        {
            if (tm_name != null)
            {
                tm_name.text = ins.Name;
            }
            if (tm_scores != null)
            {
                // The format groups thousands: a score of 1234567 shows as Total: with 1,234,567
                // on the next line.
                tm_scores.text = string.Format("Total:\n{0:#,##0}", ins.Score);
            }
            UpdateValues(ins.value);
        }
    }

    private void UpdateValues(Values value)
    {
        if (tm_health != null)
        {
           // The three sections cover positive, negative and zero values. The minus is written
           // into the negative section, so -5 shows as Health: -5.
           tm_health.text = string.Format((clear ? string.Empty : "Health: ") + "{0}", FormatNumber(value.Health, "#0;-#0;0"));
        }

        if (tm_age != null)
        {
            tm_age.text = string.Format((clear ? string.Empty : "Age: ") + "{0}", FormatNumber(value.Age, "#0;-#0;0"));
        }
        
        // The cash, social, emotion, career and reputation labels have no null checks, so they
        // must be assigned. A cash value of -1500 shows as Money: -$1500.
        tm_cash.text = string.Format((clear ? string.Empty : "Money: ") + "{0}", FormatNumber(value.Cash, "$0;-$0;$0"));
        tm_social.text = string.Format((clear ? string.Empty : "Social Life: ") + "{0}", FormatNumber(value.SocialLife, "#0;-#0;0"));
        tm_emotion.text = string.Format((clear ? string.Empty : "Emotion: ") + "{0}", FormatNumber(value.Emotion, "#0;-#0;0"));
        tm_career.text = string.Format((clear ? string.Empty : "Career: ") + "{0}", FormatNumber(value.Career, "#0;-#0;0"));
        tm_reputation.text = string.Format((clear ? string.Empty : "Reputation: ") + "{0}", FormatNumber(value.Reputation, "#0;-#0;0"));
    }

    public void StartAnimation(Values old, Values newval)
    {
        oldValue = old;
        newValue = newval;
        UpdateValues((Player)null, true);
    }



    private void Show3Column(float val)
    {
        if (oldValue == null || newValue == null) return;

        // This is a linear blend. With old health 10, new health 30 and val 0.25, the change is 5
        // and the label shows 15.
        Values change = newValue - oldValue;
        change *= val;
        UpdateValues(oldValue + change);
    }

    /// <summary>
    /// Virtual so that subclasses can abbreviate numbers; callers in this class always pass the
    /// format explicitly.
    /// </summary>
    protected virtual string FormatNumber(float num, string format = "#0;-#0;0")
    {
        return num.ToString(format);
    }

}
