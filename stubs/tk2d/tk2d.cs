// A small working replacement of tk2d, the 2D toolkit of the game's map and battle views: sprites
// keep their name, colour and scale, text meshes their text, and UI items raise their events
// when the host's console presses them. Nothing is drawn. Only the members the game calls are here.
using System;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int spriteId;
    public string spriteName = "";
    public int SortingOrder;

    public void SetSprite(string name)
    {
        spriteName = name;
        spriteId = name.GetHashCode() & 0x7fffffff;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int maxChars = 16;
    /// <summary>What Commit showed last: the text cut to maxChars, as the mesh would show it.</summary>
    public string shownText = "";

    public void Commit()
    {
        shownText = text.Length > maxChars ? text.Substring(0, maxChars) : text;
    }

    /// <summary>Bounds of the text: one unit of width a character, one line a unit high, times scale.</summary>
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        string[] lines = str.Split('\n');
        int widest = 0;
        foreach (string l in lines) widest = Math.Max(widest, l.Length);
        var size = new Vector3(widest * scale.x, lines.Length * scale.y, 0);
        return new Bounds(new Vector3(size.x / 2, -size.y / 2, 0), size);
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnReleaseUIItem;

    /// <summary>A finger down (true) or up (false) on the item; the host's console calls it.</summary>
    public void Press(bool down)
    {
        if (down)
        {
            if (OnDownUIItem != null) OnDownUIItem(this);
        }
        else
        {
            if (OnReleaseUIItem != null) OnReleaseUIItem(this);
            if (OnClick != null) OnClick();
        }
    }
}

public static class tk2dUITime
{
    public static float deltaTime { get { return Time.deltaTime; } }
}
