// The host's run loop: starts scene 0, then reads one action a line (tap NAME, type NAME TEXT), runs the
// frames in simulated time and prints what is on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
    /// <summary>Simulated seconds after each action: longer than any tween chain and delay.</summary>
    const float Settle = 8f;

    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Boot();
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Do(line);
            Console.Write(Screen());
        }
    }

    public static void Boot()
    {
        Engine.RegisterLevel(0, Scenes.Level0);
        Engine.RegisterLevel(1, Scenes.Level1);
        Engine.LoadLevel(0);
        Engine.Run(Settle);
    }

    public static void Do(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, 3);
        string name = words.Length > 1 ? words[1] : string.Empty;
        if (words[0] == "tap")
        {
            var item = Visible().SelectMany(go => go.GetComponents<tk2dUIItem>()).FirstOrDefault(i => i.name == name && i.enabled);
            if (item) tk2dUIManager.Instance.Tap(item);
            else Console.WriteLine("no enabled button " + name + " on screen");
        }
        else if (words[0] == "type")
        {
            var input = Visible().SelectMany(go => go.GetComponents<tk2dUITextInput>()).FirstOrDefault(i => i.name == name);
            if (input) input.EnterText(words.Length > 2 ? words[2] : string.Empty);
            else Console.WriteLine("no text input " + name + " on screen");
        }
        else
        {
            Console.WriteLine("actions: tap NAME, type NAME TEXT");
        }
        Engine.Run(Settle);
    }

    /// <summary>
    /// One line an object: its name, what it is ([button], [disabled button], [on], [off], [input]) and its
    /// texts and <sprites>, with those of its children that hold no more than a text or sprite.
    /// </summary>
    public static string Screen()
    {
        var screen = new StringBuilder("---- screen ----\n");
        foreach (var go in Visible())
        {
            if (IsPart(go)) continue;
            var parts = new[] { go }.Concat(go.transform.Children().Where(IsPart)).Select(Part).Where(p => p.Length > 0).ToList();
            var item = go.GetComponent<tk2dUIItem>();
            var toggle = go.GetComponent<tk2dUIToggleButton>();
            string kind = (item ? (item.enabled ? " [button" : " [disabled button") + (toggle ? ", " + (toggle.IsOn ? "on" : "off") : "") + "]" : "")
                + (go.GetComponent<tk2dUITextInput>() ? " [input]" : "");
            if (parts.Count > 0 || kind.Length > 0) screen.Append(go.name + kind + ": " + string.Join(" | ", parts) + "\n");
        }
        return screen.ToString();
    }

    /// <summary>A leaf that holds only a text, a sprite or a toggle is shown on its parent's line.</summary>
    static bool IsPart(GameObject go)
    {
        return go.transform.parent && go.transform.childCount == 0 && (go.GetComponent<tk2dTextMesh>() || go.GetComponent<tk2dBaseSprite>()
            || (go.GetComponent<tk2dUIToggleButton>() && !go.GetComponent<tk2dUIItem>().enabled));
    }

    static string Part(GameObject go)
    {
        var text = go.GetComponent<tk2dTextMesh>();
        var sprite = go.GetComponent<tk2dBaseSprite>();
        var renderer = go.GetComponent<SpriteRenderer>();
        var toggle = go.GetComponent<tk2dUIToggleButton>();
        var input = go.GetComponent<tk2dUITextInput>();
        if (input) return input.Text;
        if (text) return Regex.Replace(text.text, @"\^C[0-9A-F]{8}", string.Empty).Replace("\n", " ");
        if (sprite) return sprite.CurrentSpriteName.Length > 0 ? "<" + sprite.CurrentSpriteName + ">" : string.Empty;
        if (renderer) return renderer.sprite ? "<" + renderer.sprite.name + ">" : string.Empty;
        return toggle && !go.GetComponent<tk2dUIItem>().enabled ? (toggle.IsOn ? "[on]" : "[off]") : string.Empty;
    }

    static IEnumerable<GameObject> Children(this Transform t)
    {
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).Where(Shown);
    }

    static bool Shown(GameObject go)
    {
        return go.activeInHierarchy && go.transform.lossyScale.x != 0;
    }

    static IEnumerable<GameObject> Visible()
    {
        return Engine.Roots.Where(Shown).SelectMany(Visible);
    }

    static IEnumerable<GameObject> Visible(GameObject go)
    {
        return new[] { go }.Concat(go.transform.Children().SelectMany(Visible));
    }
}
