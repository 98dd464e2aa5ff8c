/*
 * Seven float stats for a player, answer or event, combined by element-wise operators. Each
 * operator builds a new Values and leaves its operands unchanged. Score is derived, not stored.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class Values {
	public float Age {
		get;
		set;
	}

	public float Health {
		get;
		set;
	}
	/// <summary>
	/// Gets or sets the cash.
	/// </summary>
	/// <value>Модифицированное значение денег.</value>
	public float Cash {
		get {
			return _cash;
		}
		set {
			_cash = value;
		}
	}

	private float _cash = 0;

	public float SocialLife {
		get;
		set;
	}

	public float Career {
		get;
		set;
	}

	public float Reputation {
		get;
		set;
	}

	public float Emotion {
		get;
		set;
	}

	public Values() {
		Age = 0;
		Cash = 0;
		SocialLife = 0;
		Career = 0;
		Reputation = 0;
		Emotion = 0;
		Health = 0;
	}

	public Values Clone () {
		// Adding a zeroed Values yields a new object with the same seven fields.
		return this + new Values();
	}
	[JsonIgnore]
	public float Score {
		get {
            // Age is left out and Cash scales the sum. For example, Cash 2 with the other five
            // summing to 5 gives 10. JsonIgnore keeps this derived value out of the JSON.
            return Cash * (Health + SocialLife + Career + Reputation + Emotion);
		}
	}

	public static Values operator +(Values c1, Values x) {

		return new Values() {
			Age = c1.Age + x.Age,
			Cash = c1.Cash + x.Cash,
			SocialLife = c1.SocialLife + x.SocialLife,
			Career = c1.Career + x.Career,
			Reputation = c1.Reputation + x.Reputation,
			Emotion = c1.Emotion + x.Emotion,
			Health = c1.Health + x.Health
		};
	}

	public static Values operator -(Values c1, Values x) {

		return new Values() {
			Age = c1.Age - x.Age,
			Cash = c1.Cash - x.Cash,
			SocialLife = c1.SocialLife - x.SocialLife,
			Career = c1.Career - x.Career,
			Reputation = c1.Reputation - x.Reputation,
			Emotion = c1.Emotion - x.Emotion,
			Health = c1.Health - x.Health
		};
	}

	/// <summary>
	/// Scales all seven fields, Age included.
	/// </summary>
	public static Values operator *(Values c1, float x) {
		return new Values () {
			Age = c1.Age * x,
			Cash = c1.Cash * x,
			SocialLife = c1.SocialLife * x,
			Career = c1.Career * x,
			Reputation = c1.Reputation * x,
			Emotion = c1.Emotion * x,
			Health = c1.Health * x
		};
	}
}
