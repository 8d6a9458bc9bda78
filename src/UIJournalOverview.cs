using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The empire journal: two sheets with sections picked by stickers (the empire's overview
/// with its stations and squads, the factions with their diplomacy, the quests). At most one section is open at a time.
/// </summary>
public class UIJournalOverview : BaseInterface
{
    /// <summary>The sections' int context, which none of their pages reads.</summary>
    private const int SectionContext = 0;

    private static readonly List<JournalTabType> Sections = new List<JournalTabType>
    {
        JournalTabType.EmpireOverview,
        JournalTabType.Factions,
        JournalTabType.Quests
    };

    [SerializeField]
    private List<JournalStickerUI> _stickers;

    private PaperController _left;
    private PaperController _right;
    private UIJournalTab _selectedTab;

    /// <summary>Sticker i stands for section i; spare stickers are hidden.</summary>
    private void Awake()
    {
        for (int i = 0; i < _stickers.Count; i++)
        {
            if (i < Sections.Count)
            {
                _stickers[i].Initialize(Sections[i]);
                _stickers[i].OnStickerClicked += SelectTab;
            }
            else
            {
                _stickers[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The open section is torn down before the new one is made. The sheets are found at the
    /// first pick: the first PaperController under the journal is the right sheet, the second the
    /// left.
    /// </summary>
    public void SelectTab(JournalTabType tab)
    {
        if (_right == null)
        {
            var papers = GetComponentsInChildren<PaperController>();
            _right = papers[0];
            _left = papers[1];
        }
        foreach (var sticker in _stickers.Where(x => x.gameObject.activeSelf))
        {
            if (sticker.SelectedType == tab)
            {
                sticker.SendToFront();
            }
            else if (sticker.Active)
            {
                sticker.SendBack();
            }
        }
        if (_selectedTab != null)
        {
            _selectedTab.Hide();
            _selectedTab = null;
        }
        _selectedTab = CreateTab(tab);
    }

    /// <summary>Opens the factions section with the faction's diplomacy paper.</summary>
    public void ShowFaction(Faction faction)
    {
        SelectTab(JournalTabType.Factions);
        ((UIJournalTabFactions)_selectedTab).SelectFaction(faction);
    }

    private UIJournalTab CreateTab(JournalTabType tab)
    {
        switch (tab)
        {
            case JournalTabType.EmpireOverview:
                var overview = new UIJournalTabEmpireOverview(_left, _right);
                overview.Initialize(SectionContext);
                return overview;
            case JournalTabType.Factions:
                var factions = new UIJournalTabFactions(_left, _right);
                factions.Initialize(SectionContext);
                return factions;
            case JournalTabType.Quests:
                var quests = new UIJournalTabQuests(_left, _right);
                quests.Initialize(SectionContext);
                return quests;
            default:
                return null;
        }
    }

    /// <summary>The open section is torn down, the map's interface comes back, and the journal closes.</summary>
    public override void OnButtonBackPush()
    {
        if (_selectedTab != null)
        {
            _selectedTab.Hide();
            _selectedTab = null;
        }
        MapCore.Map.MapGui.OnBigWindowClose();
        StartCoroutine(Close());
    }
}
