/// <summary>
/// Empty serializable class with no fields or behaviour of its own.
/// </summary>
[System.Serializable]
public class Slot
{
}
