/*
 * Leaderboard screen: on appearing, it hides all rows, requests the leaderboard from
 * ParseController and pulses a loading label. When the list arrives, the local player is added and
 * the list is sorted by descending score. The entries then fill the pre-built rows in order, with
 * the local player's row highlighted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Macros;
using UnityEngine;

public class M2dLeaderboard : BaseBehaviourScript, UIViewControllerAnimation {
	[SerializeField] tk2dTextMesh loadText;
    [SerializeField] Transform _content;
    List<M2dPlayerInfoLeaderboard> cells = new List<M2dPlayerInfoLeaderboard>();
	public void PlayNavigationAnimation (UINavigationController.NavigationType type)
	{
        Animation anim = GetComponent<Animation>();
		anim["2dLeaderboard"].time = (type == UINavigationController.NavigationType.Push) ? 0 : anim["2dLeaderboard"].length;
		anim["2dLeaderboard"].speed = (type == UINavigationController.NavigationType.Push) ? 1 : -1;
		anim.Play("2dLeaderboard");
	}
	protected override void OnEnable ()
	{
        base.OnEnable();
        ParseController.Instance.OnLeaderboardRetrieve += OnLeaderboardRetrieve; 
		// Rows are pre-placed children of _content, inactive ones included; their count caps how
		// many entries are shown.
		cells = _content.GetComponentsInChildren<M2dPlayerInfoLeaderboard>(true).ToList();
    }
    IEnumerator loading()
	{
	    Color from = loadText.color;
		Color to = from;
		to.a = 0.4f;
		// Ping-pongs the label's alpha between its colour and 0.4 each second, until iTween.Stop
		// runs when data arrives or on disable.
		iTween.ValueTo(
			gameObject,
			iTween.Hash(
			"from", from,
			"to", to,
			"time", 1f,
			"looptype", iTween.LoopType.pingPong,
			"onupdate", new Action<Color>((Color c)=> {
				loadText.color = c;
			})
		));
		yield return null;
	}
	protected override void OnDisable ()
    {
        base.OnDisable();
        iTween.Stop(gameObject);
		if (ParseController.Instance_NoCreate != null)
		{
			ParseController.Instance.OnLeaderboardRetrieve -= OnLeaderboardRetrieve;
		}
    }
    void OnLeaderboardRetrieve(List<Player> array)
    {    
        if (Player.Instance != null)
        {
            // The local player is added before sorting so they are ranked among the others.
            array.Add(Player.Instance);
        }
        array.Sort(delegate(Player emp1, Player emp2)
        {
            // Negating the comparison puts the highest score first, e.g. 10, 50, 30 sort to 50,
            // 30, 10.
            return -emp1.Score.CompareTo(emp2.Score);
        });   
        // Rows beyond the list's length are hidden, and entries beyond the last row are not shown.
        for (int i = 0; i < cells.Count; i++)
        {
            if (i < array.Count)
            {
                cells[i].gameObject.SetActive(true);
                cells[i].UpdateValues(array[i], false);
                cells[i]._frame = (Player.Instance != null && array[i].Equals(Player.Instance));
            } else
            {
                cells[i].gameObject.SetActive(false);
            }
        }
        iTween.Stop(gameObject);
        loadText.gameObject.SetActive(false);
    }

	public override void viewWillAppear (bool animated)
	{
        base.viewWillAppear (animated);
        foreach (var item in cells)
        {
            item.gameObject.SetActive(false);
        }
        StartCoroutine(ParseController.Instance.GetLeaderboard(Player.Instance));   
		loadText.gameObject.SetActive(true);
        StartCoroutine(loading());
	}
    
}
