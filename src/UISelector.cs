/*
 * Shows a selector's state through a tweener, played forward for selected and in reverse
 * otherwise. Both setters ignore a repeated value. A selector starts neither enabled nor selected,
 * so Select does nothing until Enabled is set true. PushSelectionGroup must run before Select.
 */
using UnityEngine;

/// <summary>
/// Для Юнит панельки
/// </summary>
public class UISelector : MonoBehaviour {

	[SerializeField]  UITweener _tweener;
	SelectionGroup _group;
	bool _selected, _enabled;

	public bool Enabled
	{
		get
		{
			return _enabled;
		}

		set
		{
			if( _enabled == value ){
				return;
			}
			_enabled = value;
			if( !_enabled ){
				// Disabling clears the selection. The extra PlayReverse also runs when the
				// selector was not selected.
				Selected = false;
				_tweener.PlayReverse();
			}
		}
	}

	public bool Selected
	{
		get{ return _selected; }
		set
		{
			if( _selected == value ){
				return;
			}
			_selected = value;
			if( _selected ){
				_tweener.PlayForward();
			} else {
				_tweener.PlayReverse();
			}
		}
	}

	void Awake()
	{
		// This starts in the reversed, unselected look to match the default false state.
		_tweener.PlayReverse();
	}

	public void PushSelectionGroup( SelectionGroup group )
	{
		_group = group;
		_group.RegisterSelector( this );
	}

	public void Select()
	{
		if( !Enabled ){
			return;
		}
		_group.RefreshSelection( this );
	}
}
