// The host's part: the game's two scenes, built in code the way the editor wired them (objects,
// components, serialized fields, prefabs and the buttons' send-message targets).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each public builder adds objects to the scene being loaded; all later screens are wired by Set
/// with the field names their scripts declare.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are field names of M2dPlayerInfo. Info drops the first three characters to name each
    /// text child, so "tm_health" becomes an object named "health".
    /// </summary>
    static readonly string[] Stats = { "tm_name", "tm_age", "tm_health", "tm_cash", "tm_social", "tm_emotion", "tm_career", "tm_reputation", "tm_scores" };

    /// <summary>
    /// Level 0 holds only the LoadSceneManager object.
    /// </summary>
    public static void Level0()
    {
        Go("LoadSceneManager").AddComponent<LoadSceneManager>();
    }

    public static void Level1()
    {
        // The same Camera serves as the scene camera and as the UI camera of tk2dUIManager, so
        // taps are routed through it.
        var camera = Go("Camera").AddComponent<Camera>();
        camera.gameObject.AddComponent<tk2dCamera>();
        Go("tk2dUIManager").AddComponent<tk2dUIManager>().UICamera = camera;
        var audio = Go("UIAudioManager");
        audio.AddComponent<AudioSource>().clip = Clip("music");
        // Set takes name and value pairs. The eventSounds array keeps the order jail, good
        // citizenship, suicide, so those clips sit at indices 0, 1 and 2.
        Set(audio.AddComponent<UIAudioManager>(), "eventSounds", new[] { Clip("jail"), Clip("good citizenship"), Clip("suicide") },
            "eventGameOver", Clip("game over"), "eventScore", Clip("score"), "eventResult", Clip("result"));
        Go("UINavigationController").AddComponent<UINavigationController>();

        // All screens hang under UI. Only MainMenu is created active; GameOver, Gameplay and
        // Leaderboard start inactive, so the main menu is the first screen shown.
        var ui = Go("UI").transform;
        var menu = Go("MainMenu", ui);
        Anim(menu, "2dMainMenu");
        var mainMenu = menu.AddComponent<M2dMainMenu>();
        Text(menu.transform, "title", "Main menu");
        // The menu's own buttons carry no send-message target; M2dMainMenu receives them through
        // its fields, along with the two popup prefabs.
        Set(mainMenu, "btn_continue", Button(menu.transform, "btn_continue", "Continue"),
            "btn_newGame", Button(menu.transform, "btn_newGame", "New game"),
            "btn_Leaderboard", Button(menu.transform, "btn_Leaderboard", "Leaderboard"),
            "m_settings", SettingsPrefab(), "m_newGame", NewGamePrefab());
        // Buttons given a target and a method name send that message to the target's GameObject
        // when tapped.
        Button(menu.transform, "btn_settings", "Settings", mainMenu, "Settings");
        Button(menu.transform, "btn_shareFb", "Share on Facebook", mainMenu, "ShareFb");
        Button(menu.transform, "btn_shareTw", "Share", mainMenu, "ShareTw");
        Button(menu.transform, "btn_star", "Rate", mainMenu, "Star");
        // GameOver is built before Gameplay because Gameplay stores it in m_gameOver. Building it
        // first also puts it earlier under UI, which is the order in which Program.Screen prints
        // lines.
        var gameOver = GameOver(ui);
        // Set may be called again on the same target; it only assigns the named fields.
        Set(mainMenu, "gameplay", Gameplay(ui, gameOver), "leaderBoard", Leaderboard(ui));
    }

    static M2dGameplay Gameplay(Transform ui, M2dGameOver gameOver)
    {
        var go = Go("Gameplay", ui, false);
        Anim(go, "2dGamePlay", "2dGamePlayFrame");
        var t = go.transform;
        var back = Go("Background", t);
        back.AddComponent<SpriteRenderer>();
        // Background carries a SpriteRenderer beside M2dBackground, with three back sprites for
        // each device kind.
        var background = Set(back.AddComponent<M2dBackground>(), "iPhoneBacks", Backs("iphone"), "iPadBacks", Backs("ipad"));
        var top = Go("TopPanel", t);
        // Values gets all nine stat texts. Description gets Stats.Skip(2).Take(6), which is
        // indices 2 to 7: health, cash, social, emotion, career and reputation.
        var topPanel = Set(top.AddComponent<M2dTopPanel>(), "btn_back", Button(top.transform, "btn_back", "Back"),
            "values", Info<M2dPlayerInfo>(top.transform, "Values", false, Stats),
            "description", Info<M2dPlayerInfoDescription>(top.transform, "Description", false, Stats.Skip(2).Take(6).ToArray()),
            "confirm", ConfirmPrefab());
        var frame = Go("QuestionFrame", t);
        var question = Go("Question", frame.transform);
        Set(question.AddComponent<M2dQuestion>(), "tm_text", Text(question.transform, "question_text"),
            "spr_avatar", Sprite(question.transform, "avatar"));
        // The event panel starts inactive inside the question frame.
        var ev = Go("Event", frame.transform, false);
        var gameEvent = Set(ev.AddComponent<M2dEvent>(), "description", Text(ev.transform, "event_text"), "bonusText", Text(ev.transform, "event_bonus"),
            "eImage", Sprite(ev.transform, "event_image"), "btn_ok", Button(ev.transform, "btn_eventOk", "OK"));
        var scaled = Go("ScaledObjects", frame.transform);
        // The answer buttons are named answer1 to answer3 and get a null label, so Button adds no
        // label child. Their only text is the answerN_text mesh held in M2dAnswerButton.tm_text.
        var answers = Enumerable.Range(1, 3).Select(i =>
        {
            var item = Button(scaled.transform, "answer" + i, null);
            return Set(item.gameObject.AddComponent<M2dAnswerButton>(), "tm_text", Text(item.transform, "answer" + i + "_text"));
        }).ToArray();
        // The result table starts inactive under ScaledObjects.
        var result = Go("Result", scaled.transform, false);
        var rows = new[] { "Health", "Money", "Social life", "Career", "Reputation", "Emotion" }
            .Select(name => Go(name, result.transform).transform).ToArray();
        // Each call creates new meshes, one in every row. column(2) gives six meshes named
        // column2, in row order Health, Money, Social life, Career, Reputation, Emotion.
        Func<int, tk2dTextMesh[]> column = k => rows.Select(row => Text(row, "column" + k)).ToArray();
        var table = Set(result.AddComponent<M2dResult>(), "tm_text1", column(1), "tm_text2", column(2), "tm_text3", column(3),
            "btn_next", Button(result.transform, "btn_next", "Next"));
        // The play button has a label child plus a sprite child named btn_play_sprite.
        var play = Button(t, "btn_play", "Start");
        Sprite(play.transform, "btn_play_sprite");
        // M2dQuestion was added without keeping a reference, so it is read back with GetComponent.
        return Set(go.AddComponent<M2dGameplay>(), "scaledObjects", scaled, "btn_play", play, "questionFrame", frame,
            "m_topPanel", topPanel, "m_answers", answers, "m_question", question.GetComponent<M2dQuestion>(), "m_Event", gameEvent,
            "m_result", table, "m_gameOver", gameOver, "backcontrol", background);
    }

    static M2dGameOver GameOver(Transform ui)
    {
        var go = Go("GameOver", ui, false);
        Anim(go, "2dGameOver");
        // The game-over screen reuses all nine stat texts under Stats, plus a cause text for
        // tm_desription.
        var gameOver = Set(go.AddComponent<M2dGameOver>(), "textVals", Info<M2dPlayerInfo>(go.transform, "Stats", false, Stats),
            "tm_desription", Text(go.transform, "cause"));
        Button(go.transform, "btn_mainMenu", "Main menu", gameOver, "GoToMainMenu");
        return gameOver;
    }

    static M2dLeaderboard Leaderboard(Transform ui)
    {
        var go = Go("Leaderboard", ui, false);
        Anim(go, "2dLeaderboard");
        var content = Go("Content", go.transform);
        // The board gets fifteen rows, row1 to row15, each built with clear set to true.
        for (int i = 1; i <= 15; i++)
        {
            var cell = Info<M2dPlayerInfoLeaderboard>(content.transform, "row" + i, true, Stats);
            // The frame item is disabled and has no label. Program.IsPart then treats this toggle
            // leaf as a part and prints it as [on] or [off] on the row's line.
            var frame = Button(cell.transform, "frame", null);
            frame.enabled = false;
            Set(cell, "frame", Toggle(frame));
        }
        // _content is the Content transform that holds the fifteen rows; loadText starts as
        // "Loading...".
        var board = Set(go.AddComponent<M2dLeaderboard>(), "loadText", Text(go.transform, "loading", "Loading..."), "_content", content.transform);
        Button(go.transform, "btn_back", "Back", board, "GoToMainMenu");
        return board;
    }

    static M2dNewGame NewGamePrefab()
    {
        var go = Engine.Prefab("NewGame");
        var popup = go.AddComponent<M2dNewGame>();
        Text(go.transform, "title", "New game");
        var input = Go("inputName", go.transform).AddComponent<tk2dUITextInput>();
        var sex = Go("sex", go.transform).AddComponent<tk2dUIToggleButtonGroup>();
        // The group's toggles are in order male, then female.
        Set(sex, "toggleBtns", new[] { Toggle(Button(go.transform, "male", "Male")), Toggle(Button(go.transform, "female", "Female")) });
        // OK sends RestartLevel to the popup, and Cancel sends GoToMainMenu.
        Button(go.transform, "btn_ok", "OK", popup, "RestartLevel");
        Button(go.transform, "btn_cancel", "Cancel", popup, "GoToMainMenu");
        return Set(popup, "t_sex", sex, "inputName", input);
    }

    static M2dSettings SettingsPrefab()
    {
        var go = Engine.Prefab("Settings");
        var popup = go.AddComponent<M2dSettings>();
        // Music and sound are toggle buttons whose labels are their text children.
        Set(popup, "tgl_music", Toggle(Button(go.transform, "tgl_music", "Music")), "tgl_sound", Toggle(Button(go.transform, "tgl_sound", "Sound")));
        Button(go.transform, "btn_close", "Close", popup, "GoToMainMenu");
        return popup;
    }

    static M2dConfirm ConfirmPrefab()
    {
        var go = Engine.Prefab("Confirm");
        var popup = go.AddComponent<M2dConfirm>();
        Text(go.transform, "question", "Leave the game?");
        // Yes sends GoToMainMenu and No sends RestartLevel, both to the popup's own object.
        Button(go.transform, "btn_yes", "Yes", popup, "GoToMainMenu");
        Button(go.transform, "btn_no", "No", popup, "RestartLevel");
        return popup;
    }

    /// <summary>
    /// With no parent the object stays a root. The parent is set before SetActive, so active false
    /// switches off this object and its whole subtree.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent) go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>Sets serialized fields, name and value in turn, as the inspector does.</summary>
    public static T Set<T>(T target, params object[] fields)
    {
        // Names sit at even indices and values right after them. An odd count throws
        // IndexOutOfRangeException on the last name, and a value of the wrong type makes SetValue
        // throw ArgumentException.
        for (int i = 0; i < fields.Length; i += 2) Field(target.GetType(), (string)fields[i]).SetValue(target, fields[i + 1]);
        return target;
    }

    static FieldInfo Field(Type type, string name)
    {
        // GetField does not return private fields declared in a base class, so the search moves up
        // through BaseType. This finds, for example, M2dPlayerInfo fields on
        // M2dPlayerInfoLeaderboard. A name found nowhere runs past object to a null type and
        // throws NullReferenceException.
        return type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);
    }

    static tk2dTextMesh Text(Transform parent, string name, string text = "")
    {
        var mesh = Go(name, parent).AddComponent<tk2dTextMesh>();
        mesh.text = text;
        return mesh;
    }

    static tk2dSprite Sprite(Transform parent, string name)
    {
        return Go(name, parent).AddComponent<tk2dSprite>();
    }

    /// <summary>
    /// Without a target, sendMessageTarget is null and the method name is empty. A null label adds
    /// no child; otherwise the label text goes in a child named name + "_label".
    /// </summary>
    static tk2dUIItem Button(Transform parent, string name, string label, Component target = null, string method = "")
    {
        var item = Go(name, parent).AddComponent<tk2dUIItem>();
        item.sendMessageTarget = target ? target.gameObject : null;
        item.SendMessageOnClickMethodName = method;
        if (label != null) Text(item.transform, name + "_label", label);
        return item;
    }

    static tk2dUIToggleButton Toggle(tk2dUIItem item)
    {
        // The toggle is linked to the item it sits on through uiItem.
        var toggle = item.gameObject.AddComponent<tk2dUIToggleButton>();
        toggle.uiItem = item;
        return toggle;
    }

    static T Info<T>(Transform parent, string name, bool clear, params string[] labels) where T : M2dPlayerInfo
    {
        // clear is set before the texts are created. Each label names both the field and, without
        // its first three characters, the child object.
        var info = Set(Go(name, parent).AddComponent<T>(), "clear", clear);
        foreach (var label in labels) Set(info, label, Text(info.transform, label.Substring(3)));
        return info;
    }

    static void Anim(GameObject go, params string[] clips)
    {
        var animation = go.AddComponent<Animation>();
        // The clips are empty AnimationClips; only their names are given.
        foreach (var clip in clips) animation.AddClip(new AnimationClip(), clip);
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static Sprite[] Backs(string device)
    {
        // All back sprites share one 1×1 texture, each with a 640×1136 rect and a centred pivot.
        // They are named back_iphone_0 to back_iphone_2, and likewise for ipad.
        var blank = new Texture2D(1, 1);
        return Enumerable.Range(0, 3).Select(i =>
        {
            var sprite = UnityEngine.Sprite.Create(blank, new Rect(0, 0, 640, 1136), new Vector2(0.5f, 0.5f));
            sprite.name = "back_" + device + "_" + i;
            return sprite;
        }).ToArray();
    }
}
