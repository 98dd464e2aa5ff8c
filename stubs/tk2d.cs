// Stand-in for 2D Toolkit (tk2d): text meshes, sprites and sprite collections, the UI items and their
// input manager, the camera and the sprite animator, with the members the scripts call. Input comes from
// the host through tk2dUIManager.Press, Drag, Release and Tap; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] string _text = string.Empty;
    public Color color = Color.white;

    public string text { get { return _text; } set { _text = value; } }
}

public class tk2dSpriteCollectionSize
{
    public float unitsPerPixel = 1;

    public static tk2dSpriteCollectionSize Default() { return new tk2dSpriteCollectionSize { unitsPerPixel = 0.01f }; }
    public static tk2dSpriteCollectionSize ForTk2dCamera() { return new tk2dSpriteCollectionSize(); }
}

public class tk2dSpriteDefinition
{
    public string name;
    public Material material;
    /// <summary>Bottom left, bottom right, top left, top right, in texture space (y up).</summary>
    public Vector2[] uvs;
    public Bounds bounds;
}

public class tk2dSpriteCollectionData
{
    public Material material;
    public Material[] materials;
    public tk2dSpriteDefinition[] spriteDefinitions;
}

namespace tk2dRuntime
{
    public static class SpriteCollectionGenerator
    {
        /// <summary>One definition a region; regions are in pixels from the texture's top left, anchors from the region's.</summary>
        public static tk2dSpriteCollectionData CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Vector2 textureDimensions,
            string[] names, Rect[] regions, Rect[] trimRects, Vector2[] anchors, bool[] rotated)
        {
            var material = new Material { mainTexture = texture };
            float w = textureDimensions.x, h = textureDimensions.y, unit = size.unitsPerPixel;
            return new tk2dSpriteCollectionData
            {
                material = material,
                materials = new[] { material },
                spriteDefinitions = names.Select((name, i) =>
                {
                    // trimRects and rotated are never read, so each region is used whole and
                    // upright. 2D Toolkit itself uses them for trimmed and rotated regions.
                    Rect r = regions[i];
                    float left = r.x / w, right = (r.x + r.width) / w, bottom = (h - r.y - r.height) / h, top = (h - r.y) / h;
                    return new tk2dSpriteDefinition
                    {
                        name = name,
                        material = material,
                        uvs = new[] { new Vector2(left, bottom), new Vector2(right, bottom), new Vector2(left, top), new Vector2(right, top) },
                        bounds = new Bounds(new Vector3(r.width / 2 - anchors[i].x, anchors[i].y - r.height / 2) * unit, new Vector3(r.width, r.height) * unit)
                    };
                }).ToArray()
            };
        }
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    [SerializeField] string spriteName = string.Empty;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int SortingOrder;

    public string CurrentSpriteName { get { return spriteName; } }

    public void SetSprite(string name) { spriteName = name; }

    public tk2dSpriteDefinition GetCurrentSpriteDef()
    {
        return Collection == null ? null : Collection.spriteDefinitions.FirstOrDefault(d => d.name == spriteName);
    }

    public Bounds GetBounds()
    {
        var def = GetCurrentSpriteDef();
        return def == null ? new Bounds() : new Bounds(Vector3.Scale(def.bounds.center, scale), Vector3.Scale(def.bounds.size, scale));
    }
}

public class tk2dSprite : tk2dBaseSprite
{
    public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
    {
        var go = new GameObject("Sprite");
        var sprite = go.AddComponent<tk2dSprite>();
        sprite.Collection = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(texture, size, new Vector2(texture.width, texture.height),
            new[] { "Sprite" }, new[] { region }, new[] { region }, new[] { anchor }, new[] { false });
        sprite.SetSprite("Sprite");
        return go;
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = string.Empty;

    public event Action OnDown, OnUp, OnClick, OnRelease;

    public tk2dUITouch Touch { get; internal set; }

    /// <summary>A disabled or hidden item ignores the press.</summary>
    internal bool Press(tk2dUITouch touch)
    {
        if (!enabled || !gameObject.activeInHierarchy) return false;
        Touch = touch;
        if (OnDown != null) OnDown();
        return true;
    }

    internal void Release(tk2dUITouch touch)
    {
        Touch = touch;
        if (OnUp != null) OnUp();
        if (OnClick != null) OnClick();
        if (sendMessageTarget && SendMessageOnClickMethodName.Length > 0) sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
        if (OnRelease != null) OnRelease();
    }
}

/// <summary>Input given through Press, Drag, Release and Tap is handled in the next Update, as a device's would be.</summary>
public class tk2dUIManager : MonoBehaviour
{
    static tk2dUIManager instance;
    public Camera UICamera;
    readonly Queue<Action> input = new Queue<Action>();
    tk2dUIItem pressed;
    Vector2 position, delta;

    public event Action OnInputUpdate;

    public static tk2dUIManager Instance__NoCreate
    {
        get { return instance ? instance : instance = FindObjectOfType(typeof(tk2dUIManager)) as tk2dUIManager; }
    }

    public static tk2dUIManager Instance
    {
        get { return Instance__NoCreate ? instance : instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>(); }
    }

    void Awake() { tk2dUITime.Init(); }

    void Update()
    {
        tk2dUITime.Update();
        while (input.Count > 0) input.Dequeue()();
        if (pressed && OnInputUpdate != null) OnInputUpdate();
    }

    public Camera GetUICameraForControl(GameObject go) { return UICamera; }

    public void Press(tk2dUIItem item, Vector2 screenPosition)
    {
        input.Enqueue(() =>
        {
            position = screenPosition;
            delta = Vector2.zero;
            if (item.Press(Touch(TouchPhase.Began))) pressed = item;
        });
    }

    public void Drag(Vector2 screenPosition)
    {
        input.Enqueue(() =>
        {
            delta = screenPosition - position;
            position = screenPosition;
            if (pressed) pressed.Touch = Touch(TouchPhase.Moved);
        });
    }

    public void Release()
    {
        input.Enqueue(() =>
        {
            var item = pressed;
            pressed = null;
            if (item) item.Release(Touch(TouchPhase.Ended));
        });
    }

    /// <summary>A press and release on the item where it lies on screen.</summary>
    public void Tap(tk2dUIItem item)
    {
        Press(item, UICamera.WorldToScreenPoint(item.transform.position));
        Release();
    }

    tk2dUITouch Touch(TouchPhase phase)
    {
        return new tk2dUITouch(phase, tk2dUITouch.MOUSE_POINTER_FINGER_ID, position, delta, tk2dUITime.deltaTime);
    }
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
    public tk2dUIItem uiItem;
}

public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
    [SerializeField] bool isOn;

    public event Action<tk2dUIToggleButton> OnToggle;

    public bool IsOn
    {
        get { return isOn; }
        set
        {
            if (isOn == value) return;
            isOn = value;
            if (OnToggle != null) OnToggle(this);
        }
    }

    void OnEnable() { uiItem.OnClick += Flip; }
    void OnDisable() { uiItem.OnClick -= Flip; }
    void Flip() { IsOn = !IsOn; }
}

/// <summary>Radio buttons: the toggle tapped on is selected and the others go off.</summary>
public class tk2dUIToggleButtonGroup : MonoBehaviour
{
    [SerializeField] tk2dUIToggleButton[] toggleBtns;
    [SerializeField] int selectedIndex;

    public int SelectedIndex
    {
        get { return selectedIndex; }
        set
        {
            selectedIndex = value;
            for (int i = 0; i < toggleBtns.Length; i++) toggleBtns[i].IsOn = i == value;
        }
    }

    void OnEnable()
    {
        foreach (var toggle in toggleBtns) toggle.OnToggle += Toggled;
        SelectedIndex = selectedIndex;
    }

    void OnDisable()
    {
        foreach (var toggle in toggleBtns) toggle.OnToggle -= Toggled;
    }

    void Toggled(tk2dUIToggleButton toggle)
    {
        int index = Array.IndexOf(toggleBtns, toggle);
        if (toggle.IsOn) SelectedIndex = index;
        else if (index == selectedIndex) toggle.IsOn = true;
    }
}

public class tk2dUITextInput : MonoBehaviour
{
    [SerializeField] string text = string.Empty;

    public event Action<tk2dUITextInput> OnTextChange;

    public string Text { get { return text; } set { text = value; } }

    /// <summary>What the device keyboard does as the user types.</summary>
    public void EnterText(string value)
    {
        text = value;
        if (OnTextChange != null) OnTextChange(this);
    }
}

public class tk2dUILayout : MonoBehaviour
{
    public Vector3 bMin, bMax;

    public Vector3 GetMinBounds() { return bMin; }
    public Vector3 GetMaxBounds() { return bMax; }
}

/// <summary>Pixel-perfect: the target resolution is the screen's, the extents centred on the camera.</summary>
public class tk2dCamera : MonoBehaviour
{
    public static tk2dCamera Instance { get { return FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera; } }

    public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }
    public Rect ScreenExtents { get { return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height); } }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public float ClipTimeSeconds;

    public virtual void LateUpdate() { UpdateAnimation(Time.deltaTime); }
    /// <summary>
    /// Only the clip time grows here. The 2D Toolkit animator also steps through the playing clip's
    /// frames and changes the sprite it shows.
    /// </summary>
    public void UpdateAnimation(float deltaTime) { ClipTimeSeconds += deltaTime; }
}
