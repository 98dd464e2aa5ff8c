// Stand-in for the Unity engine's built-in components and assets (UnityEngine, 4.x API). Textures hold
// real pixels; the renderer, the audio device and the gizmos are plain: they keep their state or print
// one line of what they would do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each component's state in memory; a texture's pixels sit bottom row first in one array
    /// of width times height colours.
    /// </summary>
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { ARGB32, RGBA32 }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false, false) { }

        /// <summary>
        /// The format, mipmap and linear arguments are ignored; Unity builds the texture with them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>Rows run from the bottom up, as in Unity.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            }
            return block;
        }

        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        /// <summary>
        /// Empty here; in Unity, Apply uploads the set pixels to the graphics card.
        /// </summary>
        public void Apply() { }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        /// <summary>A sprite of the rect's size at 100 pixels a unit.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is ignored, so the bounds stay centred on zero; in Unity the pivot moves
            // the bounds' centre.
            return new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(rect.width, rect.height) / 100f) };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>An orthographic camera at one world unit a pixel, centred on the screen.</summary>
    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = position - transform.position;
            return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
    }

    public class Collider : Component { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        public float speed { get; set; }
        public float time { get; set; }
        public float length { get; internal set; }
    }

    /// <summary>Keeps each clip's state; playing prints nothing, the clips are blank.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return states.TryGetValue(name, out state) ? state : null;
            }
        }

        public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { speed = 1, length = clip.length }; }
        public bool Play(string animation) { return states.ContainsKey(animation); }
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; }

        public void Play() { Console.WriteLine("[sound] play " + (clip ? clip.name : "nothing")); }
        public void Stop() { Console.WriteLine("[sound] stop " + (clip ? clip.name : "nothing")); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("[sound] play once " + (clip ? clip.name : "nothing"));
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
            Console.WriteLine("[gizmo] wire sphere at " + center + ", radius " + radius + ", " + color);
        }
    }
}
