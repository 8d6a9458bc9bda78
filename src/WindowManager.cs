using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Assets.Scripts.GUIHelpers
{
    /// <summary>
    /// Opens the scene's windows (BaseInterface) by type or by prefab name, keeps them in the order
    /// they opened, and sends the back button (Escape) to the topmost one.
    /// </summary>
    public class WindowManager : MonoBehaviour
    {
        private const int DepthStep = 10;

        public List<BaseInterface> OpenInterfaces = new List<BaseInterface>();

        /// <summary>True while any window is open; the map takes no input meanwhile.</summary>
        public bool InterfaceOpened
        {
            get
            {
                OpenInterfaces.RemoveAll(x => x == null);
                return OpenInterfaces.Count > 0;
            }
        }

        /// <summary>
        /// Opens a window of type T over the open ones. Unless stack is set, an open window of the same
        /// type is closed first, so there is one of a kind.
        /// </summary>
        public T ShowInterface<T>(bool stack) where T : BaseInterface
        {
            if (!stack)
            {
                foreach (var open in OpenInterfaces.OfType<T>().ToList())
                {
                    OpenInterfaces.Remove(open);
                    Destroy(open.gameObject);
                }
            }
            return (T)Open(typeof(T), typeof(T).Name);
        }

        /// <summary>
        /// Opens the window of that prefab name: the window class of the same name, or a plain window
        /// of that name.
        /// </summary>
        public BaseInterface ShowInterface(string name)
        {
            var type = typeof(BaseInterface).Assembly.GetTypes()
                .FirstOrDefault(x => x.Name == name && typeof(BaseInterface).IsAssignableFrom(x));
            return Open(type ?? typeof(BaseInterface), name);
        }

        public T GetInterface<T>() where T : BaseInterface
        {
            return OpenInterfaces.OfType<T>().LastOrDefault(x => x != null);
        }

        private BaseInterface Open(Type type, string name)
        {
            // Built inactive, so the window's Awake already sees its manager and depth.
            var window = new GameObject(name);
            window.SetActive(false);
            window.transform.SetParent(transform, false);
            var component = (BaseInterface)window.AddComponent(type);
            component.Manager = this;
            component.StartDepth = DepthStep * (OpenInterfaces.Count + 1);
            OpenInterfaces.Add(component);
            BuildPrefab(component);
            window.SetActive(true);
            return component;
        }

        /// <summary>
        /// What a window's prefab holds beyond its serialized fields: the buttons wired to its
        /// handlers, and the components of the prefabs it copies.
        /// </summary>
        private static void BuildPrefab(BaseInterface window)
        {
            // A quest's info panel, in whatever window: its take, turn down and store buttons, and
            // its reward prefabs' views.
            foreach (var panel in window.GetComponentsInChildren<QuestInfoPanel>(true))
            {
                foreach (var reward in new[] { "_singleReward", "_bigReward", "_unitReward" })
                {
                    panel.transform.Find(reward).gameObject.AddComponent<RewardView>();
                }
                foreach (var button in panel.GetComponentsInChildren<UIButton>(true))
                {
                    string handler = button.name == "_buttonConfurm" ? "OnConfurmPush"
                        : button.name == "_buttonReject" ? "OnDecline"
                        : button.name == "_bookstoreButton" ? "OpenBookstore" : null;
                    if (handler != null)
                    {
                        button.onClick.Add(new EventDelegate(panel, handler));
                    }
                }
            }
            if (window is LoadMenuNGUI)
            {
                // The slot buttons, in slot order: autosave, new day, then the player's slots.
                var handlers = new[] { "LoadAutoSlot", "LoadNextDaySlot", "LoadSlot1", "LoadSlot2", "LoadSlot3" };
                var buttons = window.GetComponentsInChildren<UIButton>(true);
                for (int i = 0; i < handlers.Length && i < buttons.Length; i++)
                {
                    buttons[i].onClick.Add(new EventDelegate(window, handlers[i]));
                }
            }
            else if (window is SaveMenuNGUI)
            {
                UIControlsManager.FillList<UILabel>(window, "_saveLabels", Constants.SaveSlotCount);
                AddButtons(window, "SaveToSlot1", "SaveToSlot2", "SaveToSlot3");
            }
            else if (window is DialogWindowNGUI)
            {
                KeepAsPrefab(((DialogWindowNGUI)window).ButtonPrefab);
            }
            else if (window is MapMenuNGUI)
            {
                AddButtons(window, "CloseWindow", "SavePush", "LoadPush", "ToMainMenu", "RatePush", "OpenPrivacy", "OpenMail");
            }
            else if (window is BookStoreWindows)
            {
                // A tile a product, its button buying it.
                foreach (var product in BookStoreWindows.Products)
                {
                    var tile = new GameObject(product.ToString());
                    tile.transform.SetParent(window.transform, false);
                    var item = tile.AddComponent<UIPurchaseItem>();
                    BookStoreWindows.SetProduct(item, product);
                    var buy = new EventDelegate(window, "Purchase");
                    buy.parameters[0].value = item;
                    tile.AddComponent<UIButton>().onClick.Add(buy);
                }
            }
            else if (window is NewsWindowNGUI)
            {
                AddButtons(window, "Next");
            }
            else if (window is HungerScreenNGUI)
            {
                AddButtons(window, "OnClose", "OnCentrate");
            }
            else if (window is SaveSuccessfullDialog)
            {
                AddButtons(window, "Exit");
            }
            else if (window is WinScreen)
            {
                AddButtons(window, "OnExitClick", "onConfirmClick");
            }
            else if (window is TutorialWinScreen)
            {
                AddButtons(window, "OnExitClick");
            }
            else if (window is LooseScreen)
            {
                AddButtons(window, "OnMenuClick");
            }
            else if (window is RateWindowNGUI)
            {
                AddButtons(window, "Rate", "NextTime", "Never");
            }
            else if (window is RateMeWindow)
            {
                AddButtons(window, "ButtonClickYes", "ButtonClickLater", "ButtonClickNo");
            }
            else if (window is UIJournalOverview || window is UIStationJournal)
            {
                // The right and the left sheet, each with its content anchor and two page tabs,
                // and the stickers as buttons that pick their sections (the station journal has
                // section buttons instead).
                foreach (var sheetName in new[] { "RightSheet", "LeftSheet" })
                {
                    var sheet = new GameObject(sheetName);
                    sheet.transform.SetParent(window.transform, false);
                    new GameObject("Content").transform.SetParent(sheet.transform, false);
                    new GameObject("Tab0", typeof(UIButton), typeof(UIPaperTabButton)).transform.SetParent(sheet.transform, false);
                    new GameObject("Tab1", typeof(UIButton), typeof(UIPaperTabButton)).transform.SetParent(sheet.transform, false);
                    sheet.AddComponent<PaperController>();
                }
                foreach (var sticker in window.GetComponentsInChildren<JournalStickerUI>(true))
                {
                    sticker.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(sticker, "RaiseStickerClicked"));
                }
                if (window is UIStationJournal)
                {
                    for (int i = 0; i < Enum.GetValues(typeof(JournalTab)).Length; i++)
                    {
                        new GameObject("Section" + i, typeof(UIButton), typeof(UIJournalTabButton)).transform.SetParent(window.transform, false);
                    }
                }
            }
            else if (window is StationWindowNGUI)
            {
                BuildStationWindow(window);
            }
            else if (window is GlobalHelpNGUI)
            {
                // One tab, named by a label, the map page: the notebook, its station rows and its
                // squad rows tapped.
                foreach (var button in window.GetComponentsInChildren<UIButton>(true))
                {
                    button.gameObject.AddComponent<UILabel>();
                }
                var page = (GlobalHelpMapUI)Resources.Load("UI/Help/GlobalHelpMapUI", typeof(GlobalHelpMapUI));
                page.transform.SetParent(window.transform, false);
                page.GetComponentInChildren<NotebookFactionOverview>(true).transform.Find("_stationInfoOriginal").gameObject.AddComponent<NotebookStationItem>();
                foreach (var row in page.GetComponentsInChildren<NotebookSquadItem>(true))
                {
                    row.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(row, "VisitStation"));
                }
                Tabs(window).Add(new JournalWindowNGUI.TabSettings { LocalKey = "help-map-ui", Prefix = "MapUI", Pannel = page.gameObject, SetTitle = true });
            }
            else if (window is SquadOverviewWindowNGUI)
            {
                AddButtons(window, "OnCloseButtonPush");
            }
            else if (window is CardsToSquads)
            {
                // A dimmed sprite for each squad name, which puts the card's unit into that squad.
                var names = Enum.GetValues(typeof(SquadName)).Cast<SquadName>().Where(x => x != SquadName.None).Distinct().ToList();
                var squads = ((CardsToSquads)window).Squads;
                for (int i = 0; i < squads.Length && i < names.Count; i++)
                {
                    squads[i].spriteName = GlobalSettings.CreateSquadNameIconName(names[i]);
                    squads[i].alpha = 0.3f;
                    squads[i].gameObject.AddComponent<DefineSquads>();
                }
                AddButtons(window, "onBunkerGarrisonClick", "CloseNotSpace", "CloseWnd");
            }
            else if (window is CardsAfterAll)
            {
                AddButtons(window, "GoToKazarm", "OnBunkerButtonClick");
            }
            else if (window is HealUnitWindow)
            {
                var heal = ((HealUnitWindow)window).HealBtn;
                heal.SetActive(true);
                heal.AddComponent<UISprite>();
                heal.AddComponent<UIButton>().onClick.Add(new EventDelegate(window, "HealThisUnit"));
                AddButtons(window, "OnButtonBackPush");
            }
            else if (window.name == "NotEnoughBullets")
            {
                var text = new GameObject("_text").AddComponent<UILabel>();
                text.transform.SetParent(window.transform, false);
                text.text = GlobalSettings.Localization.LocalizeString("not_enough_bullets");
                AddButtons(window, "OnButtonBackPush");
            }
            else if (window is QuestOverviewWindowNGUI)
            {
                window.transform.Find("_questListItemPrefab").gameObject.AddComponent<QuestListItem>();
            }
        }

        /// <summary>
        /// The station window's tab buttons are sprites, and its tabs in the editor's order: the
        /// owner's buildings, the squads, and last the overview, which opens when no tab is asked
        /// for. Each tab's panel is a prefab kept in the window; the building tab's slots, list rows
        /// and building card buttons act on the tab.
        /// </summary>
        private static void BuildStationWindow(BaseInterface window)
        {
            foreach (var button in window.GetComponentsInChildren<UIButton>(true))
            {
                button.gameObject.AddComponent<UISprite>();
            }

            var buildingTab = StationPanel<BuildingTabNGUI>(window);
            foreach (var slot in buildingTab.GetComponentsInChildren<UIBuildingSlot>(true))
            {
                var click = new EventDelegate(buildingTab, "OnConstructedBuildingClick");
                click.parameters[0] = new EventDelegate.Parameter(slot);
                slot.gameObject.AddComponent<UIButton>().onClick.Add(click);
            }
            // The list's row prefab is an asset of its own, not a part of the tab.
            var rowPrefab = buildingTab.GetComponentInChildren<BuildListNGUI>(true).transform.Find("_itemPrefab");
            rowPrefab.gameObject.AddComponent<UIBuildingListItem>();
            rowPrefab.SetParent(window.transform, false);
            var info = buildingTab.GetComponentInChildren<UIPageBuildingInfo>(true);
            info.transform.Find("_buildButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(buildingTab, "OnBuildClick"));
            info.transform.Find("_demolishButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(buildingTab, "OnDemolishClick"));
            info.transform.Find("_stopButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(buildingTab, "SwitchProduction"));

            var tabs = Tabs(window);
            tabs.Add(StationTab(JournalTab.Buildings, "station-window-buildings", buildingTab, true));
            tabs.Add(StationTab(JournalTab.Units, "station-window-squads", StationPanel<StationSquadOverview>(window), false));
            tabs.Add(StationTab(JournalTab.Overview, "station-window-overview", StationPanel<StationOverviewTabNGUI>(window), false));
        }

        /// <summary>A journal window's tab settings, which its prefab holds.</summary>
        private static List<JournalWindowNGUI.TabSettings> Tabs(BaseInterface window)
        {
            return (List<JournalWindowNGUI.TabSettings>)typeof(JournalWindowNGUI)
                .GetField("_tabs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
        }

        private static T StationPanel<T>(BaseInterface window) where T : Component
        {
            var panel = (T)Resources.Load("UI/Station/" + typeof(T).Name, typeof(T));
            panel.transform.SetParent(window.transform, false);
            return panel;
        }

        private static JournalWindowNGUI.TabSettings StationTab(JournalTab tab, string localKey, Component panel, bool reqStation)
        {
            return new JournalWindowNGUI.TabSettings
            {
                Icon = Constants.JournalTabIcons[tab],
                Prefix = Constants.JournalTabIcons[tab],
                LocalKey = localKey,
                Pannel = panel.gameObject,
                ReqStation = reqStation,
                SetTitle = true
            };
        }

        /// <summary>
        /// A template that the code copies is a prefab, out of the scene: kept in an inactive holder
        /// beside it, it shows nothing, and its copies come out active.
        /// </summary>
        public static void KeepAsPrefab(Component template)
        {
            var holder = new GameObject("_prefabs");
            holder.SetActive(false);
            holder.transform.SetParent(template.transform.parent, false);
            template.transform.SetParent(holder.transform, false);
        }

        /// <summary>A button a handler, named after it.</summary>
        private static void AddButtons(BaseInterface window, params string[] handlers)
        {
            foreach (var handler in handlers)
            {
                var button = new GameObject(handler);
                button.transform.SetParent(window.transform, false);
                button.AddComponent<UIButton>().onClick.Add(new EventDelegate(window, handler));
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && InterfaceOpened)
            {
                var top = OpenInterfaces[OpenInterfaces.Count - 1];
                if (top.BackButtonWork)
                {
                    top.OnButtonBackPush();
                }
            }
        }
    }
}
