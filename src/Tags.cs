/*
 * Keeps the GameController tag name as a constant, spelled once.
 */
using UnityEngine;

public class Tags : MonoBehaviour {

    public const string GameController = "GameController";
}
