using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Name and level tags over enemies, each kept under the id that NewText answers.
/// </summary>
public class TagText : HUDText
{
    readonly Dictionary<int, Entry[]> _tags = new Dictionary<int, Entry[]>();

    int _nextId;

    public int NewText(string nameText, string levelText, Transform target, Color nameColor, Color levelColor, int size, TextType type)
    {
        _tags[_nextId] = new[] { NewText(nameText, target, nameColor, size, type), NewText(levelText, target, levelColor, size, type) };
        return _nextId++;
    }

    public void HideText(int id)
    {
        Entry[] tag;
        if (_tags.TryGetValue(id, out tag))
        {
            Entries.RemoveAll(entry => System.Array.IndexOf(tag, entry) >= 0);
            _tags.Remove(id);
        }
    }
}
