using UnityEngine;

/// <summary>
/// The tactical battle. The reward of the last match won (bullets and mushrooms) is paid on the map
/// when the result window closes.
/// </summary>
public class BattleController : MonoBehaviour
{
    public static int bulletaformatch;
    public static int mushroomsformatch;
}
