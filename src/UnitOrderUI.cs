/*
 * Draws the battle turn queue as a row of icons, one per BattleController.OrderPair. UpdateQueue
 * is a coroutine that matches _icons against the order read in Start. It hides icons for departed
 * or acting units, sets depths, tweens survivors through MoveIcon, spawns icons for new entries
 * and finally destroys icons whose unit left. Slots count from n, the number of empty places when
 * the queue is shorter than _size. A non-forced update ends by starting ResizeRoutine, which
 * toggles compact spacing and runs one forced update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BattleCore;
using ConfigurationManager;
using UnityEngine;

public class UnitOrderUI : MonoBehaviour
{
	[SerializeField]
	private UnitOrderUIItem _iconPrefab;

	[SerializeField]
	private List<UnitOrderUIItem> _icons = new List<UnitOrderUIItem>();

	[SerializeField]
	private Transform _startPosition;

	[SerializeField]
	private Transform _firstItemPosition;

	[SerializeField]
	private int _size = 6;

	[SerializeField]
	private float _hOffset;

	[SerializeField]
	private float _vOffset;

	[SerializeField]
	private float _moveSpeedHorizontal = 500f;

	[SerializeField]
	private float _moveSpeedVertical = 800f;

	[SerializeField]
	private Interpolate.EaseType _easing = Interpolate.EaseType.EaseInOutCubic;

	[SerializeField]
	private float _minizeFactor = 1.1f;

	[SerializeField]
	private float _maximizeFactor = 0.75f;

	[SerializeField]
	private Vector3 _normalScale;

	private int _startDepth = 150;

	private int _depthStep = 5;

	public static int battlestepcount;

	private float _normalHOffset;

	private float _normalSpeed;

	private List<BattleController.OrderPair> _oldOrder;

	private bool _processing;

	private bool _minimized;

	public bool Processing
	{
		get { return _processing; }
	}

	private void Awake()
	{
		UnitOrderUI.battlestepcount = 0;
	}

	public void Start()
	{
		_oldOrder = BattleCore.BattleCore.BattleController.Order;
		_normalHOffset = _hOffset;
		_normalSpeed = _moveSpeedHorizontal;
	}

	public void Resize()
	{
		StartCoroutine(ResizeRoutine());
	}

	/// <summary>
	/// Compact mode keeps 2.5% of the normal spacing, so a normal _hOffset of 40 becomes 1. The
	/// forced UpdateQueue call starts no further resize, so each call toggles only once.
	/// </summary>
	public IEnumerator ResizeRoutine()
	{
		_minimized = !_minimized;
		_moveSpeedHorizontal = _normalSpeed * 3f;
		if (_minimized)
		{
			_hOffset = _normalHOffset * .025f;
		}
		else
		{
			_hOffset = _normalHOffset;
		}
		yield return StartCoroutine(UpdateQueue(true));
		_moveSpeedHorizontal = _normalSpeed;
	}

	public IEnumerator UpdateQueue(bool forceMoveRight = false)
	{
		foreach (var icon in _icons)
		{
			bool removed = _oldOrder.All(y => y != icon.Target);
			// Icons whose unit left the order, or whose unit is now first in it, play their hide
			// tween here. Only the former are destroyed later.
			if (removed || icon.Target == _oldOrder.FirstOrDefault())
			{
				icon.HideItem();
				continue;
			}
			
			// An icon whose target moved up in the order stops the scan.
			if (_oldOrder.IndexOf(icon.Target) < _icons.IndexOf(icon))
			{
				break;
			}
		}
		// Every icon whose target has left the order; these are destroyed at the end.
		var toDelete = _icons.Where(x => !_oldOrder.Any(y => x.Target == y)).ToList();
		foreach (var icon in _icons)
		{
			if (_oldOrder.IndexOf(icon.Target) > _icons.IndexOf(icon))
			{
				var oldIcon = toDelete.FirstOrDefault(x => x.Target == icon.Target);
				if (oldIcon != null)
				{
					toDelete.Remove(oldIcon);
				}
				if (!toDelete.Any())
				{
					break;
				}
			}
		}
                List<UnitOrderUIItem> prohibitnexticons = new List<UnitOrderUIItem>();
                
		// n is the number of empty slots. With _size 6 and 4 units, n is 2 and the first icon sits
		// in slot 2. With 8 units, n is 0.
		var n = _oldOrder.Count() > _size ? 0 : (_size - _oldOrder.Count());
		int activeIconCount = 0;
		for (var i = 0; i < _icons.Count; i++)
		{
			var icon = _icons[i];
            
			if (toDelete.Contains(icon))
			{
                                // A deleted icon marks its next neighbour, and it also marks its
                                // previous one only while nothing is marked yet. The first move
                                // pass below stops at the first marked icon.
                                if (prohibitnexticons.Count == 0 && i > 0)
                                  prohibitnexticons.Add(_icons[i - 1]);
                                if (i + 1 < _icons.Count)
                                  prohibitnexticons.Add(_icons[i + 1]);
				continue;
			}
			// Depth climbs by _depthStep per list index, offset by n: index 3 with n 2 gives 150 +
			// 5 × 1 = 155.
			icon.SetDepth(_startDepth + _depthStep * (i - n));
		}
		var iconIndex = 0;
		foreach (var toMove in _icons.Where(x => _oldOrder.Any(y => x.Target == y)).ToList())
		{
                        if (prohibitnexticons.Contains(toMove))
                          break;
			yield return StartCoroutine(MoveIcon(toMove.transform, .2f, _firstItemPosition.localPosition + Vector3.right * _hOffset * (n + iconIndex) + Vector3.down * _vOffset * (n + iconIndex), GenerateRandomRotation(), _normalScale));
			iconIndex++;
		}
		foreach (var toTarget in _icons.Where(x => _oldOrder.Any(y => x.Target == y)).ToList())
		{
			var normIndex = n + _icons.IndexOf(toTarget);
			Vector3 pos;
			// Until a non-forced update has finished its moves, slots run from _startPosition with
			// negated offsets. After that they run from _firstItemPosition with positive offsets.
			// In both cases z is pinned to -0.005.
			if (_processing)
			{
                                pos = _firstItemPosition.localPosition + (Vector3.right * normIndex * _hOffset) +
                                      (Vector3.down * normIndex * _vOffset);
			}
			else
			{
                                pos = _startPosition.localPosition + (Vector3.right * normIndex * -_hOffset) +
                                      (Vector3.down * normIndex * -_vOffset);
			}
                        pos.z = -.005f;
			yield return
				StartCoroutine(MoveIcon(toTarget.transform, .2f, pos, GenerateRandomRotation(),
					_normalScale));
			
		}
		// Each new order entry gets an icon on the start side, and its slot is counted from n
		// among the new icons only. The final loop then moves every icon to slot n plus its list
		// index.
		_icons.AddRange(_oldOrder.Where(x => !_icons.Select(y => y.Target).Contains(x)).Select(target =>
		{
			var item = Instantiate(_iconPrefab);
			item.transform.parent = transform;
			item.transform.localPosition = _startPosition.localPosition + (Vector3.right * (n + activeIconCount) * -_hOffset) +
										(Vector3.down * (n + activeIconCount) * -_vOffset);
			item.transform.localRotation = GenerateRandomRotation();
			item.transform.localScale = Vector3.one;
			item.SetDepth(_startDepth + _depthStep * (n + activeIconCount));
			item.Initialize(target);
			activeIconCount++;
			return item;
		}));
		for (var i = 0; i < _icons.Count; i++)
		{
			var icon = _icons[i];
			Vector3 pos;
			if (_processing)
			{
				pos = _firstItemPosition.localPosition + (Vector3.right * (n + i) * _hOffset) +
				      (Vector3.down * (n + i) * _vOffset);
			}
			else
			{
				pos = _startPosition.localPosition + (Vector3.right * (n + i) * -_hOffset) +
				      (Vector3.down * (n + i) * -_vOffset);
			}
                        pos.z = -.005f; 
                        // An icon already at its slot skips the tween, but the 0.2-second pause
                        // still runs for every icon, deleted ones included.
                        if (!icon.transform.localPosition.Equals(pos))
				yield return StartCoroutine(MoveIcon(icon.transform, .2f, pos, GenerateRandomRotation(), _normalScale));
			 yield return new WaitForSeconds(0.2f);
		}
		// Only a non-forced call starts the resize pass and switches later layouts to the
		// first-item side. The resize pass calls with forceMoveRight true, so no chain forms.
		if (!forceMoveRight)
		{
			StartCoroutine(ResizeRoutine());
			_processing = true;
		}
		var removedIcons = _icons.Where(x => toDelete.Contains(x)).ToArray();
		foreach (var toDel in removedIcons)
		{
			NGUITools.Destroy(toDel.gameObject);
			_icons.Remove(toDel);
		}
	}

	public Quaternion GenerateRandomRotation()
	{
		return Quaternion.Euler(new Vector3(0f, 0f, RuntimeVariables.RandomDecimal(-2f, 2f)));
	}
	
	/// <summary>
	/// Tweens position along the _easing curve, and rotation and scale linearly, with time
	/// advancing by tk2dUITime.deltaTime, then snaps to the targets. Scale changes only when it
	/// differs by at least 0.01. The checks each frame let an icon be destroyed mid-tween.
	/// </summary>
	public IEnumerator MoveIcon(Transform icon, float time, Vector3 toPosition, Quaternion toRotation, Vector3 toScale)
	{
		if (icon == null)
		{
			yield break;
		}
		var start = icon.transform.localPosition;
		var startRotation = icon.rotation;
		var startScale = icon.transform.localScale;
		var needScale = (startScale - toScale).magnitude >= .01f;
		var t = 0f;
		while (t < time)
		{
			if (icon == null)
			{
				yield break;
			}
			var nt = t/time;
			icon.transform.localPosition = Vector3.Lerp(start, toPosition, Interpolate.Ease01(_easing, nt));
			icon.transform.localRotation = Quaternion.Lerp(startRotation, toRotation, nt);
			if (needScale)
			{
				icon.transform.localScale = Vector3.Lerp(startScale, toScale, nt);
			}
			yield return null;
			t += tk2dUITime.deltaTime;
		}
		if (icon == null)
		{
			yield break;
		}
		icon.transform.localPosition = toPosition;
		if (needScale)
		{
			icon.transform.localScale = toScale;
		}
		icon.transform.rotation = toRotation;
	}

	private void Hide()
	{
	}
}
