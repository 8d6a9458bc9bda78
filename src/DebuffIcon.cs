using UnityEngine;

/// <summary>
/// An indicator icon on a unit's status bar (the cover mark, a buff or a debuff).
/// </summary>
public class DebuffIcon : MonoBehaviour
{
    public UISprite Icon;
}
