/*
 * Holds faction-selection flags (Any, Playable, Human) and a Faction list; Init does nothing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class FactionSuggestion
{
	public bool Any { get; set; }
	public bool Playable { get; set; }
	public bool Human { get; set; }
	public List<Faction> Factions { get; set; }

	public void Init ()
	{

	}
}
