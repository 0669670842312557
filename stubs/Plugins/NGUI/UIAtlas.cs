// Stand-in for NGUI's UIAtlas, UISpriteData and BetterList: the names and sizes of the sprites an atlas holds.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        return spriteList.Find(s => s != null && s.name == name);
    }

    /// <summary>The sprite named exactly so, else every sprite whose name contains match (any case).</summary>
    public BetterList<string> GetListOfSprites(string match)
    {
        BetterList<string> result = new BetterList<string>();
        if (string.IsNullOrEmpty(match))
        {
            return result;
        }
        UISpriteData exact = GetSprite(match);
        if (exact != null)
        {
            result.Add(exact.name);
            return result;
        }
        foreach (UISpriteData sprite in spriteList)
        {
            if (sprite != null && sprite.name != null && sprite.name.IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                result.Add(sprite.name);
            }
        }
        return result;
    }
}

[Serializable]
public class UISpriteData
{
    public string name = "";
    public int width;
    public int height;
}

/// <summary>NGUI's growable list; callers read its size.</summary>
public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public void Add(T item)
    {
        if (size == buffer.Length)
        {
            Array.Resize(ref buffer, Math.Max(8, buffer.Length * 2));
        }
        buffer[size++] = item;
    }
}
