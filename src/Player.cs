/*
 * Player state shared through one static instance. Instance decodes it lazily from the Base64
 * string in PlayerPrefs "PlayerValues". Create replaces it with starting values, taken from the
 * downloaded "GameStartValues" if present or else from the GameStartVal asset, and saves it at
 * once. Destroy clears both the cache and the stored key.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class Player {
	protected Player() {
		Reset ();
	}

	public string Name {
		get;
		set;
	}
	
	public Values value {
		get;
		set;
	}

	public bool sexIsMale {
		get;
		set;
	}

	public float sMultiplier {
		get;
		set;
	}

	public float Score {
		get {
			// SocialLife's multiplier is set from outside and defaults to 1 after Reset. For
			// example, multiplier 2 and value.Score 10 give 20.
			return sMultiplier * value.Score;
		}
	}

	private static Player _instance = null;

	public static Player Instance {
		get {
			if (_instance == null) {
				_instance = ObjectExtension.Base64Decode<Player>(PlayerPrefs.GetString ("PlayerValues", string.Empty));
			}
			return _instance;
		}
	}

	/// <summary>
	/// Create new instance (setup defaul val
	/// </summary>
	public static Player Create() {
		_instance = new Player ();

        string jsonValuesString = PlayerPrefs.GetString ("GameStartValues", null);

        if (string.IsNullOrEmpty(jsonValuesString)){
            jsonValuesString = Resources.Load<TextAsset>("GameStartVal").text;
        }
        
		_instance.value = JsonConvert.DeserializeObject<Values>(jsonValuesString);
		// save into player pref
		_instance.Save ();

		return _instance;
	}

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	public void Destroy() {
		_instance = null;
		PlayerPrefs.DeleteKey ("PlayerValues");
	}

	/// <summary>
	/// Save current Inctance
	/// </summary>
	public void Save() {
		// Encodes the static _instance, whichever object it is called on.
		PlayerPrefs.SetString ("PlayerValues", ObjectExtension.Base64Encode (_instance));
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset () {
		Name = "Player";
		value = new Values();
		sMultiplier = 1;
	}
}
