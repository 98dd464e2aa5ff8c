/*
 * Tests each part on its own, outside the normal game flow. Most tests build game objects by hand,
 * move time forward with Engine.Step or Engine.Run, and then check fields, colours, pixels or
 * printed output. The last test boots the whole program on a test-supplied server file. GameTest
 * gives each test a fresh data folder and fresh statics. Listener and Inactive are helpers: one
 * records the trigger messages it receives, the other lets fields be set on a component before it
 * wakes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Macros;
using UnityEngine;
using Xunit;

/// <summary>
/// Records each trigger message in the order it arrives, so a test can compare that list with the
/// sequence it expects.
/// </summary>
public class Listener : MonoBehaviour
{
    public readonly List<string> heard = new List<string>();

    void OnTriggerEnter2D(Collider2D col) { heard.Add("enter2D"); }
    /// <summary>
    /// Reads two entries from the array, so the sender must pass at least two colliders. The
    /// trigger test expects the body's collider first and the other object's collider second.
    /// </summary>
    void OnTriggerExitH(Collider[] cols) { heard.Add("exit " + cols[0].name + " " + cols[1].name); }
}

/// <summary>The parts that the scenes or other scripts use, each through its own test.</summary>
public class PartTests : GameTest
{
    /// <summary>
    /// The object is turned off before AddComponent, so Unity holds back Awake and OnEnable until
    /// it is turned on again. Callers set fields in between. The `if (parent)` check uses Unity's
    /// object truth test, so a null parent leaves the object at the root.
    /// </summary>
    static T Inactive<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent) go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    [Fact]
    public void SecurePlayerPrefsKeepsEncryptedValuesUnderHashedKeys()
    {
        // The values go through the encrypting wrapper. The assertions that follow check that they
        // read back intact and that neither the key nor the text appears in plain form.
        SecurePlayerPrefs.SetString("name", "secret");
        SecurePlayerPrefs.SetBool("flag", true);
        Assert.Equal("secret", SecurePlayerPrefs.GetString("name"));
        Assert.True(SecurePlayerPrefs.GetBool("flag"));
        Assert.False(SecurePlayerPrefs.GetBool("never set"));
        // A key that was never stored returns the default passed in. "pw" is passed as it stands.
        Assert.Equal("fallback", SecurePlayerPrefs.GetString("missing", "fallback", "pw"));
        // The plain key is absent because the wrapper stores values under a hashed key.
        Assert.False(PlayerPrefs.HasKey("name"));
        Assert.DoesNotContain("secret", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
    }

    [Fact]
    public void DesEncryptionRefusesAWrongPasswordAndEmptyText()
    {
        var des = new DESEncryption();
        string plain;
        // With the right password the text makes a full round trip.
        Assert.True(des.TryDecrypt(des.Encrypt("text", "right"), "right", out plain));
        Assert.Equal("text", plain);
        // A wrong password may either fail or produce other text. The test only requires that it
        // never yields the original.
        bool opened = des.TryDecrypt(des.Encrypt("text", "right"), "wrong", out plain);
        Assert.False(opened && plain == "text");
        // Empty ciphertext fails, and the out value comes back empty rather than null.
        Assert.False(des.TryDecrypt(string.Empty, "right", out plain));
        Assert.Equal(string.Empty, plain);
        Assert.Throws<ArgumentNullException>(() => des.Encrypt("text", ""));
    }

    [Fact]
    public void SerializersRoundTripAndMissingFilesGiveNothing()
    {
        // Both files are kept in the per-test folder, which Dispose deletes.
        string file = Path.Combine(dir, "q.data"), xml = Path.Combine(dir, "v.xml");
        EasySerializer.SerializeObjectToFile(new[] { new List<Question> { new Question { Text = "Q" } } }, file);
        Assert.Equal("Q", EasySerializer.DeserializeObjectFromFile<List<Question>[]>(file)[0][0].Text);
        Assert.Null(EasySerializer.DeserializeObjectFromFile(Path.Combine(dir, "none")));
        Defines.SerializeObject(new Values { Cash = 5, Age = 3 }, xml);
        var values = Defines.DeSerializeObject<Values>(xml);
        Assert.Equal(5, values.Cash);
        Assert.Equal(3, values.Age);
        Assert.Null(Defines.DeSerializeObject<Values>(Path.Combine(dir, "none.xml")));
    }

    [Fact]
    public void DefinesDelayAssertAndAngle()
    {
        bool called = false;
        // A coroutine needs a MonoBehaviour to run on, so a Listener is used here only as its
        // host.
        new GameObject("host").AddComponent<Listener>().StartCoroutine(Defines.Delay(1f, () => called = true));
        // After 0.9 s the 1 s delay has not run out. Another 0.2 s brings the total to 1.1 s and
        // fires the callback.
        Engine.Run(0.9f);
        Assert.False(called);
        Engine.Run(0.2f);
        Assert.True(called);
        Assert.Throws<Exception>(() => Defines.Assert(false, "failed"));
        Defines.Assert(true, "not thrown");
        // Angles are measured around the z axis in the range 0 to 360. Right to up gives 90, and
        // up to right gives 270 rather than -90.
        Assert.Equal(90, Defines.Angle360(Vector3.right, new Vector3(0, 1), new Vector3(0, 0, 1)), 3);
        Assert.Equal(270, Defines.Angle360(new Vector3(0, 1), Vector3.right, new Vector3(0, 0, 1)), 3);
    }

    [Fact]
    public void DefinesTexturesSpritesAndNodeGeometry()
    {
        var solid = Defines.GetSolidTexture(Color.red);
        Assert.Equal(2, solid.width);
        // The solid texture is 2 by 2, and all four pixels are the given colour.
        Assert.All(solid.GetPixels(0, 0, 2, 2), c => Assert.Equal(Color.red, c));
        var texture = new Texture2D(4, 2);
        // Each of the 8 pixels gets its own red value (i/8). Any mix-up of pixels in the round
        // trip would therefore show as a mismatch.
        texture.SetPixels(Enumerable.Range(0, 8).Select(i => new Color(i / 8f, 0, 0)).ToArray());
        var sprite = Defines.TextureToTk2dsprite(texture);
        Assert.Equal(texture.GetPixels(0, 0, 4, 2), Defines.SpriteToTexture(sprite).GetPixels(0, 0, 4, 2));
        sprite.transform.localPosition = new Vector3(10, 20);
        // At position (10, 20), a 4 by 2 sprite with a centred anchor has NodeX 10 - 4/2 = 8 and
        // NodeUpperY 20 + 2/2 = 21.
        Assert.Equal(4, Defines.NodeWidth(sprite));
        Assert.Equal(2, Defines.NodeHeight(sprite));
        Assert.Equal(8, Defines.NodeX(sprite));
        Assert.Equal(21, Defines.NodeUpperY(sprite));
        Assert.Equal(new Vector2(0.5f, 0.5f), Defines.NodeAnchorPoint(sprite));
    }

    [Fact]
    public void CCRefReadsAndWritesThroughItsAccessors()
    {
        int x = 1;
        // This reference reads and writes the local variable through the two lambdas, so setting
        // Value changes x.
        var reference = CCRef<int>.create(() => x, v => x = v);
        reference.Value = 5;
        Assert.Equal(5, x);
        // The ref overload holds a value of its own. Setting it to 7 leaves x at 5.
        var own = CCRef<int>.create(ref x);
        own.Value = 7;
        Assert.Equal(7, own.Value);
        Assert.Equal(5, x);
    }

    [Fact]
    public void TriggerHelperForwardsTriggersToItsListener()
    {
        var listener = new GameObject("listener").AddComponent<Listener>();
        var body = new GameObject("body");
        body.AddComponent<Collider>();
        // A second Create on the same body, passed by its transform this time, must return the
        // same helper rather than add another one.
        var helper = CC2DTriggerHelper.Create(body, listener);
        Assert.Same(helper, CC2DTriggerHelper.Create(body.transform, listener));
        var other = new GameObject("other");
        // The same 2D collider is sent twice, first with isTrigger off and then with it on.
        // Exactly one "enter2D" must reach the listener.
        body.SendMessage("OnTriggerEnter2D", other.AddComponent<Collider2D>());
        var trigger = other.GetComponent<Collider2D>();
        trigger.isTrigger = true;
        body.SendMessage("OnTriggerEnter2D", trigger);
        // A 3D exit is forwarded as OnTriggerExitH with the body's collider and the other object's
        // collider.
        body.SendMessage("OnTriggerExit", other.AddComponent<Collider>());
        Assert.Equal(new[] { "enter2D", "exit body other" }, listener.heard);
        Assert.Null(CC2DTriggerHelper.Create((GameObject)null, listener));
    }

    [Fact]
    public void FollowTransformFollowsTheChosenAxes()
    {
        var target = new GameObject("target").transform;
        // The follower is created inactive so that the private followingObject field can be set
        // before it starts.
        var follower = Inactive<FollowTransform>("follower");
        Scenes.Set(follower, "followingObject", target);
        follower.gameObject.SetActive(true);
        target.position = new Vector3(3, 4, 5);
        Engine.Step(0.1f);
        // The target moved on all three axes, but only x is copied under the default settings.
        Assert.Equal(new Vector3(3, 0, 0), follower.transform.position);
    }

    [Fact]
    public void GizmoDrawsItsWireSphereInTheGizmoPass()
    {
        var gizmo = new GameObject("gizmo").AddComponent<Gizmo>();
        gizmo.transform.position = new Vector3(1, 2);
        Engine.DrawGizmos();
        // Gizmo drawing goes to the console, which the base class captures. The colour printed is
        // Unity's yellow.
        Assert.Contains("[gizmo] wire sphere at (1.0, 2.0, 0.0), radius 0.75, RGBA(1.000, 0.920, 0.016, 1.000)", Output);
        ClearOutput();
        gizmo.enabled = false;
        Engine.DrawGizmos();
        // A disabled component draws nothing in the gizmo pass.
        Assert.DoesNotContain("[gizmo]", Output);
    }

    [Fact]
    public void TexturePackerExportBecomesASpriteCollection()
    {
        // The frames are listed b before a, and b is rotated.
        const string plist = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>frames</key><dict>" +
            "<key>b.png</key><dict><key>frame</key><string>{{10,0},{20,30}}</string><key>rotated</key><true/>" +
            "<key>sourceColorRect</key><string>{{0,0},{30,20}}</string><key>sourceSize</key><string>{30,20}</string></dict>" +
            "<key>a.png</key><dict><key>frame</key><string>{{0,0},{10,20}}</string><key>rotated</key><false/>" +
            "<key>sourceColorRect</key><string>{{0,0},{10,20}}</string><key>sourceSize</key><string>{10,20}</string></dict>" +
            "</dict><key>metadata</key><dict><key>size</key><string>{40,40}</string></dict></dict></plist>";
        var texture = new Texture2D(40, 40);
        var data = tk2dTexturePacker.CreateFromTexturePacker(tk2dSpriteCollectionSize.ForTk2dCamera(), plist, texture);
        // The definitions come back sorted by name.
        Assert.Equal(new[] { "a", "b" }, data.spriteDefinitions.Select(d => d.name));
        // Frame a covers x 0 to 10 and y 0 to 20 of a 40 by 40 atlas. That gives u 0 to 0.25.
        // Because the y axis is flipped, v runs from 1 down to 0.5.
        Assert.Equal(new[] { new Vector2(0, 0.5f), new Vector2(0.25f, 0.5f), new Vector2(0, 1), new Vector2(0.25f, 1) }, data.spriteDefinitions[0].uvs);
        // The rotated frame reaches the atlas's right edge at u 1.
        Assert.Equal(new Vector2(1, 0.5f), data.spriteDefinitions[1].uvs[1]);
        Assert.Same(texture, data.material.mainTexture);
    }

    [Fact]
    public void SwitchButtonTurnsOnByATapOnTheTrackAndOffByADragOfTheThumb()
    {
        var camera = new GameObject("camera").AddComponent<Camera>();
        new GameObject("ui").AddComponent<tk2dUIManager>().UICamera = camera;
        var button = Inactive<tk2dUISwitchButton>("switch");
        button.barUIItem = button.gameObject.AddComponent<tk2dUIItem>();
        button.thumbBtn = Inactive<tk2dUIItem>("thumb", button.transform);
        button.thumbTransform = button.thumbBtn.transform;
        button.onStateGO = new GameObject("on");
        button.onStateGO.SetActive(false);
        button.scrollAxes = tk2dUISwitchButton.Axes.XAxis;
        button.scrollBarLength = 100;
        button.thumbLength = 20;
        button.thumbBtn.gameObject.SetActive(true);
        button.gameObject.SetActive(true);
        int toggled = 0;
        button.OnToggle += b => toggled++;
        var manager = tk2dUIManager.Instance;
        // A tap at x 70 on a 100-long track switches the button on. The 20-long thumb then ends at
        // 100 - 20 = 80, the far end of its travel.
        manager.Press(button.barUIItem, camera.WorldToScreenPoint(new Vector3(70, 0)));
        manager.Release();
        Engine.Run(1);
        Assert.True(button.IsOn);
        Assert.True(button.onStateGO.activeSelf);
        Assert.Equal(80, button.thumbTransform.localPosition.x);
        // Press, step, drag, step and release, then run one second so that any thumb motion can
        // finish before the checks.
        Action<float, float> dragThumb = (from, to) =>
        {
            manager.Press(button.thumbBtn, camera.WorldToScreenPoint(new Vector3(from, 0)));
            Engine.Step(0.1f);
            manager.Drag(camera.WorldToScreenPoint(new Vector3(to, 0)));
            Engine.Step(0.1f);
            manager.Release();
            Engine.Run(1);
        };
        dragThumb(80, 10);
        Assert.False(button.IsOn);
        Assert.Equal(0, button.thumbTransform.localPosition.x);
        // Two toggles are counted: on from the tap and off from the drag.
        Assert.Equal(2, toggled);
        // With time stopped, the drag from 0 to 30 must leave the thumb at 0.
        Time.timeScale = 0;
        dragThumb(0, 30);
        Assert.Equal(0, button.thumbTransform.localPosition.x);
    }

    [Fact]
    public void ColorTintFollowsPressReleaseAndDisable()
    {
        var tint = Inactive<tk2dUIColorTintItem>("tint");
        tint.uiItem = tint.gameObject.AddComponent<tk2dUIItem>();
        tint.TargetGraphics = tint.gameObject.AddComponent<tk2dSprite>();
        tint.gameObject.SetActive(true);
        var manager = tk2dUIManager.Instance;
        // Each colour is checked after one step, so the tint must change within a frame of the
        // press, the release or the disable.
        manager.Press(tint.uiItem, Vector2.zero);
        Engine.Step(0.1f);
        Assert.Equal(tint.PressedColor, tint.TargetGraphics.color);
        manager.Release();
        Engine.Step(0.1f);
        Assert.Equal(tint.NormalColor, tint.TargetGraphics.color);
        tint.uiItem.enabled = false;
        Engine.Step(0.1f);
        Assert.Equal(tint.DisabledColor, tint.TargetGraphics.color);
    }

    [Fact]
    public void UISpriteAnimatorRunsOnUnscaledTime()
    {
        new GameObject("ui").AddComponent<tk2dUIManager>();
        var ui = new GameObject("ui animation").AddComponent<tk2dUISpriteAnimator>();
        var plain = new GameObject("animation").AddComponent<tk2dSpriteAnimator>();
        // With timeScale at 0, four steps of 0.05 s advance the UI animator by 0.2 s on unscaled
        // time. The plain animator stays at 0.
        Time.timeScale = 0;
        for (int i = 0; i < 4; i++) Engine.Step(0.05f);
        Assert.Equal(0.2f, ui.ClipTimeSeconds, 4);
        Assert.Equal(0, plain.ClipTimeSeconds);
    }

    [Fact]
    public void BackgroundPicksTheSpriteByBracketAndScreenAspect()
    {
        // Each answer adds 20 years. One answer therefore moves the player into the next age
        // bracket, and the background index rises from 0 to 1.
        Server("GameValues.json", Values(years: "20"));
        // A 1536 by 2048 screen (3:4) selects the iPad backgrounds.
        Screen.SetResolution(1536, 2048, true);
        try
        {
            Restart();
            var screen = Play("tap btn_newGame", "tap btn_ok");
            Assert.Contains("Background: <back_ipad_0>", screen);
            // The expected scale is 1536 / 6.4 = 240.
            Assert.Equal(1536 / 6.4f, Find<M2dBackground>().transform.localScale.x, 3);
            Assert.Contains("Background: <back_ipad_1>", Play("tap btn_play", "tap answer1"));
        }
        finally
        {
            // The resolution is set back even if an assertion fails, so later tests see 640 by
            // 1136.
            Screen.SetResolution(640, 1136, true);
        }
    }
}
