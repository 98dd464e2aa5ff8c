// Stand-in for the Android plugin's Facebook, dialog and share calls (SPFacebook, FBPostResult,
// AndroidMessage, AndroidSocialGate). No device and no social service: each prints one line of what it
// would show, share or post, and a post completes at once through OnPostingCompleteAction.
using System;
using UnityEngine;

public class FBPostResult
{
    public FBPostResult(bool isSucceeded, string postId)
    {
        IsSucceeded = isSucceeded;
        PostId = postId;
    }

    public bool IsSucceeded { get; private set; }
    public string PostId { get; private set; }
}

public class SPFacebook
{
    static SPFacebook _instance;

    public static SPFacebook instance { get { return _instance ?? (_instance = new SPFacebook()); } }

    public event Action<FBPostResult> OnPostingCompleteAction;

    public void Init() { }

    public void PostWithAuthCheck(string toId, string link, string linkName, string linkCaption, string linkDescription,
        string picture, string actionName, string actionLink, string reference)
    {
        Console.WriteLine("[facebook] post \"" + linkDescription + "\" with " + link + " and " + picture);
        if (OnPostingCompleteAction != null) OnPostingCompleteAction(new FBPostResult(true, Guid.NewGuid().ToString("N")));
    }
}

public static class AndroidMessage
{
    public static void Create(string title, string message, string ok = "Ok")
    {
        Console.WriteLine("[dialog] " + title + ": " + message + " [" + ok + "]");
    }
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern = "")
    {
        Console.WriteLine("[share] " + message + " (apps matching \"" + packageNamePattern + "\")");
    }
}
