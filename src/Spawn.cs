/*
 * A squad spawner bound to a faction and a map point, created either from a template with optional
 * overrides or from a template plus save data. Its counters control when it fires: a start delay,
 * a number of charges or an infinite flag, and a period that must run out between spawns.
 * HandlePeriodAndDelay counts the delay and period down, SpawnSquads creates a squad once both
 * reach zero, and GenerateSave writes the counters out again for the second constructor.
 */
using System.Xml.Serialization;
using System.Linq;
using UnityEngine;

public class Spawn
    {
        #region fields

        /// <summary>
        /// Set in the first constructor only when charges is left negative and the template's
        /// Charges is 0; otherwise it comes from save data or is cleared when the spawn is
        /// disabled.
        /// </summary>
        private bool _isInifite;

        private int _charges;
        private int _delay;
        private int _period;
        #endregion
        #region !!!constructors

        /// <summary>
        /// Конструктор для создания нового спавна
        /// </summary>
        /// <param name="spawnData">Шаблон спавна</param>
        /// <param name="mapPoint">Точка на которой спавним</param>
        public Spawn(SpawnOriginalData spawnData, Faction faction, MapPoint mapPoint = null,
            SquadBehaviourSuggestion.SquadBehaviourDefinition behaviour = null, int delay = -1, int charges = -1)
        {
            SpawnData = spawnData;
            Faction = faction;
            // An explicit map point takes priority over the template's Place name.
            Place = mapPoint ?? MapCore.Map.GetPoint(spawnData.Place);
            if (behaviour == null)
                behaviour = spawnData.Behaviour;
            Behaviour = behaviour;
            // A negative delay or charges argument means the template value should be used.
            if (delay < 0)
                delay = spawnData.Delay;
            _delay = delay;
            if (charges < 0)
            {
                charges = spawnData.Charges;
                // A charges value of 0 means infinite only when it comes from the template, so an
                // explicit 0 gives a spawn with no charges.
                if (charges == 0)
                    _isInifite = true;
            }
            _charges = charges;

            _period = 0;
        }

        /// <summary>
        /// Конструктор для создания спавна при загрузке
        /// </summary>
        /// <param name="spawnData">Шаблон спавна</param>
        /// <param name="saveData">Скайвнные данные спавна</param>
        public Spawn(SpawnOriginalData spawnData, SpawnSaveData saveData)
        {
            SpawnData = spawnData;
            Faction = saveData.Faction;
            Place = MapCore.Map.GetPoint(saveData.Place);
            Behaviour = saveData.Behaviour;
            _delay = saveData.Delay;
            _charges = saveData.Charges;
            _isInifite = saveData.IsInfinite;
            _period = saveData.Period;
        }

        #endregion
        #region propetries

        /// <summary>
        /// Загружаемый шаблон
        /// </summary>
        public SpawnOriginalData SpawnData { get; private set; }

        /// <summary>
        /// Фракция спавна
        /// </summary>
        public Faction Faction { get; private set; }

        /// <summary>
        /// Место спавна
        /// </summary>
        public MapPoint Place { get; private set; }

        /// <summary>
        /// Поведение отрядов спавна
        /// </summary>
        public SquadBehaviourSuggestion.SquadBehaviourDefinition Behaviour { get; private set; }

        /// <summary>
        /// Флаг обозначающий активность спавна
        /// </summary>
        public bool IsActive => _delay > 0 || _charges > 0 || _isInifite;

        #endregion
        #region public methods

        /// <summary>
        /// Метод для спавна отряда
        /// </summary>
        public void SpawnSquads()
        {
            // Fires only when charges remain or the spawn is infinite, and only after both the
            // start delay and the period have reached zero.
            if (_charges > 0 || _isInifite)
            {
                if(_delay <= 0 && _period <= 0)
                {
                    // If a station at the spawn point is owned by another faction, charges, the
                    // infinite flag and the delay are all cleared, so IsActive turns false and the
                    // spawn never fires again.
                    if(Place.GetStation() != null && Place.GetStation().Owner.Faction != Faction)
                    {
                        _isInifite = false;
                        _charges = 0;
                        _delay = 0;
                        return;
                    }
                    if (Place.Squads.Any(x => x.Alive && (x.Player.GetRelation(Faction) <= FactionRelation.War)))
                    {
                        Debug.LogWarning($"spawn {SpawnData.SystemName} on {SpawnData.Place} trying to spawn on enemy squad , abort!");
                    }
                    var squadPreset = GameCore.DataBase.Squads[SpawnData.Squad];
                    MapCore.Map.SquadManager.CreateSquadFromPreset(squadPreset,Faction,Behaviour,Place);
                   
                    // On an infinite spawn this counter goes below zero, and the charge check and
                    // IsActive rely on _isInifite instead.
                    _charges--;
                    // The period restarts after each spawn; with a Period of 2, two
                    // HandlePeriodAndDelay calls bring it back to zero before the next spawn.
                    _period = SpawnData.Period;
                }
                
            }
        }

        /// <summary>
        /// Метод для обновления задержки
        /// </summary>
        public void HandlePeriodAndDelay()
        {
            // The period and the delay each drop by one per call and stop at zero.
            if(_period>0)
            {
                _period--;
            }
            if (_delay > 0)
                _delay--;
        }

        /// <summary>
        /// Метод для генерации данных при сохранении
        /// </summary>
        public SpawnSaveData GenerateSave()
        {
            // Place is saved by SysName and resolved again through MapCore.Map.GetPoint when the
            // save is loaded.
            return new SpawnSaveData
            {
                Name = SpawnData.SystemName,
                Faction = Faction,
                Place = Place.SysName,
                Delay = _delay,
                Charges = _charges,
                Behaviour = Behaviour,
                IsInfinite = _isInifite,
                Period = _period
            };
        }

        #endregion

    }
