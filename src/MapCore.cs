using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Assets.Scripts.GUIHelpers;
using Assets.Scripts.Map;
using UnityEngine;

/// <summary>
/// The map scene's root. It builds the scene (the map with its points, the interface, the camera,
/// the managers of quests, news, spawns and station blocks), loads the game of
/// GameCore.TempSaveData onto it (a new game of the current campaign when there is none) and
/// starts the turns. Its statics reach the scene's parts from everywhere.
/// </summary>
public class MapCore : MonoBehaviour
{
    /// <summary>The map's points and links (Resources Map/points): a list of MapPointData in XML.</summary>
    private const string MapPointsPath = "Map/points";
    /// <summary>Map units between neighbouring points as the art lays them out.</summary>
    private const float PointSpacing = 0.5f;

    public static Map Map { get; private set; }
    public static bool IsActive { get; private set; }
    public static WindowManager InterfaceManager { get; private set; }
    public static QuestManager QuestManager { get; private set; }
    public static NewsManger NewsManger { get; private set; }
    public static SpawnManager SpawnManager { get; private set; }
    public static StationBlockManager StationBlockManager { get; private set; }
    public static IndexGenerator IndexGenerator { get; private set; }
    public static MapCameraControlls MapCamera { get; private set; }
    public static MapTransition MapTransition { get; private set; }
    public static MapColorPalette MapColorPalette { get; private set; }

    /// <summary>Inactive templates the pool copies for the views of points, stations and squads.</summary>
    public static GameObject MapPointTemplate { get; private set; }
    public static GameObject StationViewTemplate { get; private set; }
    public static GameObject SquadViewTemplate { get; private set; }

    void Awake()
    {
        IndexGenerator = new IndexGenerator();
        StationBlockManager = new StationBlockManager();

        MapColorPalette = Part<MapColorPalette>("MapColorPalette");
        MapTransition = Part<MapTransition>("MapTransition");
        var camera = Part<Camera>("MapCamera");
        MapCamera = camera.gameObject.AddComponent<MapCameraControlls>();
        Map = Part<Map>("Map");
        InterfaceManager = Part<WindowManager>("Interfaces");
        Part<UniRateCustom>("UniRateCustom");

        MapPointTemplate = Template<MapPoint>();
        StationViewTemplate = Template<StationView>();
        SquadViewTemplate = Template<SquadView>();
        // The path markers of a squad are sprites.
        SquadViewTemplate.GetComponent<SquadView>().mapMarker.AddComponent<tk2dSprite>();
        // A station's settle animation plays on an animator.
        StationViewTemplate.GetComponent<StationView>().SettleSpriteAnim.AddComponent<Animator>();
    }

    IEnumerator Start()
    {
        if (GameCore.TempSaveData == null)
        {
            GameCore.NewGame(MenuLoader.CampaignIndex);
        }
        var save = GameCore.TempSaveData;

        QuestManager = new QuestManager();
        NewsManger = new NewsManger();
        SpawnManager = new SpawnManager();

        BuildMapPoints();
        yield return StartCoroutine(Map.Initialize(save));
        foreach (var station in Map.Stations)
        {
            var view = Pool.Pull(StationViewTemplate, Map.transform).GetComponent<StationView>();
            station.View = view;
            view.Initialize(station);
        }

        // A new game has no quest data: every quest of the tables waits for its start.
        QuestManager.AcceptSaveData(save.QuestData);
        // The quest panel hears of the quests the save brought back.
        QuestManager.FireActiveQuestsChanged();
        if (save.NewsDatas != null)
        {
            NewsManger.Load(save.NewsDatas);
        }
        if (save.SpawnDatas != null)
        {
            SpawnManager.Load(save.SpawnDatas);
        }
        if (save.StationBlocks != null)
        {
            StationBlockManager.Load(save.StationBlocks);
        }

        IsActive = true;
        Map.StartGame();
    }

    void OnDestroy()
    {
        IsActive = false;
    }

    /// <summary>The map's points, from data, as children of the map; then their links.</summary>
    private void BuildMapPoints()
    {
        var text = Resources.Load<TextAsset>(MapPointsPath).text;
        List<MapPointData> points;
        using (var reader = new StringReader(text))
        {
            points = (List<MapPointData>)new XmlSerializer(typeof(List<MapPointData>)).Deserialize(reader);
        }
        // The points come from data, not from the serialized list the map was wired with.
        foreach (var wired in Map.MapPoints)
        {
            Destroy(wired.gameObject);
        }
        Map.MapPoints = new List<MapPoint>();
        foreach (var data in points)
        {
            var point = Pool.Instantiate(MapPointTemplate, Map.transform).GetComponent<MapPoint>();
            point.name = data.SysName;
            point.Index = data.Index;
            point.SysName = data.SysName;
            point.PointType = data.PointType;
            point.transform.localPosition = new Vector3(data.Index * PointSpacing, 0, 0);
            Map.MapPoints.Add(point);
        }
        foreach (var point in Map.MapPoints)
        {
            point.InitializeConnections(points.First(x => x.Index == point.Index));
            point.gameObject.SetActive(true);
            point.OnPoolActivation();
        }
    }

    private T Part<T>(string name) where T : Component
    {
        var part = new GameObject(name);
        part.transform.SetParent(transform, false);
        return part.AddComponent<T>();
    }

    private GameObject Template<T>() where T : Component
    {
        var template = new GameObject(typeof(T).Name);
        template.SetActive(false);
        template.transform.SetParent(transform, false);
        template.AddComponent<T>();
        return template;
    }
}
