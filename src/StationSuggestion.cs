/*
 * Describes how stations are chosen: by Any, Tag, names, closeness or faction pair. Init draws
 * RandomCount names from Names into RandomizedNames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

public class StationSuggestion : IListSuggestion, IAnySuggestion, ITagSuggestion, IRandomSuggestion
{
	public bool Any { get; set; }
	public int RandomCount { get; set; }
	public string Tag { get; set; }
	public List<string> Names { get; set; }

	public List<string> RandomizedNames { get; set; }

	/// <summary>
	/// Choose closest station
	/// </summary>
	public bool Closest { get; set; }

	/// <summary>
	/// Station is in faction A
	/// </summary>
	public Faction FactionFrom { get; set; }

	/// <summary>
	/// Station is in faction B
	/// </summary>
	public Faction FactionTo { get; set; }

	/// <summary>
	/// Does nothing when RandomCount is zero or negative, leaving RandomizedNames as it was. When
	/// RandomCount is at least Names.Count, RandomizedNames refers to the same list as Names. Names
	/// must be non-null whenever RandomCount is positive.
	/// </summary>
	public void Init()
	{
		if (RandomCount > 0) {
			if (RandomCount >= Names.Count){
				RandomizedNames = Names;
			} else {
				string nextName;
				List<string> random = new List<string> ();
				for (int i = 0; i < RandomCount; i++) {
					// Redraws while the name is already chosen and some value in Names is still
					// unchosen. With Names = [A, A, A] and RandomCount 2, nothing is unchosen
					// after the first A, so the result is [A, A].
					do {
						nextName = Names [RuntimeVariables.RandomInteger (0, Names.Count)];
					} while (random.Any (x => x == nextName) && Names.Any (x => random.All (y => y != x)));
					random.Add (nextName);
				}
				RandomizedNames = random;
			}
		}
	}


}
