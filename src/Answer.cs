/*
 * Serializable answer that holds a comment, display text and a Values set; a new one starts with
 * an empty comment and the text "Player ".
 */
using System;

[Serializable]
public class Answer 
{
    public Answer()
    {
        Comment = string.Empty;
        Text = "Player " + Comment;
        value = new Values();
    }

    public string Comment
    {
        get;
        set;
    }

    public string Text
    {
        get;
        set;
    }

    public Values value
    {
        get;
        set;
    }
}
