/*
 * Shows the icon and backing color for a squad, or for a bare squad name. Either Initialize
 * overload stores its input and calls Refresh. Refresh picks the sprite from the name first and
 * from the owning player after that. Clear drops both values.
 */
using Lib;
using UnityEngine;

public class SquadIcon : ControlledUIObject
{
	private const string GarissonIconName = "icon-player-squad-guard";

	[SerializeField]
	private UISprite _squadIcon;

	[SerializeField]
	private UISprite _squadBack;

	[SerializeField]
	private Color _garissonColor;

	private Squad _squad;
	private SquadName _squadName;

	#region Interface

	public UISprite Sprite
	{
		get { return _squadIcon; }
	}

	public Squad Squad
	{
		get { return _squad; }
	}

	public SquadName SquadName
	{
		get { return _squadName; }
	}

	#endregion

	#region Programm interface

	public void Initialize(Squad squad)
	{
		_squad = squad;
		_squadName = _squad.SquadName;
		Refresh();
	}

	/// <summary>
	/// _squad is left as it was, so a squad from an earlier Initialize still decides the backing
	/// color.
	/// </summary>
	public void Initialize(SquadName squadName)
	{
		_squadName = squadName;
		Refresh();
	}

	public void Refresh()
	{
		// The name icon takes priority. With no name, a human player's squad gets the garrison
		// icon and any other squad gets its faction icon. With neither a name nor a squad, the
		// sprite is not changed.
		if (_squadName != SquadName.None)
			_squadIcon.spriteName = GlobalSettings.CreateSquadNameIconName(_squadName);
		else
		if (_squad != null && _squad.Player.IsHuman)
			_squadIcon.spriteName = GarissonIconName;
		else
		if (_squad != null)
			_squadIcon.spriteName = GlobalSettings.CreateSquadFactionIconName(_squad.Player.Faction);

		// A name without a squad yet and the Normal squad type keep a white backing. Every other
		// type takes the serialized garrison color.
		if (_squadBack != null)
		{
			if (_squad == null || _squad.SquadType == SquadType.Normal)
				_squadBack.color = Color.white;
			else
				_squadBack.color = _garissonColor;
		}
	}

	public override void Clear()
	{
		base.Clear();
		_squad = null;
		// None sends any later Refresh to the squad-based branches.
		_squadName = SquadName.None;
	}

	#endregion
}
