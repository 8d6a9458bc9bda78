using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// The player's unit cards, kept across games in PlayerPrefs arrays (the keys tech_info.ClearCards
/// empties): for each card its unit's sys name, icon, level, id, condition, squad and the time its
/// unit died. A card brings its unit into a squad or the bunker's garrison; a card whose unit died
/// is back after RecoveryHours, or at once when healed for bullets.
/// </summary>
public static class CardsManager
{
    /// <summary>Hours a dead card's unit takes to recover by itself.</summary>
    private const int RecoveryHours = 24;
    /// <summary>Bullets that healing one hour of recovery costs.</summary>
    private const int BulletsPerHour = 5;

    private class CardRecord
    {
        public UnitCardsCollection Card;
        public int Id;
        public string Squad;
        public string DeathTime;
    }

    private static List<CardRecord> _records;

    private static List<CardRecord> Records
    {
        get
        {
            if (_records == null)
            {
                Load();
            }
            return _records;
        }
    }

    /// <summary>
    /// A new card of the unit, at level 1 and waiting in the bunker.
    /// </summary>
    public static void GenerateNewUnit(string sys, string icon)
    {
        var card = new UnitCardsCollection { cardsys = sys, cardicon = icon, cardlvl = 1, cardcondition = 0 };
        GlobalCardSave(card);
    }

    /// <summary>
    /// Keeps the card as it is now; a card not kept yet is added with a new id.
    /// </summary>
    public static void GlobalCardSave(UnitCardsCollection card)
    {
        if (Records.All(x => x.Card != card))
        {
            Records.Add(new CardRecord
            {
                Card = card,
                Id = Records.Count == 0 ? 0 : Records.Max(x => x.Id) + 1,
                Squad = string.Empty,
                DeathTime = string.Empty
            });
        }
        Save();
    }

    /// <summary>
    /// Whole hours until the card's dead unit has recovered; 0 for a card whose unit lives.
    /// </summary>
    public static int CheckDeathTime(UnitCardsCollection card)
    {
        var record = Records.FirstOrDefault(x => x.Card == card);
        if (record == null || string.IsNullOrEmpty(record.DeathTime))
        {
            return 0;
        }
        var died = DateTime.Parse(record.DeathTime, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        var left = RecoveryHours - (DateTime.UtcNow - died).TotalHours;
        return left > 0 ? (int)Math.Ceiling(left) : 0;
    }

    /// <summary>
    /// What healing that many hours of recovery costs, in bullets.
    /// </summary>
    public static int SetBulletsForHeal(int hoursLeft)
    {
        return hoursLeft * BulletsPerHour;
    }

    /// <summary>
    /// The human player pays for the hours left and the card's unit is well at once.
    /// </summary>
    public static void HealCurrentCard(UnitCardsCollection card)
    {
        var player = MapCore.Map.GetHumanPlayer();
        player.Resources = player.Resources - new ResourcesContainer { Money = SetBulletsForHeal(CheckDeathTime(card)) };
        var record = Records.FirstOrDefault(x => x.Card == card);
        if (record != null)
        {
            record.DeathTime = string.Empty;
            Save();
        }
    }

    private static void Load()
    {
        var sysNames = PlayerPrefsArray.GetStringArray("cardssysnames");
        var iconNames = PlayerPrefsArray.GetStringArray("cardsiconnames");
        var levels = PlayerPrefsArray.GetIntArray("cardslvl");
        var ids = PlayerPrefsArray.GetIntArray("cardsid");
        var conditions = PlayerPrefsArray.GetIntArray("cardscondition");
        var squads = PlayerPrefsArray.GetStringArray("cardssquads");
        var deathTimes = PlayerPrefsArray.GetStringArray("cardsdeathtime");

        _records = new List<CardRecord>();
        for (int i = 0; i < sysNames.Length; i++)
        {
            _records.Add(new CardRecord
            {
                Card = new UnitCardsCollection { cardsys = sysNames[i], cardicon = iconNames[i], cardlvl = levels[i], cardcondition = conditions[i] },
                Id = ids[i],
                Squad = squads[i],
                DeathTime = deathTimes[i]
            });
        }
    }

    private static void Save()
    {
        PlayerPrefsArray.SetStringArray("cardssysnames", Records.Select(x => x.Card.cardsys).ToArray());
        PlayerPrefsArray.SetStringArray("cardsiconnames", Records.Select(x => x.Card.cardicon).ToArray());
        PlayerPrefsArray.SetIntArray("cardslvl", Records.Select(x => x.Card.cardlvl).ToArray());
        PlayerPrefsArray.SetIntArray("cardsid", Records.Select(x => x.Id).ToArray());
        PlayerPrefsArray.SetIntArray("cardscondition", Records.Select(x => x.Card.cardcondition).ToArray());
        PlayerPrefsArray.SetStringArray("cardssquads", Records.Select(x => x.Squad).ToArray());
        PlayerPrefsArray.SetStringArray("cardsdeathtime", Records.Select(x => x.DeathTime).ToArray());
    }
}
