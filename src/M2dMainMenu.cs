/*
 * Main menu and navigation root: it registers itself as root on enable. It opens the new-game
 * pop-up, pushes the gameplay screen for a new or continued game, pushes the leaderboard and opens
 * settings. It also offers social sharing and a store link, and Continue is enabled only while a
 * player instance exists.
 */
using Macros;
using UnityEngine;

public class M2dMainMenu : UIViewController, UIViewControllerAnimation
{
    [SerializeField] tk2dUIItem btn_continue;
    [SerializeField] tk2dUIItem btn_newGame;
    [SerializeField] tk2dUIItem btn_Leaderboard;

    [SerializeField] M2dSettings m_settings;
    [SerializeField] M2dNewGame m_newGame;
    [SerializeField] M2dGameplay gameplay;

    [SerializeField] UIViewController leaderBoard;
    public void Start()
    {
        UIAudioManager.Instance.PlayBackground(true);
        btn_continue.enabled = Player.Instance != null;
    }
    protected void OnEnable()
    {
        // The social plugin is initialised and its post-result handler attached before the buttons
        // are wired.
        SPFacebook.instance.Init();
        SPFacebook.instance.OnPostingCompleteAction += OnPost;
        btn_newGame.OnClick += NewGame;
        btn_continue.OnClick += Continue;
        btn_Leaderboard.OnClick += Leaderboard;
        PlayNavigationAnimation(UINavigationController.NavigationType.Push);
        UINavigationController.Instance .SetRootViewController(this);
    }

    void OnDisable()
    {
        SPFacebook.instance.OnPostingCompleteAction -= OnPost;
        btn_newGame.OnClick -= NewGame;
        btn_continue.OnClick -= Continue;
        btn_Leaderboard.OnClick -= Leaderboard;
    }

    public void NewGame()
    {
        // The pop-up is created as a sibling of this menu at local z of -2, in front of the menu;
        // its OnCreateGame starts gameplay.
        M2dNewGame go = Instantiate(m_newGame, Vector3.back, Quaternion.identity) as M2dNewGame;
        go.transform.parent = transform.parent;
        go.transform.localPosition = Vector3.back * 2;
        go.OnCreateGame += ShowGamePlay;
    }
    /// <summary>
    /// Gameplay is pushed first and then told whether to continue; setting isContinue resets its
    /// round state.
    /// </summary>
    void ShowGamePlay(bool cont = false)
    {
        UINavigationController.Instance.PushViewController(gameplay, true);
        gameplay.isContinue = cont;
    }
    public void Continue()
    {
        ShowGamePlay(true);
    }
    public void Leaderboard()
    {
        UINavigationController.Instance.PushViewController(leaderBoard, true);
    }

    public void Settings()
    {
        M2dSettings go = Instantiate(m_settings, Vector3.back, Quaternion.identity) as M2dSettings;
        go.transform.parent = transform.parent;
        go.transform.localPosition = Vector3.back * 2;
    }
    /// <summary>
    /// Shows a native message on whether the post succeeded; the post id is also logged on success.
    /// </summary>
    void OnPost(FBPostResult res)
    {
        if (res.IsSucceeded)
        {
            Debug.Log("Posting complete");
            Debug.Log("Posy id: " + res.PostId);
            AndroidMessage.Create(string.Empty, "Posting complete");
        }
        else
        {
            AndroidMessage.Create(string.Empty, "Oops, post failed, something was wrong");
            Debug.Log("Oops, post failed, something was wrong");
        }
    }
    /// <summary>
    /// Posts a fixed share text, link and image; the result arrives later through OnPost.
    /// </summary>
    public void ShareFb()
    {
        SPFacebook.instance.PostWithAuthCheck(
            string.Empty,
            "http://www.studio.example/",
            string.Empty,
            string.Empty,
            "I make all the right decisions as CEO, can you beat my high score? Try I am the Boss available on Google Play now! http://bit.ly/1Msbq5f",
            "https://is1-ssl.mzstatic.com/image/thumb/Purple69/v4/e0/9e/18/e09e18fa-31ed-63b8-1a12-7d83c55769b3/pr_source.png/512x512bb.jpg",
            string.Empty,
            string.Empty,
            string.Empty
            );
    }

    /// <summary>
    /// Opens the platform share intent with a fixed text.
    /// </summary>
    public void ShareTw()
    {
        AndroidSocialGate.StartShareIntent(string.Empty, "I make all the right decisions as CEO, can you beat myhigh score? Try I am the Boss available on Google Play now! + http://apple.co/1QAylR6", null, "twi");
    }
    public void Star()
    {
        Application.OpenURL("http://bit.ly/1Msbq5f");
    }

    /// <summary>
    /// A push plays the clip forward from 0; a pop plays it backward from its end.
    /// </summary>
    public void PlayNavigationAnimation(UINavigationController.NavigationType type)
    {
        Animation anim = GetComponent<Animation>();
        anim["2dMainMenu"].speed = type == UINavigationController.NavigationType.Push ? 1 : -1;
        anim["2dMainMenu"].time = type == UINavigationController.NavigationType.Push ? 0 : anim["2dMainMenu"].length;
        anim.Play("2dMainMenu");
    }

    public override void viewWillAppear(bool animated)
    {
        base.viewWillAppear(animated);
        // Re-checked each time the menu reappears, since a game over destroys the player.
        btn_continue.enabled = Player.Instance != null;
    }
}
