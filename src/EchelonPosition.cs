/*
 * A node in the battlefield waypoint graph: ConnectedPositions are its outgoing edges for
 * FindPath, and it tracks the unit standing on it and any cover placed there. Registering and
 * unregistering set both ends of the unit link, and UnregisterUnit needs a unit present.
 */
using System.Collections.Generic;
using UnityEngine;

	public class EchelonPosition : MonoBehaviour {
		public UnitCombatController unitInPosition { get; set; }
		
		public List<EchelonPosition> ConnectedPositions;

		public bool Occupied {
			get { return unitInPosition != null; }
		}

		public CoverView Cover { get; set; }

		public bool HasCover {
			get { return Cover != null; }
		}

		public void ReisgsterUnit(UnitCombatController unit) {
			unitInPosition = unit;
			unit.EchelonPosition = this;
		}
		
		public void UnregisterUnit() {
			unitInPosition.EchelonPosition = null;
			unitInPosition = null;
		}
		
		private void OnDrawGizmos() {
			Gizmos.DrawSphere(transform.position, 0.1f);
			foreach (var loc in ConnectedPositions) {
				if (loc != null) {
					Gizmos.DrawLine(transform.position, loc.transform.position);
					// A small cube a quarter of the way along each edge shows which way the link
					// points.
					Gizmos.DrawCube(transform.position + (loc.transform.position - transform.position) / 4,
						new Vector3(0.05f, 0.05f, 0.05f));
				}
			}
		}
}
