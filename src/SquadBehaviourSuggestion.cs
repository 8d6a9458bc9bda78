/*
 * Pairs target strings with SquadBehaviour values in a list, alongside an Any flag; Init does
 * nothing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class SquadBehaviourSuggestion
{
	public bool Any { get; set; }
	public List<SquadBehaviourDefinition> Behaviours { get; set; }

	public void Init()
	{

	}

	/// <summary>
	/// XmlType gives this nested type the XML type name BehaviourData instead of its class name.
	/// </summary>
	[XmlTypeAttribute("BehaviourData")]
	public class SquadBehaviourDefinition
	{
		public string Target { get; set; }
		public SquadBehaviour Behaviour { get; set; }
	}
}
