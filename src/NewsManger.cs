/*
 * Keeps the catalogue of news items loaded from the game database, keyed by system name. Each News
 * tracks whether it is visible, whether the user has read it, and the turn it was shown. Show
 * reveals an item and stamps the current map turn. GenerateSave writes only visible items, and
 * Load pushes saved state back onto items whose names still exist; NewsSaveData is the XML record
 * passed between them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

public class NewsManger
{
    #region fields

    private Dictionary<string,News> _news;

    #endregion
    #region conctructors

    public NewsManger()
    {
        // ToDictionary throws on a duplicate SysName; the values are the database's own News
        // objects, so state changed here is also seen through the database list.
        _news = GameCore.DataBase.News.ToDictionary(x => x.SysName, y=>y);
    }

    #endregion
    #region properties

    public Dictionary<string,News> News{get{return _news;}}

    #endregion
    #region public methods
    /// <summary>
    /// Генерация сейва
    /// </summary>
    public List<NewsSaveData> GenerateSave()
    {
        List<NewsSaveData> save = new List<NewsSaveData>();
        // Hidden items are not written, so on Load they keep whatever state they already have.
        foreach (var data in _news)
        {
            var news = data.Value;
            if (news != null)
                if (news.IsVisible)
                    save.Add(news.GenerateSaveData());
        }
        return save;
    }
    /// <summary>
    /// Применение сейва
    /// </summary>
    public void Load(List<NewsSaveData> save)
    {
        foreach (var newsSaveData in save)
        {
            News news = null;
            // Saved names that are no longer in the catalogue are skipped.
            if (_news.TryGetValue(newsSaveData.Name, out news))
            {
                news.PushSaveData(newsSaveData);
            }
        }
    }

    public List<News> GetVisibleNews()
    {
        return _news.Values.Where(x=>x.IsVisible).ToList();
    }

    public List<News> GetActualNews()
    {
        // Actual news is visible and not yet marked as read through SetCheckStatus.
        return _news.Values.Where(x => x.IsVisible && !x.CheckedByUser).ToList();
    }

    /// <summary>
    /// Показ новости
    /// </summary>
    public News Show(string name)
    {
        News news = null;
        // An unknown name returns null. Showing an item again stamps the current turn again,
        // replacing the earlier ShowTurn.
        if (_news.TryGetValue(name,out news))
        {
            news.Show();
            news.SetShowTurn();
        }
        return news;
    }

    #endregion
}

public class News 
{
    #region constructors

    public News(string sysName, string localisationTitle, string localizationText,string pictureName)
    {
        SysName = sysName;
        LocalTitle = localisationTitle;
        LocalText = localizationText;
        PictureName = pictureName;
        CheckedByUser = false;
        IsVisible = false;
        // A ShowTurn of -1 marks an item that has never been shown.
        ShowTurn = -1;
    }

    #endregion
    #region properties

    public string SysName { get; private set; }
    public string PictureName { get; private set; }
    public string LocalTitle { get; private set; }
    public string LocalText { get; private set; }
    public bool CheckedByUser { get; private set; }
    public bool IsVisible { get; private set; }
    public int ShowTurn { get; private set; }
    #endregion
    #region public methods
    /// <summary>
    /// Показ новости для игроков
    /// </summary>
    public void Show()
    {
            IsVisible = true;
    }
    /// <summary>
    /// Загрузка сейва в новость
    /// </summary>
    public void PushSaveData(NewsSaveData saveData)
    {
        // Overwrites all three state fields, while title, text and picture keep their database
        // values.
        CheckedByUser = saveData.Checked;
        ShowTurn = saveData.ShowTurn;
        IsVisible = saveData.IsVisible;
    }
    /// <summary>
    /// Установка призанка - прочитанно, или непрочитано
    /// </summary>
    public void SetCheckStatus(bool isChecked)
    {
        CheckedByUser = isChecked;
    }
    /// <summary>
    /// Установка номера хода когда была показана новость
    /// </summary>
    public void SetShowTurn()
    {
        ShowTurn = MapCore.Map.TurnNumber;
    }
    /// <summary>
    /// Генерация сохраненных данных
    /// </summary>
    public NewsSaveData GenerateSaveData()
    {
        return new NewsSaveData
        {
            IsVisible = IsVisible,
            Name = SysName,
            Checked = CheckedByUser,
            ShowTurn = ShowTurn
        };
    }
    #endregion
}

/// <summary>
/// The XmlType attribute sets the type name used for these records in serialized XML.
/// </summary>
[XmlType("NewsXMLData")]
public class NewsSaveData
{
    public string Name;
    public bool IsVisible;
    public bool Checked;
    public int ShowTurn;
}
