using UnityEngine;

/// <summary>
/// A squad's sprite in the card window (CardsToSquads): a tap keeps the sprite's name, by which
/// the window finds the squad the card's unit joins, and picks that squad.
/// </summary>
public class DefineSquads : MonoBehaviour
{
    /// <summary>
    /// The sprite name of the squad tapped last ("icon-player-squad-" and the squad's name).
    /// </summary>
    public static string spritename;

    public void OnClick()
    {
        spritename = GetComponent<UISprite>().spriteName;
        GetComponentInParent<CardsToSquads>().OnSquadClick();
    }
}
