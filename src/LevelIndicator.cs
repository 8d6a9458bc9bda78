using UnityEngine;

/// <summary>
/// A unit's level on its portrait, and the mark that the unit has just reached it.
/// </summary>
public class LevelIndicator : MonoBehaviour
{
    private const string LevelUpSprite = "icon-level-up";

    [SerializeField]
    private UILabel _level;

    [SerializeField]
    private UISprite _levelUp;

    public void Awake()
    {
        _levelUp.gameObject.SetActive(false);
    }

    public void SetLevel(int level)
    {
        _level.text = level.ToString();
    }

    public void ShowLvlUp()
    {
        _levelUp.spriteName = LevelUpSprite;
        _levelUp.gameObject.SetActive(true);
    }
}
