/*
 * A result table with three columns of six stat lines each: the current values, the answer's
 * change, and their animated total. SetValues must come first: it clones both value sets, disables
 * the next button and fills column one. UpdateTable then reveals column two line by line over two
 * seconds. After that delay, it counts column three up from zero to the sum over two more seconds,
 * playing the score sound and raising On3ColumnStart at the start, then re-enabling the button and
 * raising On3ColumnCompete at the end. Clicking next raises OnResultClose.
 */
using System;
using UnityEngine;

public class M2dResult : MonoBehaviourExt
{
    public event Action<object> On3ColumnStart;
    public event Action OnResultClose;
    public event Action On3ColumnCompete;

    [SerializeField]
    private tk2dTextMesh[] tm_text1;
    [SerializeField]
    private tk2dTextMesh[] tm_text2;
    [SerializeField]
    private tk2dTextMesh[] tm_text3;

    [SerializeField]
    private tk2dUIItem btn_next;

    /// <summary>
    /// Clones of the last SetValues inputs, which both tweens read on every update.
    /// </summary>
    private Values player, answerV;

    public void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable keeps exactly one handler attached
        // while the panel is active.
        btn_next.OnClick += OnNext;
    }

    public void OnDisable()
    {
        btn_next.OnClick -= OnNext;
    }


    private void OnNext()
    {
        if (OnResultClose != null)
        {
            OnResultClose();
        }
    }

    public void UpdateTable()
    {
        iTween.Stop(gameObject);
        // Drives Show2Column from 0 to 6, one step per stat line. iTween calls these methods by
        // name, so their names must stay exactly as written.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 6f,
            "time", 2f,
           "onupdate", "Show2Column"));


        // The two-second delay matches the first tween's duration, so column three starts only
        // after column two is fully shown.
        iTween.ValueTo(gameObject, iTween.Hash(
           "from", 0,
           "to", 1f,
           "delay", 2f,
           "time", 2f,
           "onupdate", "Show3Column",
           "oncomplete", "animationCompleate",
           "onstart", (Action<object>)(val =>
         {
             UIAudioManager.Instance.PlayScore();
             if (On3ColumnStart != null)
             {
                 On3ColumnStart(null);
             }
         })));
    }



    private void Show3Column(float val)
    {
        // Scaling the full sum makes column three count up from zero: with health 10 and a change
        // of 4, it shows 7 at val 0.5.
        Values sum = player + answerV;
        sum *= val;
        // The base colour comes from the first mesh; the sign of each value picks green or red.
        string val1 = column1(sum, tm_text3[0].color, true);

        // column1 returns six lines, so tm_text3 can hold at most six meshes.
        var lines = val1.Split('\n');
    
        for (int i = 0; i < tm_text3.Length; i++)
        {
                tm_text3[i].text = lines[i]; 
        }

    }

    private void Show2Column(float val)
    {
        string val2 = column2(answerV, tm_text2[0].color);

        var lines = val2.Split('\n');

        for (int i = 0; i < tm_text2.Length; i++)
        {
            tm_text2[i].text = i < (int)val ? lines[i] : string.Empty;
        }
    }

    private void animationCompleate()
    {
        // This is the only place the button is re-enabled, so it stays inactive until the count
        // finishes.
        btn_next.enabled = true;
        if (On3ColumnCompete != null)
        {
            On3ColumnCompete();
        }
    }

    public void SetValues(Values val1, Values val2)
    {
        player = val1.Clone();
        answerV = val2.Clone();
        btn_next.enabled = false;
        iTween.Stop(gameObject);

        var val = column1(player, tm_text1[0].color);

        var vals = val.Split('\n');
 
        // The loop runs over tm_text1's length, so tm_text2 and tm_text3 must be at least that
        // long.
        for (int i = 0; i < tm_text1.Length; i ++)
        {
            tm_text1[i].text = vals[i];
            tm_text2[i].text = string.Empty;
            tm_text3[i].text = string.Empty;
        }
    }

    /// <summary>
    /// Builds six lines in the order health, cash, social life, career, reputation, emotion. Each
    /// line starts with ^C and an eight-digit RRGGBBAA code, which tk2d inline styling uses as the
    /// line colour. The three format sections pick the colour by sign; when colored is false, all
    /// three use c. The minus is written into the negative section because a custom negative
    /// section adds none on its own.
    /// </summary>
    private string column1(Values val, Color c, bool colored = false)
    {
        string color = ToHexStringRGBA(c);
        string colorup = colored ? ToHexStringRGBA(Color.green) : color;
        string colordown = colored ? ToHexStringRGBA(Color.red) : color;

        return String.Format("^C{0:'" + colorup + "'0;'" + colordown + "-'0;'" + color + "'0}\n" +                           //Health
                             "^C{1:'" + colorup + "$'0;'" + colordown + "-$'0;'" + color + "$'0}\n" +                       //Money
                             "^C{2:'" + colorup + "'0;'" + colordown + "-'0;'" + color + "'0}\n" +                          //Social
                             "^C{3:'" + colorup + "'0;'" + colordown + "-'0;'" + color + "'0}\n" +                          //Carrer
                             "^C{4:'" + colorup + "'0;'" + colordown + "-'0;'" + color + "'0}\n" +                          //Reputations
                             "^C{5:'" + colorup + "'0;'" + colordown + "-'0;'" + color + "'0}",                             //Emotions
        val.Health, val.Cash, val.SocialLife, val.Career, val.Reputation, val.Emotion);

    
    }
   
    private string column2(Values val, Color c)
    {
        float a = c.a;
        string color = ToHexStringRGBA(c);
        c = Color.green; c.a = a;
        string colorup = ToHexStringRGBA(c);
        c = Color.red; c.a = a;
        string colordown = ToHexStringRGBA(c);

        // Unlike column one, positive values get a plus sign and the # placeholder, while zero
        // falls to the last section and prints 0 in the base colour. Green and red keep c's alpha,
        // so a health change of 5 with an opaque c gives ^C00FF00FF+5.
        return String.Format("^C{0:'" + colorup + "+'#;'" + colordown + "-'#;'" + color + "'0}\n" +                         //Health
                                "^C{1:'" + colorup + "+$'#;'" + colordown + "-$'#;'" + color + "$'0}\n" +                    //Money
                                "^C{2:'" + colorup + "+'#;'" + colordown + "-'#;'" + color + "'0}\n" +                       //Social
                                "^C{3:'" + colorup + "+'#;'" + colordown + "-'#;'" + color + "'0}\n" +                       //Carrer
                                "^C{4:'" + colorup + "+'#;'" + colordown + "-'#;'" + color + "'0}\n" +                       //Reputations
                                "^C{5:'" + colorup + "+'#;'" + colordown + "-'#;'" + color + "'0}",
                      val.Health, val.Cash, val.SocialLife, val.Career, val.Reputation, val.Emotion);
    }


    /// <summary>
    /// Converts through Color32 so each channel is 0 to 255, then prints two hex digits per
    /// channel: opaque green gives 00FF00FF.
    /// </summary>
    private static string ToHexStringRGBA(Color c)
    {
        return ((Color32)c).r.ToString("X2") + ((Color32)c).g.ToString("X2") +
            ((Color32)c).b.ToString("X2") + ((Color32)c).a.ToString("X2");
    }
}
