/*
 * Places and animates one squad on the map. Initialize names the object, snaps it to the squad's
 * current point and wires the child icon so clicks select the squad. Selection raises the icon and
 * gear one sorting step and starts the roll animation, while deselection reverses that and clears
 * path markers. VisualizePath lays marker sprites along the squad's remaining path, and the Move
 * coroutine lerps the view between two positions before refreshing the movement tint. Show,
 * ShowSelection and CheckMoveAbility need _icon, which Initialize sets only for non-garrisoned
 * squads with a child SquadIconView.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SquadView : PoolComponent
{
    public const float MOVE_TIME = 0.5f;

    public tk2dSprite SquadIconT;
    public tk2dSprite SquadGearT;


    private SquadIconView _icon;


    [SerializeField]
    public SquadIconView _squadIconPrefab;

    public GameObject mapMarker;
    [SerializeField]
    private Color _moveColor;
    [SerializeField]
    private Color _attackColor;

    public Squad Squad { get; private set; }

    private List<GameObject> _spawnedMarkers = new List<GameObject>();


    int layerorder;

    public Animator animat;
    private SquadIconView squadIcon;

    public void Initialize(Squad squad)
    {
        this.Squad = squad;
        name = squad.Player.Faction + " squad " + squad.Index;
        this.transform.position = this.Squad.CurrentPoint.transform.position;
        // Garrisoned squads get no icon wiring, so _icon stays null for them.
        if (Squad.SquadType != SquadType.Garissoned)
        {
            squadIcon = GetComponentInChildren<SquadIconView>();
            if (Squad.Player.IsHuman)
                LayerBack();
            if (squadIcon != null)
            {
                this._icon = squadIcon;
                squadIcon.Initialize(Squad);
                squadIcon.OnIconClick = x => MapCore.Map.SelectSquad(x);
                // Centres the icon on the squad at local z -3.
                squadIcon.transform.localPosition = Vector3.back * 3.0f;
            }
        }

        // Non-human squads start with the icon hidden; ShowSelection or Show turns it back on.
        if(!Squad.Player.IsHuman && _icon != null)
            _icon.gameObject.SetActive(false);
    }

    void LayerForw()
    {

        SquadIconT.SortingOrder = layerorder+1;
        SquadGearT.SortingOrder = layerorder+1;
    }

    void LayerBack()
    {
        SquadIconT.SortingOrder = layerorder ;
        SquadGearT.SortingOrder = layerorder;
    }

    public void RefreshIcon(Squad squad)
    {
        this.Squad = squad;
        MapCore.Map.MapGui.RefreshMapSquadsIndicators(squad.SquadName, squad.CanMove);
        squadIcon.Initialize(Squad);
    }

    public void VisualizePath()
    {
        ClearMarkers();

        // Only a human squad that can still move gets markers; the old markers are cleared first
        // in every case.
        if (!Squad.Player.IsHuman || !Squad.CanMove)
        {
            return;
        }

        if (Squad.Path == null)
        {
            return;
        }

        // Connections before the one starting at the current point are skipped. If no connection
        // starts there, nothing is drawn.
        bool find = false;
        foreach (Connection connection in Squad.Path)
        {
            if (connection.Start == Squad.CurrentPoint)
            {
                find = true;
            }

            if (!find)
            {
                continue;
            }

            Vector3 vectorToSpawn = connection.End.transform.position - connection.Start.transform.position;
            // One marker per 0.025 units, rounded up. A 0.1-unit connection gives 4 markers at
            // 0.025, 0.05, 0.075 and 0.1 from Start, so the last one sits on End. A zero-length
            // connection gives none.
            int count = Mathf.CeilToInt(vectorToSpawn.magnitude/0.025f);
            Vector3 step = vectorToSpawn/count;

            // Segments ending where the battle manager reports a conflict use the attack colour.
            Color color = MapCore.Map.BattleManager.ConflictSituation(Squad, connection.End) ? _attackColor : _moveColor;

            for (int i = 0; i < count; i++)
            {
                GameObject go = Pool.Pull(mapMarker, this.transform.parent);
                // Markers sit 1 unit back on z from the path line.
                go.transform.position = connection.Start.transform.position + step*(i + 1) + Vector3.back*1.0f;
                tk2dSprite sprite = go.GetComponent<tk2dSprite>();
                sprite.color = color;
                _spawnedMarkers.Add(go);
            }
        }
    }

    void StartRoll()
    {
        if(Squad.Player.IsHuman)
        {
            animat.Play("squadicon");
            animat.speed = 1;
        }
    }
    public void DestroySquard()
    {
        Pool.ReturnToPool(gameObject);
    }

    public void ShowSelection()
    {
        LayerForw();
        StartRoll();
        _icon.gameObject.SetActive(true);
    }

    public void HideSelection()
    {
        // Speed 0 freezes the roll animation; StartRoll resumes it at speed 1 for human squads
        // only.
        animat.speed = 0;
        LayerBack();
        // Human squads keep their icon visible after deselection.
        if (!Squad.Player.IsHuman)
            _icon.gameObject.SetActive(false);
        ClearMarkers();
    }

    public IEnumerator Move(Vector3 startPos, Vector3 endPos)
    {
        // Duration is distance over the product of the base map speed and the user's speed
        // preference, so a distance of 2 at a product of 4 takes 0.5 seconds.
        float time = (endPos - startPos).magnitude / (Constants.MapSquadSpeed * GlobalSettings.UserPreferences.SquadSpeed);

        transform.position = startPos;
        float t = 0;

        while (t < time)
        {
            // Time is added after the yield, so the first frame draws startPos. The final
            // assignment lands exactly on endPos whatever the frame timing.
            float nt = Mathf.Clamp01(t/time); 
            transform.position = Vector3.Lerp(startPos, endPos, nt);
            yield return 0;
            t += Time.deltaTime;
        }
        transform.position = endPos;

        CheckMoveAbility();
    }

    public void Show()
    {
        StartRoll();
        CheckMoveAbility();
        if (_icon.gameObject.activeSelf != true)
        {
            _icon.gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        // Only an unselected non-human squad has its icon hidden.
        if (Squad != MapCore.Map.SelectedSquad && !Squad.Player.IsHuman)
        {
            if (_icon.gameObject.activeSelf)
            {
                _icon.gameObject.SetActive(false);
            }
        }
    }

    public void CheckMoveAbility()
    {
        _icon.CheckMovement();
    }

    public void ClearMarkers()
    {

        foreach (GameObject spawnedMarker in _spawnedMarkers)
        {
            Destroy(spawnedMarker.gameObject);
        }
        // Emptying the list after destroying keeps a later call from touching destroyed objects.
        _spawnedMarkers.Clear();
    }


    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolActivation()
    {
    }

    /// <summary>
    /// Re-enables the icon, if the view had one, so the pooled prefab comes back visible. It also
    /// drops references to the old squad.
    /// </summary>
    public override void OnPoolDeactivation()
    {
        this.Squad = null;
        if (_icon != null)
            _icon.gameObject.SetActive(true);
        _icon = null;
    }
}
