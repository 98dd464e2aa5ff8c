/*
 * Serializable question with text and answers; a new one starts with three default Answer objects.
 */
using System;

[Serializable]
public class Question
{
    public Question()
    {
        Text = "Player";
        answers = new Answer[]
        {
            new Answer(),
            new Answer(),
            new Answer()
        };
    }

    public string Text
    {
        get;
        set;
    }

    public Answer[] answers
    {
        get;
        set;
    }
}
