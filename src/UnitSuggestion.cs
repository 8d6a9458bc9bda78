/*
 * Selects units by Any, Tag or names; Init fills RandomizedNames using the same draw as
 * StationSuggestion.Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


public class UnitSuggestion : IListSuggestion, IAnySuggestion, ITagSuggestion, IRandomSuggestion
{
	public bool Any { get; set; }
	public int RandomCount { get; set; }
	public string Tag { get; set; }
	public List<string> Names { get; set; }

	public List<string> RandomizedNames { get; set; }

	/// <summary>
	/// For example, Names [A, B, C] with RandomCount 2 gives two different names in random order,
	/// while RandomCount 3 or more makes RandomizedNames the Names list itself.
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
