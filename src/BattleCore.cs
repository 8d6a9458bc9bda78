using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUIHelpers;
using UnityEngine;

namespace BattleCore
{
    /// <summary>
    /// The battle scene's root. It builds the scene (the battle camera and the interface camera
    /// with the status bars and windows, the field of echelons with their places and cover places,
    /// the spawn point, the battle controller) and hands it the fight BattleManager prepared. Its
    /// statics reach the scene's parts from everywhere.
    /// </summary>
    public class BattleCore : MonoBehaviour
    {
        public const string StatusBarsTag = "StatusBarsUIParent";

        /// <summary>World units between echelons, between places of an echelon, and between cover places.</summary>
        private const float EchelonSpacing = 2f;
        private const float PlaceSpacing = 1.5f;
        private const float CoverSpacing = 2f;
        /// <summary>How far before its echelon (toward the enemy) a barricade stands, and how far behind
        /// the barricade its holder stands.</summary>
        private const float CoverOffset = 0.6f;
        private const float CoverStand = 0.5f;
        /// <summary>Cover places of an echelon that take a barricade; each has a holder's place for either side.</summary>
        private const int CoverSlots = 3;

        public static global::BattleController BattleController { get; private set; }
        public static Camera BattleCamera { get; private set; }
        public static Camera UiCamera { get; private set; }
        public static WindowManager Interfaces { get; private set; }

        private BattleFieldView _battleField;

        void Awake()
        {
            BattleCamera = Part<Camera>("BattleCamera", transform);
            BattleCamera.gameObject.AddComponent<global::BattleCamera>();
            BattleCamera.gameObject.AddComponent<CameraLevelSettings>();

            UiCamera = Part<Camera>("UiCamera", transform);
            Part<Transform>("StatusBars", UiCamera.transform).gameObject.tag = StatusBarsTag;
            Interfaces = Part<WindowManager>("Interfaces", UiCamera.transform);

            BattleController = Part<global::BattleController>("BattleController", transform);
            BuildMarks(BattleController.transform);
            // The turn order's portraits keep the size they are made at as they move.
            ResourceLoader.SetPrefabValue(BattleController.GetComponentInChildren<UnitOrderUI>(), "_normalScale", Vector3.one);
            _battleField = BuildField();
            BattleController.AttackerSide.position = new Vector3(EchelonSpacing * (Constants.EchelonCount + 2), 0f, 0f);
            BattleController.DefenderSide.position = new Vector3(-EchelonSpacing * 2, 0f, 0f);
        }

        void Start()
        {
            if (BattleManager.Combat != null)
            {
                BattleController.Initialize(_battleField, BattleManager.Combat);
            }
        }

        /// <summary>The marks of the unit whose turn it is and of the targets it may pick.</summary>
        private static void BuildMarks(Transform controller)
        {
            var current = controller.Find("_currentMarkPrefab").gameObject;
            current.AddComponent<UnitSelection>();
            current.AddComponent<tk2dSprite>().SetSprite("selection-current");
            var target = controller.Find("_targetMarkPrefab").gameObject;
            target.AddComponent<UnitSelection>();
            target.AddComponent<tk2dSprite>().SetSprite("selection-target");
        }

        /// <summary>
        /// The field: Constants.EchelonCount echelons in a row along x, the lower half the Player
        /// side's. Each has its places across it (along y), linked to each other and to the places of the
        /// echelons beside it, and its cover places before it (toward the enemy's half), each with
        /// the holder's place for either side behind the barricade, linked to the echelon's places.
        /// The spawn point lies beyond the enemy's end; its route leads onto the last echelon. Taps
        /// on an echelon go to the echelon selector.
        /// </summary>
        private BattleFieldView BuildField()
        {
            var fieldObject = new GameObject("Field");
            fieldObject.transform.SetParent(transform, false);
            var field = fieldObject.AddComponent<BattleFieldView>();

            var echelons = fieldObject.GetComponentsInChildren<EchelonView>().ToList();
            while (echelons.Count < Constants.EchelonCount)
            {
                var extra = new GameObject("_echelons" + echelons.Count);
                extra.transform.SetParent(fieldObject.transform, false);
                echelons.Add(extra.AddComponent<EchelonView>());
            }
            ResourceLoader.SetPrefabValue(field, "_echelons", echelons.ToArray());

            var places = new List<List<EchelonPosition>>();
            for (int e = 0; e < echelons.Count; e++)
            {
                places.Add(BuildEchelon(echelons[e], e));
            }
            for (int e = 1; e < echelons.Count; e++)
            {
                foreach (var place in places[e])
                {
                    place.ConnectedPositions.AddRange(places[e - 1]);
                }
                foreach (var place in places[e - 1])
                {
                    place.ConnectedPositions.AddRange(places[e]);
                }
            }

            float end = EchelonSpacing * Constants.EchelonCount;
            var route = Enumerable.Range(0, Constants.EchelonCount).Select(i => fieldObject.transform.Find("_spawnRoute" + i))
                .Where(x => x != null).Select(x => x.GetComponent<EchelonPosition>()).ToList();
            for (int i = 0; i < route.Count; i++)
            {
                route[i].transform.localPosition = new Vector3(end, (i - route.Count / 2) * PlaceSpacing, 0f);
                route[i].ConnectedPositions.AddRange(places[places.Count - 1]);
            }

            var stationObject = new GameObject("Station");
            stationObject.SetActive(false);
            stationObject.transform.SetParent(fieldObject.transform, false);
            var station = stationObject.AddComponent<BattleStation>();
            station.SpawnPoint.transform.localPosition = new Vector3(end + EchelonSpacing, 0f, 0f);
            stationObject.SetActive(true);

            var selector = fieldObject.AddComponent<EchelonSelector>();
            fieldObject.transform.Find("_selectPrefab").gameObject.AddComponent<tk2dSprite>().SetSprite("echelon-mark");
            fieldObject.transform.Find("_coverSelectionPrefab").gameObject.AddComponent<UISprite>().spriteName = "cover-mark";
            return field;
        }

        /// <summary>One echelon: its place on the field, its places, its cover places; returns its places.</summary>
        private static List<EchelonPosition> BuildEchelon(EchelonView echelon, int index)
        {
            echelon.name = "Echelon" + index;
            echelon.transform.localPosition = new Vector3(index * EchelonSpacing, 0f, 0f);
            echelon.gameObject.AddComponent<EchelonTouchReciever>();

            var places = Positions(echelon, "_places");
            for (int i = 0; i < places.Count; i++)
            {
                places[i].transform.localPosition = new Vector3(0f, (i - places.Count / 2) * PlaceSpacing, 0f);
            }

            bool playerSide = index < Constants.EchelonCount / 2;
            float coverX = playerSide ? CoverOffset : -CoverOffset;
            var spawns = Positions(echelon, "_coverSpawns");
            for (int i = 0; i < spawns.Count; i++)
            {
                spawns[i].transform.localPosition = new Vector3(coverX, (i - 1) * CoverSpacing, 0f);
            }

            var holders = Positions(echelon, "_coverPoints");
            while (holders.Count < CoverSlots * 2)
            {
                var extra = new GameObject("_coverPoints" + holders.Count);
                extra.transform.SetParent(echelon.transform, false);
                holders.Add(extra.AddComponent<EchelonPosition>());
            }
            ResourceLoader.SetPrefabValue(echelon, "_coverPoints", holders);
            for (int i = 0; i < CoverSlots; i++)
            {
                float y = (i - 1) * CoverSpacing;
                holders[i].transform.localPosition = new Vector3(coverX - CoverStand, y, 0f);
                holders[i + CoverSlots].transform.localPosition = new Vector3(coverX + CoverStand, y, 0f);
            }

            foreach (var place in places)
            {
                place.ConnectedPositions.AddRange(places.Where(x => x != place));
                place.ConnectedPositions.AddRange(holders);
            }
            foreach (var holder in holders)
            {
                holder.ConnectedPositions.AddRange(places);
            }
            return places;
        }

        /// <summary>The echelon's wired positions of a list, in their order.</summary>
        private static List<EchelonPosition> Positions(EchelonView echelon, string list)
        {
            var result = new List<EchelonPosition>();
            for (int i = 0; ; i++)
            {
                var child = echelon.transform.Find(list + i);
                if (child == null)
                {
                    return result;
                }
                result.Add(child.GetComponent<EchelonPosition>());
            }
        }

        private static T Part<T>(string name, Transform parent) where T : Component
        {
            var part = new GameObject(name);
            part.transform.SetParent(parent, false);
            return part.AddComponent<T>();
        }
    }
}
