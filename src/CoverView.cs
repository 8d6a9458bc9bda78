/*
 * A pooled cover object that records the unit hiding behind it and, for each battle side, where
 * that unit stands and where shots can hit. EchelonView.SpawnCover sets the standing points
 * through RegisterCover. GetInCoverPosition and GetBulletPosition then choose the ally or enemy
 * set from the side passed in, and any side other than Ally gets the enemy set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


	public class CoverView : PoolComponent {
		public Cover Cover { get; set; }
		public UnitCombatController Unit { get; set; }
		public Transform CoverIndicatorPosition;

		public PositionInformation AllyPositionInformation;
		
		public PositionInformation EnemyPositionInformation;

		[System.Serializable]
		public class PositionInformation {
			public List<Transform> BulletHitPositions;
			public EchelonPosition UnitPosition;
		}

		public void RegisterCover(EchelonPosition allyPosition, EchelonPosition enemyPosition) {
			AllyPositionInformation.UnitPosition = allyPosition;
			EnemyPositionInformation.UnitPosition = enemyPosition;
		}
		
		public EchelonPosition GetInCoverPosition(UnitBattleSide side) {
			return side == UnitBattleSide.Ally? AllyPositionInformation.UnitPosition : EnemyPositionInformation.UnitPosition;
		}

		public Transform GetBulletPosition(UnitBattleSide side) {
			var information = side == UnitBattleSide.Ally ? AllyPositionInformation : EnemyPositionInformation;
			// Picks one hit transform by an index from RuntimeVariables.RandomInteger over zero
			// and the list count; the list must not be empty.
			return information.BulletHitPositions[RuntimeVariables.RandomInteger(0, information.BulletHitPositions.Count)];
		}

		public override void OnPoolInitialization()
		{
		}

		public override void OnPoolActivation()
		{
		}

		public override void OnPoolDeactivation()
		{
		}
}
