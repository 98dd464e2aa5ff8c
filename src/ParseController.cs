/*
 * Downloads four game data objects from the Parse server in a fixed order. Values and events go to
 * GameChecker, start values go to PlayerPrefs for Player.Create, and questions go to a file. It
 * also submits scores and gathers leaderboard rows. Results reach callers only through the three
 * events, because the coroutines and the save task return nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Parse;
using Macros;
using Newtonsoft.Json;
using UnityEngine;

public class ParseController : Singleton<ParseController>
{
    #region classes

    public enum TaskResult
    {
        Completed,
        Canceled,
        Faulted,
        None
    }

    #endregion

    #region Variables

    private const string FILE_NAME = "questions.json";

    #endregion

    #region events

    public event Action<List<Player>> OnLeaderboardRetrieve;
    public event Action<TaskResult> OnScoreSend;
    public event Action<string> OnQuestionsRetrieve;

    #endregion

    /// <summary>
    /// The order of the checks matters, because a canceled or faulted Task also reports IsCompleted
    /// as true. Checking IsCompleted first would count failures as Completed.
    /// </summary>
    private TaskResult IsTaskProcessed(Task t)
    {
        if (t.IsCanceled) return TaskResult.Canceled;
        if (t.IsFaulted) return TaskResult.Faulted;
        if (t.IsCompleted) return TaskResult.Completed;

        return TaskResult.None;
    }

    private IEnumerator Start()
    {

        // Set before Download starts, so it is in place for every Parse call this component makes.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        yield return StartCoroutine(Download());
    }

	/// <summary>
	/// Polls the query task once per frame. If the task did not complete successfully, the
	/// coroutine ends without yielding a WWW, which Downloaded then rejects. Otherwise the last
	/// value yielded is the WWW fetching the file's URL.
	/// </summary>
	private IEnumerator getFile(string className, string objectId) {
		var query = ParseObject.GetQuery(className);

		var queryTask = query.GetAsync(objectId);

		while(!queryTask.IsCompleted) {
			yield return null;
		}
		if (IsTaskProcessed(queryTask) != TaskResult.Completed) yield break;

		var obj = queryTask.Result;

		ParseFile json = obj.Get<ParseFile> ("json");
		var fileRequest = new WWW(json.Url.AbsoluteUri);
		yield return fileRequest;
	}

	private IEnumerator Download()
    {
		//	Parse сервер аккаунт 1
		string className = "JSONValues";
		// объект значений
		CoroutineWithData cd = new CoroutineWithData (this, getFile (className, "UKzHpad3Jd"));
		yield return cd.coroutine;
		// Each object is applied only if its request finished without an error. A failed one
		// leaves the data already stored in PlayerPrefs or Resources in use.
		if (Downloaded(cd.result)) {
			GameChecker.Instance.UpdateValueFromJSON (((WWW)cd.result).text);
		}
		// объект событий
		cd = new CoroutineWithData (this, getFile (className, "WwiBqeh1bD"));
		yield return cd.coroutine;
		if (Downloaded(cd.result)) {
			GameChecker.Instance.UpdateEventFromJSON (((WWW)cd.result).text);
		}

		// объект стартовых значений
		cd = new CoroutineWithData (this, getFile (className, "siwpboQWo8"));
		yield return cd.coroutine;
		if (Downloaded(cd.result)) {
			// Stored raw and read later by Player.Create in preference to the bundled GameStartVal
			// asset.
			PlayerPrefs.SetString ("GameStartValues", ((WWW)cd.result).text);
		}


		// объект вопросов
		cd = new CoroutineWithData (this, getFile (className, "0wrdGzg9CZ"));
		yield return cd.coroutine;
		if (Downloaded(cd.result)) {
			string fileNameBase = Defines.GetFilePathWithName(FILE_NAME);

			// Rewrites the questions file only when it is missing or its MD5 differs from the
			// download. Listeners hear OnQuestionsRetrieve only when the file actually changed.
			if (!File.Exists (fileNameBase) || (File.Exists (fileNameBase) && !CompareMD5 (((WWW)cd.result).bytes, File.ReadAllBytes (fileNameBase)))) {
				File.WriteAllBytes (fileNameBase, ((WWW)cd.result).bytes);

				if (OnQuestionsRetrieve != null)
					OnQuestionsRetrieve(string.Empty);
			}
		}
    }

    // a request that came back whole; a failed query leaves no request
    private bool Downloaded(object result) {
        WWW request = result as WWW;
        return request != null && request.isDone && string.IsNullOrEmpty(request.error);
    }

    private bool CompareMD5(byte[] a, byte[] b) {
        // hash the bytes first
        using (MD5 md5 = MD5.Create ()) {
            a = md5.ComputeHash (a);
            b = md5.ComputeHash (b);
        }
        // then compare
        bool equal = a.Length == b.Length;

        // Both MD5 digests are 16 bytes. The iterator sets equal from byte i before incrementing,
        // so the loop stops right after the first mismatching byte.
        for (int i = 0; i < a.Length && equal; equal = a [i] == b [i], i++);

        return equal;
    }

    // pass data to server
    #region GameScore

    public void SendResult(Player ins)
    {

        ParseObject parseScore = new ParseObject("Leaderboard");
        parseScore["score"] = ins.Score;
        parseScore["data"] = ins.Base64Encode();

        var task = parseScore.SaveAsync();

        // OnScoreSend is raised from the task continuation with Completed, Canceled or Faulted,
        // not from a coroutine.
        task.ContinueWith(arg =>
        {
            if (OnScoreSend != null)
                OnScoreSend(IsTaskProcessed(arg));
        });


    }

    public IEnumerator GetLeaderboard(Player ins) {
        List<ParseObject> rows = new List<ParseObject>();
        ParseQuery<ParseObject> query = null;

        Task<IEnumerable<ParseObject>> queryTask = null;

        if (ins != null) {
            // With a player, this fetches up to two rows scoring just below them, then up to two
            // scoring just above. The final query fills the rest.
            query = ParseObject.GetQuery("Leaderboard").OrderByDescending("score").WhereLessThan("score", ins.Score).Limit(2);

            queryTask = query.FindAsync();

            while (!queryTask.IsCompleted) {
                yield return null;
            }

            rows.AddRange(queryTask.Result);


            query = ParseObject.GetQuery("Leaderboard").OrderBy("score");

            query = query.WhereGreaterThan("score", ins.Score).Limit(2);
            query = query.WhereNotContainedIn("objectId", rows.Select(t => t.ObjectId));

            queryTask = query.FindAsync();

            while (!queryTask.IsCompleted) {
                yield return null;
            }

			rows.AddRange(queryTask.Result);
        }

        // Fills up to 14 rows in total. For example, four neighbour rows leave Limit(10) for the
        // highest scores, excluding rows already taken. Rows stay in fetch order and are not
        // re-sorted.
        query = ParseObject.GetQuery("Leaderboard").OrderByDescending("score").Limit(14 - rows.Count);
        query = query.WhereNotContainedIn("objectId", rows.Select(t => t.ObjectId));
        queryTask = query.FindAsync();

        while (!queryTask.IsCompleted)
        {
            yield return null;
        }

        rows.AddRange(queryTask.Result);

        // Each row's "data" string is decoded back into a Player. The decoding runs only when
        // ToList is reached, which happens only if OnLeaderboardRetrieve has a handler.
        IEnumerable<Player> tempPlayers = rows.Select(t=>ObjectExtension.Base64Decode<Player>(t["data"] as string));
        if (OnLeaderboardRetrieve != null)
            OnLeaderboardRetrieve(tempPlayers.ToList());
    }
    #endregion
}
