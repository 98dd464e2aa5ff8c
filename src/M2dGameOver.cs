/*
 * Game-over screen: UpdateValues fills in the player's stats and cause of death and resets the
 * score label to 0. Once the view has appeared, the label counts up to the final score over two
 * seconds through an iTween value tween that calls UpdateScore.
 */
using UnityEngine;
using Macros;

public class M2dGameOver : UIViewController, UIViewControllerAnimation
{
    [SerializeField] M2dPlayerInfo textVals;
    [SerializeField] tk2dTextMesh tm_desription;
    Player playerVal;

    bool isSuicide
    {
        set {
            tm_desription.text = "You have died because of " + (value ? "suicide" : "old age");
        }
    }
	public virtual void UpdateValues (Player ins)
    {
        // The cause comes from the GameOverType preference written by the gameplay screen; any
        // value other than Suicide reads as old age.
        isSuicide = PlayerPrefs.GetString("GameOverType", "Age") == "Suicide";
        iTween.Stop(gameObject);
        playerVal = ins;
        textVals.UpdateValues(ins, false);
        UpdateScore(0);
	}
    void UpdateScore(float val)
    {
        // Uses thousands separators and no decimals, e.g. 1234567.8 shows as Total: 1,234,568.
        textVals.tm_scores.text = string.Format("Total:\n{0:#,##0}", val);
    }
    protected void OnDisable()
    {
        iTween.Stop(gameObject);
    }
	public void GoToMainMenu()
	{
		UINavigationController.Instance.PopToRootViewController (true);
	}
    public void PlayNavigationAnimation(UINavigationController.NavigationType type)
    {
        // A push plays the clip forward from 0; a pop plays it backward from its end.
        animation["2dGameOver"].speed = type == UINavigationController.NavigationType.Push ? 1 : -1;
        animation["2dGameOver"].time = type == UINavigationController.NavigationType.Push ? 0 : animation["2dGameOver"].length;
        animation.Play("2dGameOver");
    }
    public void viewDidAppear()
    {
        // A zero or negative score leaves the label at 0 and starts no tween.
        if (playerVal.Score <= 0) return;
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", playerVal.Score,
            "time", 2f,
            "onupdate", "UpdateScore"));
    }
}
