/*
 * Keeps a list of named integer variables. GetValue and SetValue go through SearchForValue, which
 * adds a zero-valued entry for an unknown key, so GetValue on a new key returns 0 and records that
 * key; HasValue never adds an entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

public class LocalDataContext
{
	public List<LocalDataContainer> Variables { get; set;}

	public LocalDataContext ()
	{
		Variables = new List<LocalDataContainer> ();
	} 

	public bool HasValue(string key)
	{
		return Variables.Any (x => x.Key == key);
	}

	public int GetValue(string key)
	{
		LocalDataContainer target = SearchForValue (key);
		return target.Value;
	}

	public void SetValue(string key, int nextValue)
	{
		LocalDataContainer target = SearchForValue (key);
		target.Value = nextValue;
	}
	
	private LocalDataContainer SearchForValue(string key)
	{
		// Keys are compared with ordinal, case-sensitive equality, and if the list holds duplicate
		// keys the first match wins.
		LocalDataContainer target = Variables.FirstOrDefault (x => x.Key == key);

		// Value needed to be initialized in depth of sequence execution
		if (target == null) {

			target = new LocalDataContainer () {
				Key = key,
				Value = 0
			};

			Variables.Add (target);

		}

		return target;
	}

	public class LocalDataContainer
	{
		public string Key { get; set; }
		public int Value { get; set; }
	}
}
