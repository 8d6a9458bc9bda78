/*
 * Holds an Any flag and a Names list; Init does nothing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class SquadSuggestion : IListSuggestion, IAnySuggestion
{
	public bool Any { get; set; }
	public List<string> Names { get; set; }

	public void Init ()
	{

	}
}
