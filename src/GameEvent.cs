/*
 * Serializable record of an end-of-game event, holding its type, a description, a bonus string and
 * a Values set. A new one defaults to Suicide with zeroed values.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

[Serializable]
public class GameEvent
{
    /// <summary>
    /// Type values are written and read by name. Member order matters because UIAudioManager casts
    /// Type to int to index eventSounds.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Type {
        Jail,
        GoodCitizenship,
        Suicide
    };

    public GameEvent() {
        typeEvent = Type.Suicide;
        value = new Values();
        description = "Your shady dealings have caught up to you. You have been found guilty and spend time in the slammer";
        bonusString = string.Empty;
    }

    public Type typeEvent {
        get;
        set;
    }

    public string description {
        get;
        set;
    }

    public string bonusString {
        get;
        set;
    }

    public Values value {
        get;
        set;
    }
}
