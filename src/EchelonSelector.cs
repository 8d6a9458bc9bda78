/*
 * Shows which echelons the current human-controlled unit may move to or take cover in, and turns a
 * click on one of them into a player command. SelectAvailableEchelons fills _selectedEchelons with
 * an echelon-to-command map and calls ShowSelections, which places pooled marks and cover markers;
 * HideSelections removes them again. Start subscribes OnEchelonClick to each echelon's
 * EchelonTouchReciever, and a click on an offered echelon sends its command to the battle
 * controller. Instance holds the single live selector.
 */
using System.Collections.Generic;
using UnityEngine;

		
		[RequireComponent(typeof(BattleFieldView))]
		public class EchelonSelector : MonoBehaviour {
			[SerializeField] private GameObject _selectPrefab;
			[SerializeField] private GameObject _coverSelectionPrefab;
			[SerializeField] private UIPanel _coverMarksPanel;

			public static EchelonSelector Instance { get; private set; }
			
			/// <summary>
			/// Keeps the first selector as Instance and destroys later ones. Click handlers are
			/// hooked for echelon indexes 0 to Constants.EchelonCount - 1, so BattleFieldView must
			/// hold at least that many echelons.
			/// </summary>
			public void Start() {
				_marks = new List<tk2dBaseSprite>();
				_coverMarkers = new List<GameObject>();

				if (Instance == null) {
					Instance = this;
				} else {
					Destroy(gameObject);
				}

				_battleFieldView = GetComponentInChildren<BattleFieldView>();
				for (int i = 0; i < Constants.EchelonCount; i++) {
					var touchReciever = _battleFieldView.GetEchelon(i).GetComponent<EchelonTouchReciever>();
					if (touchReciever != null) {
						touchReciever.OnClick += OnEchelonClick;
					}
				}
			}

			private BattleController _battleController;
			private BattleFieldView _battleFieldView;
			private Dictionary<EchelonView, PlayerCommands> _selectedEchelons;

			private List<tk2dBaseSprite> _marks;
			private List<GameObject> _coverMarkers;
			private bool _animate;

			public void SelectAvailableEchelons(UnitCombatController unit) {
				if (!BattleController.IsHuman(unit.Side)) { return; }

				// The controller is looked up on first use and cached; OnEchelonClick relies on
				// this having run.
				if (_battleController == null) {
					_battleController = BattleCore.BattleCore.BattleController;
				}
				_selectedEchelons = new Dictionary<EchelonView, PlayerCommands>();

				// Units whose movement type is Cover get no choices, so ShowSelections finds an
				// empty map.
				if (unit.Data.MovementType != AbilityData.MovementType.Cover) {
					var selfEchelon = unit.Echelon;
				
					if (_battleController.CanCover(unit)) {
						_selectedEchelons.Add(_battleFieldView.GetEchelon(selfEchelon), PlayerCommands.GetInCover);
					}

					// Index +1 means forward for allies and back for enemies, and -1 the reverse.
					// For example, an ally on echelon 2 is offered MoveForward on echelon 3 and
					// MoveBack on echelon 1.
					if (_battleController.CanMoveAtEchelon(selfEchelon+1, unit)) {
						_selectedEchelons.Add(_battleFieldView.GetEchelon(selfEchelon+1),
							unit.Side == UnitBattleSide.Ally ? PlayerCommands.MoveForward : PlayerCommands.MoveBack);
					}
				
					if (_battleController.CanMoveAtEchelon(selfEchelon-1, unit)) {
						_selectedEchelons.Add(_battleFieldView.GetEchelon(selfEchelon-1),
							unit.Side == UnitBattleSide.Ally ? PlayerCommands.MoveBack : PlayerCommands.MoveForward);
					}
				}

				ShowSelections();
			}

			/// <summary>
			/// Marks become children of each echelon's transform. An entry whose mark has no
			/// tk2dBaseSprite is skipped, and its pooled object is not added to _marks.
			/// </summary>
			private void ShowSelections() {
				_marks = new List<tk2dBaseSprite>();
				_coverMarkers = new List<GameObject>();
				foreach (var echelon in _selectedEchelons) {
					var markObject = Pool.Pull(_selectPrefab, echelon.Key.transform);
					var sprite = markObject.GetComponentInChildren<tk2dBaseSprite>();
					
					if (sprite == null) {
						continue;
					}
					sprite.color = ((echelon.Value == PlayerCommands.GetInCover)
						? ColorPalet.Instance.EchelonSelectionColor.Cover : ColorPalet.Instance.EchelonSelectionColor.Move);
					
					if (
						echelon.Value == PlayerCommands.GetInCover
						||
						BattleCore.BattleCore.BattleController.ActiveUnit.Data.MovementType == AbilityData.MovementType.Covered
						) {
						foreach (var cover in echelon.Key.GetUnusedCovers()) {
							var coverMarker = NGUITools.AddChild(_coverMarksPanel.gameObject,_coverSelectionPrefab);
							
							// Maps the cover's indicator point from battle camera viewport space
							// to UI camera world space, then sets z to 0 so the marker sits on the
							// panel plane.
							var pos = BattleCore.BattleCore.BattleCamera.WorldToViewportPoint(cover.CoverIndicatorPosition.position);
							pos = BattleCore.BattleCore.UiCamera.GetComponent<Camera>().ViewportToWorldPoint(pos);
							pos.z = 0;
							
							coverMarker.transform.position = pos;
							_coverMarkers.Add(coverMarker);
						}
					}
					
					_animate = true;
					_marks.Add(sprite);
				}
			}
			
			
			/// <summary>
			/// Clears _selectedEchelons, so SelectAvailableEchelons must have run at least once
			/// before this is called.
			/// </summary>
			public void HideSelections() {
				_animate = false;
				foreach (var mark in _marks) {
					Pool.ReturnToPool(mark.gameObject);
				}
				foreach (var coverMarker in _coverMarkers) {
					NGUITools.Destroy(coverMarker);
				}
				_coverMarkers.Clear();
				_marks.Clear();
				_selectedEchelons.Clear();
			}

			public void OnEchelonClick(EchelonView echelon) {
				
				// Clicks on echelons that are not currently offered, or that come before any
				// selection, are ignored.
				if (_selectedEchelons == null || !_selectedEchelons.ContainsKey(echelon)) { return; }

				var command = _selectedEchelons[echelon];
				_battleController.SetCommand(command);
			}

			public void OnDestroy() {
				_animate = false;
				if (Instance == this) { Instance = null; }
			}

			private void Update() {
			}
}
