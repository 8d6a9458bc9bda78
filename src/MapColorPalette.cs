/*
 * Holds inspector-set colors for the map interface and maps faction relations and metro-line tags
 * onto them. GetRelationColor tests four relation values one by one, using RelationInterfaceColor.
 * The two squad getters compare relations by their enum order and read their own color sets. Metro
 * lines use two parallel lists, where a tag's index selects its color.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Цвет интерфейса
/// </summary>
public class MapColorPalette : MonoBehaviour {

	[Serializable]
	public class FactionColor{
		public Faction Faction;
		public Color Color;
	}

	[Serializable]
	public class InterfaceColor
	{
		public Color ResourcePositive;
		public Color ResourceNegative;
	}

	[Serializable]
	public class RelationColor
	{
		public Color WarRelation;
		public Color BadRelation;
		public Color NeutralRelation;
		public Color GoodRelation;
		public Color ExcelentRelation;
		public Color FreindRelation;
		public Color OwnerColor;
		public float  SquadAlphaColor = 1.0f;
	}

	[Serializable]
	public class SquadRelationColorInfo{
		public Color Owner;
		public Color Normal;
		public Color War;
	}

	[Serializable]
	public class SquadMenuColor{
		public Color IndicatorCanMoveColor;
		public Color IndicatorNoMoveColor;
	}

	[Serializable]
	public class MetroLineColors
	{
		/// <summary>
		/// Entries line up with Colors by index and must be stored in lowercase, because lookups
		/// lowercase the tag.
		/// </summary>
		public List<string> tags;
		public List<Color> Colors;
	}

	public SquadMenuColor SquadMenuColors;
	public InterfaceColor InterfaceColors;
	public RelationColor RelationColors;
	public RelationColor RelationInterfaceColor;
	public List<FactionColor> FactionColors;

	public SquadRelationColorInfo SquadRelationColor;
	public SquadRelationColorInfo SquadMapIndicatorColor;

	public MetroLineColors LineColors;

	public Color GetRelationColor( FactionRelation factionRelation )
	{
		if( factionRelation == FactionRelation.Enemy )
			return RelationInterfaceColor.WarRelation;

		if( factionRelation == FactionRelation.Neutral )
			return RelationInterfaceColor.NeutralRelation;

		if( factionRelation == FactionRelation.Good )
			return RelationInterfaceColor.GoodRelation;

		if( factionRelation == FactionRelation.Friend )
			return RelationInterfaceColor.FreindRelation;

		// Any relation not tested above, Owner included, falls through to OwnerColor.
		return RelationInterfaceColor.OwnerColor;
	}

	public Color GetSquadRelationColor( FactionRelation factionRelation )
	{
		// This relies on enum order: Owner and above gives Owner, values strictly above Enemy give
		// Normal, and Enemy or below gives War.
		if( factionRelation >= FactionRelation.Owner )
			return SquadRelationColor.Owner;

		if( factionRelation > FactionRelation.Enemy )
			return SquadRelationColor.Normal;

		return SquadRelationColor.War;
	}

	public Color GetSquadMapIndicatorColor( FactionRelation factionRelation )
	{
		if( factionRelation >= FactionRelation.Owner )
			return SquadMapIndicatorColor.Owner;

		if( factionRelation > FactionRelation.Enemy )
			return SquadMapIndicatorColor.Normal;

		return SquadMapIndicatorColor.War;
	}

	public Color GetMetroLineColor( string colorTag )
	{
		// A tag that is unknown, or whose index runs past the Colors list, returns magenta.
		var index = LineColors.tags.IndexOf( colorTag.ToLower() );
		if( index >= 0 && index < LineColors.Colors.Count ){
			return LineColors.Colors[index];
		}
		return Color.magenta;
	}
}
