using UnityEngine;

/// <summary>
/// One row of the ability card: a title and its value.
/// </summary>
public class UIValueView : MonoBehaviour
{
    [SerializeField]
    private UILabel _title;

    [SerializeField]
    private UILabel _value;

    public void PushTitle(string title)
    {
        _title.text = title;
    }

    public void PushValue(string value)
    {
        _value.text = value;
    }
}
