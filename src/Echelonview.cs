/*
 * Manages one echelon: its unit places, its cover spawn points and the covers spawned there. A
 * unit sits either on a place or in a cover. HasUnit, UnRegisterUnit, RegisterUnit and GetCover
 * keep the EchelonPosition and CoverView links in step, releasing a unit's old spot before giving
 * it a new one. SpawnCover pulls a barricade from the pool, puts it at a cover spawn and wires its
 * ally and enemy standing points. Awake creates the cover list, so it must run before any cover
 * method.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
    
    public class EchelonView : MonoBehaviour {
        [SerializeField] private List<EchelonPosition> _places;
        [SerializeField] private List<EchelonPosition> _coverSpawns;
        /// <summary>
        /// Standing points for covers: entry n is the ally point and entry n+3 the enemy point of
        /// cover spawn n.
        /// </summary>
        [SerializeField] private List<EchelonPosition> _coverPoints;        
        
        private List<CoverView> _covers;

        private void Awake()
        {
            _covers = new List<CoverView>();
        }

        public Vector3 GetPlaceCoords(int num) {
            return _places[num].transform.position;
        }
		
		/// <summary>
		/// True when the unit stands on one of the places or is held by a spawned cover.
		/// </summary>
		public bool HasUnit(UnitCombatController unit) {
			if (_places.Any(x => x.unitInPosition == unit)) {
				return true;
			}

			if (_covers.Any(x => x.Unit == unit)) {
				return true;
			}
			
			return false;
		}

		public Transform GetUnitPosition(UnitCombatController unit) {
			var place = _places.FirstOrDefault(x => x.unitInPosition == unit);
			if (place != null) {
				return place.transform;
			}

			return null;
		}
		
		public List<CoverView> GetUnusedCovers() {
			return _covers.Where(x => x.Unit == null).ToList();
		}

		public CoverView FindCoverWithUnit(UnitCombatController unit) {
			return _covers.FirstOrDefault(x => x.Unit == unit);
		}
		
		/// <summary>
		/// Picks the free cover nearest the unit's view by distance, with ties keeping list order.
		/// It then releases the unit's current place and any cover it holds and registers the unit
		/// at that cover's standing point for its side. Returns null with a warning when every
		/// cover is taken.
		/// </summary>
		public EchelonPosition GetCover(UnitCombatController unit) {
			var uncoveredCovers = _covers.Where(x => x.Unit == null).ToList();
			if (uncoveredCovers.Count == 0) {
				Debug.LogWarning("No free cover found. mistake? UNIT " + unit.Data.Name + " " + unit.Echelon + " " + name);
				return null;
			}
			var nearestCover = uncoveredCovers[0];
			var unitPosition = unit.View.transform;
			foreach (var cover in uncoveredCovers) {
				if ((cover.transform.position - unitPosition.position).magnitude
				     < (nearestCover.transform.position - unitPosition.position).magnitude) {
					nearestCover = cover;
				}
			}

			if (unit.EchelonPosition != null) {
				unit.EchelonPosition.UnregisterUnit();
			}
			var heldCover = FindCoverWithUnit(unit);
			if (heldCover != null) {
				heldCover.Unit = null;
			}
			nearestCover.Unit = unit;
			var coverPosition = nearestCover.GetInCoverPosition(unit.Side);
			coverPosition.ReisgsterUnit(unit);
			return coverPosition;
		}
		
		/// <summary>
		/// Returns the first unoccupied place in list order, or null.
		/// </summary>
		public EchelonPosition FindFreePosition() {
			var uncoveredPosition = _places.Where(x => !x.Occupied).ToList();
			return uncoveredPosition.Count > 0 ? uncoveredPosition[0] : null;
		}
		
		/// <summary>
		/// Starts from a random free place. When spawning it makes a second random pick and leaves
		/// the unit's old place alone. Otherwise it moves to the free place nearest the unit's
		/// view, keeping the random pick on ties, and releases the old place. The old place is
		/// occupied, so it is never among the candidates.
		/// </summary>
		public EchelonPosition RegisterUnit(UnitCombatController unit, bool onlySpawn = false) {
			var freePositions = _places.Where(x => !x.Occupied).ToList();

			if (freePositions.Count == 0) {
				Debug.LogWarning("No free positions found. mistake?");
				return null;
			}
			var position = freePositions[RuntimeVariables.RandomInteger(0, freePositions.Count)];

			if (onlySpawn)
			{
				position = freePositions[RuntimeVariables.RandomInteger(0, freePositions.Count)];
			}
			else
			{
				foreach (var freePosition in freePositions) {
					if ((freePosition.transform.position - unit.View.transform.position).magnitude
					    < (position.transform.position - unit.View.transform.position).magnitude) {
						position = freePosition;
					}
				}

				if (unit.EchelonPosition != null) {
					unit.EchelonPosition.UnregisterUnit();
				}
			}
			position.ReisgsterUnit(unit);
			return position;
		}

		public void UnRegisterUnit(UnitCombatController unit) {
			if (unit.EchelonPosition != null) {
				unit.EchelonPosition.UnregisterUnit();
			}
			
			var cover = _covers.FirstOrDefault(x => x.Unit == unit);
			if (cover != null) {
				cover.Unit = null;
			}
		}

		public bool CanSpawnUnit() {
			return _places.Any(x => !x.Occupied);
		}
		
		public bool CanSpawnCover() {
			return _coverSpawns.Any(x => !x.HasCover);
		}
		
		/// <summary>
		/// Uses the first free cover spawn and a barricade name suffix from
		/// RuntimeVariables.RandomInteger(1, 6). BattleFieldView.SpawnCover calls this only after
		/// CanSpawnCover returns true, so a free spawn exists.
		/// </summary>
		public CoverView SpawnCover() {
			var freeLoc = _coverSpawns.FirstOrDefault(x => !x.HasCover);
			Debug.Log("spawn "+freeLoc.name);
			return SpawnCover(_coverSpawns.IndexOf(freeLoc), "Barricade_"+
			                                                 RuntimeVariables.RandomInteger(1, 6));
        }

		public CoverView SpawnCover(int num, string name) {

			var barricadePrefab = ResourceLoader.LoadOriginal(OriginalType.Barricades, name);
			var pos = Vector3.zero;
			
			// Only spawn indexes 0 to 2 produce a cover. For example, num 1 places the cover at
			// spawn 1 with ally point 1 and enemy point 4; larger indexes return null.
			if (num < 3) {
				pos = _coverSpawns[num].transform.position;

				var coverView = Pool.Pull(barricadePrefab, transform).GetComponent<CoverView>();

				_coverSpawns[num].Cover = coverView;
				coverView.transform.position = pos;
				coverView.RegisterCover(_coverPoints[num], _coverPoints[num + 3]);

				_covers.Add(coverView);

				return coverView;
			}

			return null;
		}

    }
