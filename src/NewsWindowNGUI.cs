using System.Linq;
using UnityEngine;

/// <summary>
/// The news the player has not read yet, one at a time: its title, text and picture. Next marks
/// the item read and shows the following one; after the last it closes.
/// </summary>
public class NewsWindowNGUI : BaseInterface
{
    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private UILabel _text;
    [SerializeField]
    private UISprite _picture;

    private News _news;

    public void Initialize()
    {
        _news = MapCore.NewsManger.GetActualNews().OrderBy(x => x.ShowTurn).FirstOrDefault();
        if (_news == null)
        {
            StartCoroutine(Close());
            return;
        }
        _title.text = GlobalSettings.Localization.LocalizeString(_news.LocalTitle);
        _text.text = GlobalSettings.Localization.LocalizeString(_news.LocalText);
        _picture.spriteName = _news.PictureName;
    }

    public void Next()
    {
        _news.SetCheckStatus(true);
        Initialize();
    }
}
