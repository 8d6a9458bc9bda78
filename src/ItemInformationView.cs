using System;
using UnityEngine;

/// <summary>
/// A list entry of the map's older tk2d views (a building, a purchasable, a unit): a tap raises
/// OnButtonClick with the entry's object and the item it shows.
/// </summary>
public interface ItemInformationView
{
    event Action<GameObject, object> OnButtonClick;
}
