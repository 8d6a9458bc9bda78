/*
 * Coordinates unit and cover placement across an array of EchelonView rows and finds walking
 * routes between EchelonPosition nodes. Most public methods check the echelon index and find the
 * echelon that holds a unit with HasUnit. They then release or register the unit there and pass
 * the old and new positions to FindPath, which returns the world points to walk. The spawn point
 * is shared state: PushSpawnPosition must run before PutOnSpawnPoint or SpawnMove, since both read
 * it. Out-of-range indexes are logged and answered with null or Vector3.zero.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using System;
using Random = UnityEngine.Random;


	public class BattleFieldView : MonoBehaviour {
		
		[SerializeField] private EchelonView[] _echelons;
		/// <summary>
		/// Waypoints a spawn point may link into; PushSpawnPosition reads the first entry, so the
		/// array must not be empty.
		/// </summary>
		[SerializeField] private EchelonPosition[] _spawnRoute;
		
		private EchelonPosition _spawnPoint;
		
		/// <summary>
		/// Links the spawn point to the route waypoint nearest to it by squared distance, with ties
		/// keeping the earlier waypoint because the comparison is strict. The link is one-way: only
		/// the spawn point's ConnectedPositions gains an entry.
		/// </summary>
		public void PushSpawnPosition(EchelonPosition spawnPoint) {
			_spawnPoint = spawnPoint;
			EchelonPosition nearSpawnWP = _spawnRoute[0];
			foreach (EchelonPosition wp in _spawnRoute) {
				if ((wp.transform.position - _spawnPoint.transform.position).sqrMagnitude
					< (nearSpawnWP.transform.position - _spawnPoint.transform.position).sqrMagnitude) {
					nearSpawnWP = wp;
				}
			}
			_spawnPoint.ConnectedPositions.Add(nearSpawnWP);
		}
		
		public EchelonView GetEchelon(int echelon) {
			if (echelon >= _echelons.Length || echelon < 0) {
				Debug.LogError("Echelon num must be from " + "0 to " + _echelons.Length);
				return null;
			}
			return _echelons[echelon];
		}
		
		public CoverView SpawnCover(int echelon, int position, string name) {
			if (echelon >= _echelons.Length) {
				Debug.LogError("Echelon num must be from " + "0 to " + _echelons.Length);
				return null;
			}
			return _echelons[echelon].SpawnCover(position, name);
		}
		
		public CoverView SpawnCover(int echelon) {
			if (CanSpawnCover(echelon)) {
				if (echelon >= _echelons.Length) {
					Debug.LogError("Echelon num must be from " + "0 to " + _echelons.Length);
					return null;
				}
				return _echelons[echelon].SpawnCover();
			}
			return null;
		}
		
		public bool CanSpawnCover(int echelon) {
			return _echelons[echelon].CanSpawnCover();
		}
		
		public bool CanSpawnUnit(int echelon) {
			return _echelons[echelon].CanSpawnUnit();
		}
		
		/// <summary>
		/// The start is read before GetCover runs, because GetCover unregisters the unit and clears
		/// unit.EchelonPosition. The route then runs from the old place to the cover position on
		/// the same echelon. Returns null when no echelon holds the unit.
		/// </summary>
		public List<Vector3> GetInCover(UnitCombatController unit) {
			var from = unit.EchelonPosition;
			
			foreach(var e in _echelons)
				if (e.HasUnit(unit)) {
					var to = e.GetCover(unit);
					
					return FindPath(from, to);
				}

			return null;
		}
		
		/// <summary>
		/// Returns the Cover of the first cover, in echelon order, that holds the unit, or null
		/// when the unit is in no cover.
		/// </summary>
		public Cover FindCoverForUnit(UnitCombatController unit) {
			foreach(var e in _echelons) {
				var coverView = e.FindCoverWithUnit(unit);
				if (coverView != null) {
					return coverView.Cover;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Like the one-argument overload, except the unit is first released from whichever echelon
		/// holds it and then takes the nearest free cover on the given echelon.
		/// </summary>
		public List<Vector3> GetInCover(UnitCombatController unit, int echelon) {
			var from = unit.EchelonPosition;
			
			if (echelon >= _echelons.Length) {
				Debug.LogWarning("Echelon num must be from " + "0 to " + _echelons.Length);
				return null;
			}
			
			foreach(var e in _echelons)
				if (e.HasUnit(unit)) {
					e.UnRegisterUnit(unit);
					break;
				}
			
			var to = _echelons[echelon].GetCover(unit);
			
			return FindPath(from, to);
		}

		/// <summary>
		/// Returns Vector3.zero when no echelon holds the unit.
		/// </summary>
		public Vector3 GetUnitPosition(UnitCombatController unit) {
			foreach(var e in _echelons)
				if (e.HasUnit(unit)) {
					return e.GetUnitPosition(unit).position;
				}
			return Vector3.zero;
		}

		public void RemoveUnit(UnitCombatController unit) {
			foreach(var e in _echelons)
				if (e.HasUnit(unit)) {
					e.UnRegisterUnit(unit);
					break;
				}
		}
		
		/// <summary>
		/// The start is captured before unregistering, since UnRegisterUnit nulls
		/// unit.EchelonPosition. RegisterUnit on the target echelon then picks the free place
		/// nearest the unit's view.
		/// </summary>
		public List<Vector3> MoveUnit(int targetEchelon, UnitCombatController unit) {
			var from = unit.EchelonPosition;

			if (targetEchelon >= _echelons.Length) {
				Debug.LogWarning("Echelon num must be from " + "0 to " + _echelons.Length);
				return null;
			}
			
			foreach(var e in _echelons)
				if (e.HasUnit(unit)) {
					e.UnRegisterUnit(unit);
					break;
				}
 
			var to = _echelons[targetEchelon].RegisterUnit(unit);
			
			return FindPath(from, to);
		}
		
		public void PutOnSpawnPoint(UnitCombatController unit) {
			unit.View.transform.position = _spawnPoint.transform.position;
		}
		/// <summary>
		/// RegisterUnit with onlySpawn picks a random free place and leaves any earlier place
		/// untouched; the route starts at the spawn point set by PushSpawnPosition.
		/// </summary>
		public List<Vector3> SpawnMove(int targetEchelon, UnitCombatController unit) {
			if (targetEchelon >= _echelons.Length) {
				Debug.LogWarning("Echelon num must be from " + "0 to " + _echelons.Length);
				return null;
			}
			
			var to = _echelons[targetEchelon].RegisterUnit(unit, true);
			return FindPath(_spawnPoint, to);
		}
		/// <summary>
		/// Draws each waypoint as a short magenta upward line for five seconds; an empty list from
		/// a failed search draws nothing.
		/// </summary>
		public List<Vector3> FindWayToPosition (EchelonPosition from, EchelonPosition to) {
			var list = FindPath(from, to);
			foreach (var wayPos in list) {
				Debug.DrawLine(wayPos, wayPos + Vector3.up, Color.magenta, 5);
			}
			return list;
		}
		
		public EchelonPosition RegisterUnit(int targetEchelon, UnitCombatController unit) {
			if (targetEchelon >= _echelons.Length) {
				Debug.LogError("Echelon num must be from " + "0 to " + _echelons.Length);
				return null;
			}
			
			return _echelons[targetEchelon].RegisterUnit(unit);
		}
		
		public EchelonPosition FindFreePosition(int targetEchelon) {
			if (targetEchelon >= _echelons.Length) {
				Debug.LogError("Echelon num must be from " + "0 to " + _echelons.Length);
				return null;
			}
			
			return _echelons[targetEchelon].FindFreePosition();
		} 
		
		public Vector3 GetEchelonPosition(int echelon, int pos) {
			if (echelon >= _echelons.Length) {
				Debug.LogError("Echelon num must be from " + "0 to " + _echelons.Length);
				return Vector3.zero;
			}
			
			return _echelons[echelon].GetPlaceCoords(pos);
		}
		
		/// <summary>
		/// Search node: Back links each reached position to the node it was reached from, and the
		/// start node has Back null.
		/// </summary>
		private class PathWave
		{
			public EchelonPosition Position { get; set; }
			public PathWave Back { get; set; }
		}

		/// <summary>
		/// Breadth-first search over ConnectedPositions, one wave at a time. Nodes already closed
		/// or queued are skipped, and occupied or covered positions are never passed through. endWp
		/// is accepted as soon as it is seen, whether occupied or not. The search stops at the
		/// first hit, when a wave comes up empty, or once closed holds maxSize nodes.
		/// </summary>
		public List<Vector3> FindPath(EchelonPosition startWp, EchelonPosition endWp) {
			var closed = new List<PathWave>();

			var nextWave = new List<PathWave>
				{
					new PathWave { Position = startWp, Back = null }
				};
			var newWave = new List<PathWave>();

			var isPathFinded = false;
			PathWave pathStart = null;
			// Cap on visited nodes, for example (3*2+1)*7 = 49 with 3 echelons. It is checked only
			// between waves, so the last wave can push closed past it.
			var maxSize = ((_echelons.Count()*2+1)*7);
			while (nextWave.Count > 0 && !isPathFinded && closed.Count<maxSize) {
				closed.AddRange(nextWave);
				newWave = new List<PathWave>();
				foreach (var prev in nextWave) {
					foreach (var wp in prev.Position.ConnectedPositions) {
						if (wp == null) {
							continue;
						}
						if (wp == endWp) {
							isPathFinded = true;
							pathStart = new PathWave { Position = wp, Back = prev };
							break;
						} else if (closed.All(x => x != null && x.Position != wp)
							&& newWave.All(x => x != null && x.Position != wp)) {
							if (wp.Occupied || wp.HasCover) {
								continue;
							}
							var node = new PathWave { Position = wp, Back = prev };
							newWave.Add(node);
						}
					}
					
					if (isPathFinded) {
						break;
					}
				}
				nextWave = new List<PathWave>();
				nextWave.AddRange(newWave);
			}
			
			// Walks Back links from endWp. The loop stops at the start node, so the start is left
			// out, and after the reverse the list runs from the first step to endWp.
			if (isPathFinded) {
				var path = new List<Transform>();
				while (pathStart.Back != null) {
					Debug.DrawRay(pathStart.Position.transform.position, pathStart.Position.transform.up, 
						Color.magenta, 10);
					path.Add(pathStart.Position.transform);
					pathStart = pathStart.Back;
				}

				path.Reverse();
				
				return path.Select(x => x.position).ToList();
			}
			Debug.LogWarning("NO PATH FINDED! =(");
			// An empty list, not null, means no route.
			return new List<Vector3>();
		}
}
