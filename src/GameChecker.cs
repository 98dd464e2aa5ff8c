using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;


[Serializable]
public class GameChecker {

	private static GameChecker _instance = null;

	public static GameChecker Instance {
		get {
			if (_instance == null) {
				_instance = new GameChecker();
			}
			return _instance;
		}
	}

    Dictionary<string, ArrayList[]> parseValuesJson;
    Dictionary<GameEvent.Type, GameEvent> parseEventsJson;

	public GameChecker() {
        parseValuesJson = new Dictionary<string, ArrayList[]>();
        parseEventsJson = new Dictionary<GameEvent.Type, GameEvent>();

		string jsonValuesString = PlayerPrefs.GetString("GameChecker", string.Empty);

        if (string.IsNullOrEmpty(jsonValuesString))
        {
            jsonValuesString = Resources.Load<TextAsset>("GameValues").text;
        }

        UpdateValueFromJSON(jsonValuesString);

        string jsonEventsString = PlayerPrefs.GetString("GameEventChecker", string.Empty);

        if(string.IsNullOrEmpty(jsonEventsString))
        {
            jsonEventsString = Resources.Load<TextAsset>("GameEvents").text;
        }

        UpdateEventFromJSON(jsonEventsString);
    }

    public bool UpdateValueFromJSON(string json) {
        if (!string.IsNullOrEmpty(json)) {

            try {
                parseValuesJson = JsonConvert.DeserializeObject<Dictionary<string, ArrayList[]>>(json);
            } catch (Exception e) {
                Debug.Log(e.Message);
                return false;
            }
            if (!json.Equals(PlayerPrefs.GetString("GameChecker", string.Empty))) {
                PlayerPrefs.SetString("GameChecker", json);
            }
            
            return true;
        }
        return false;
    }

    public bool UpdateEventFromJSON(string json) {
        if (!string.IsNullOrEmpty(json)) {

            try {
                parseEventsJson = JsonConvert.DeserializeObject<Dictionary<GameEvent.Type, GameEvent>>(json);
            }
            catch (Exception e) {
                Debug.Log(e.Message);
                return false;
            }
            if (!json.Equals(PlayerPrefs.GetString("GameEventChecker", string.Empty))) {
                PlayerPrefs.SetString("GameEventChecker", json);
            }
            
            return true;
        }
        return false;
    }

	public bool IsGameOver(Values playerVal) {
        ArrayList arrValues = parseValuesJson["Age"][0];
        // последний элемент списка "шанс - возраст"
		float maxAge = Convert.ToSingle (arrValues [arrValues.Count - 1]);
		// шанс закончить игру по возрасту
		object ObjChance = GetModifiedVals ("Age", playerVal.Age);

		float chanceToDie = playerVal.Age < maxAge ? Convert.ToSingle (ObjChance) : 1.0f;
		
		return UnityEngine.Random.Range (0f, 1f) < chanceToDie;
	}

	/// <summary>
	/// Gets the index of value in array.
	/// </summary>
	/// <returns>The for value index of array.</returns>
	/// <param name="value">Value.</param>
	/// <param name="array">Array.</param>
	int indexForValue (ArrayList array, float value) {
		
		int index = -1;
		// приводим к минмаксу
		value = Mathf.Clamp (value, Convert.ToSingle (array [0]), Convert.ToSingle (array[array.Count - 1]));

		for (int i = 0; i < array.Count - 1 && index < 0; i++) {
			if (value <= Convert.ToSingle (array [i + 1]) && value >= Convert.ToSingle (array [i])) {
				index = i;
			}
		}

		return index;
	}

	/// <summary>
	/// Descriptions the value.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="name">Name.</param>
	/// <param name="value">Value.</param>

	public string DescriptionValue (string name, float value) {
        ArrayList arrValues = parseValuesJson[name][0];
        int index = indexForValue (arrValues, value);

        arrValues = parseValuesJson[name][1];

		return index >= 0 ? arrValues [index] as string : string.Empty;		
	}

	public int QuestionsArrayIndex(float age)
	{
        ArrayList arrValues = parseValuesJson["Age"][1];

        int index = indexForValue (arrValues, age);
		return Mathf.Max(index, 0);
	}
		
	/// <summary>
	/// Gets the modified variable value
	/// </summary>
	/// <returns>The modified value.</returns>
	/// <param name="name">Name.</param>
	/// <param name="value">Value.</param>
	object GetModifiedVals(string name, float value) {
        ArrayList arrValues = parseValuesJson[name][0];
        int index = indexForValue (arrValues, value);

        arrValues = parseValuesJson[name][2];

        return arrValues [index];		
	}

	/// <summary>
	/// Updates the player and options from checker values
	/// </summary>
    /// <returns>The values from question.</returns>
    /// <param name="questionValue">Values of question.</param>
	public void UpdateValues (Player player, Values questionValue = null) {

		// if question is null values from Player
		// прибавление возраста
		object obj = null;

		if (questionValue != null) {
			// Age from player health
			obj = GetModifiedVals ("Health", player.value.Health);
			questionValue.Age += obj != null ? Convert.ToSingle (obj) : 0;

			// Money from career
			obj = GetModifiedVals ("Career", player.value.Career);
			if (questionValue.Cash > 0) {
				questionValue.Cash *= obj != null ? Convert.ToSingle(obj) : 1;
			}

		} else {

			// Значения социальной жизни множится на очки
			// !important социальная жизнь не прибавляется к очкам, в этом случае
			// нужно только умножать
			obj = GetModifiedVals ("SocialLife", player.value.SocialLife);
			player.sMultiplier = obj != null ? Convert.ToSingle(obj) : 1;

			Type type = player.value.GetType();
			PropertyInfo[] infos = type.GetProperties();

			foreach (PropertyInfo prop in infos) {
                if ((float)prop.GetValue(player.value, null) < 0 && prop.CanWrite) {
					prop.SetValue(player.value, 0, null);
				}
			}
		}
	}

	public GameEvent CheckEvent(Player player) {

		/// эмоции, получаемые от игрока - влияет на фатальный конец игры - смерть самоубийством
		/// если чем-то недоволен - вероятность фатальной смерти выше
		/// если все в порядке - такая смерть вероятнее в старости
		// шанс смерти
        
        object obj = GetModifiedVals ("Emotion", player.value.Emotion);

		float chance = Convert.ToSingle (obj);

		//привязка значения шанса к индексу уровня расстояния от центра
		bool isVictim = UnityEngine.Random.Range(0f, 1f) < Mathf.Abs(chance);

        if (isVictim) {
            return parseEventsJson[GameEvent.Type.Suicide];
        }

        /// репутация - такой эффект - опять же не от количества очков, а от наказания/вознаграждения
        /// после которого игра заканчивается
        /// будет умножатся на страницу с этими значениями

        obj = GetModifiedVals ("Reputation", player.value.Reputation);

        chance = Convert.ToSingle(obj);
        isVictim = UnityEngine.Random.Range(0f, 1f) < Mathf.Abs(chance);
        if (isVictim) {
            return chance > 0 ? parseEventsJson[GameEvent.Type.Jail] : parseEventsJson[GameEvent.Type.GoodCitizenship];
        }

        return null;
    }

}
