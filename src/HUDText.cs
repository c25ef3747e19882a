/*
 * Keeps a list of texts tied to world transforms: NewText adds one that ends Lifetime seconds
 * later, HideText drops every text of a target, and Update drops texts whose target is destroyed
 * or, for non-static types, whose end time has passed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts shown over transforms in the world: floating texts rise away after Lifetime seconds;
/// static texts stay until hidden.
/// </summary>
public class HUDText : MonoBehaviour
{
    public enum TextType
    {
        FloatingText,
        FloatingSpriteText,
        StaticText,
    }

    public class Entry
    {
        public string Text;
        public Transform Target;
        public Color Color;
        public int Size;
        public TextType Type;
        public float EndTime;
    }

    public float Lifetime = 1f;

    public readonly List<Entry> Entries = new List<Entry>();

    public Entry NewText(string text, Transform target, Color color, int size, TextType type)
    {
        // The end time is fixed at creation, so changing Lifetime later leaves existing texts
        // alone.
        var entry = new Entry { Text = text, Target = target, Color = color, Size = size, Type = type, EndTime = Time.time + Lifetime };
        Entries.Add(entry);
        return entry;
    }

    public void HideText(Transform target)
    {
        Entries.RemoveAll(entry => entry.Target == target);
    }

    void Update()
    {
        Entries.RemoveAll(entry => !entry.Target || (entry.Type != TextType.StaticText && entry.EndTime <= Time.time));
    }
}
