/*
 * Keeps a radio-style group of UISelectors, where selecting one enabled member clears all the
 * others. Disabled members are skipped entirely. SelectionChanged fires only when a member newly
 * becomes selected, or on demand through ForceRefreshSelection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SelectionGroup {

	List<UISelector> _selectors = new List<UISelector>();

	public Action<UISelector> SelectionChanged;

	public void RegisterSelector( UISelector selector )
	{
		if( !_selectors.Contains( selector ) ){
			_selectors.Add( selector );
		}
	}

	public void DeleteSelector( UISelector selector )
	{
		if( _selectors.Contains( selector ) ){
			_selectors.Remove( selector );
		}
	}

	public void RefreshSelection( UISelector selected )
	{
		if( !_selectors.Contains( selected ) ){
			return;
		}

		foreach( UISelector selector in _selectors.Where( x=>x.Enabled ) )
		{
			// Selecting a member that is already selected falls into the else branch. That leaves
			// every enabled member unselected and raises no event.
			if( selector == selected && selector.Selected == false ){
				selector.Selected = true;
				if( SelectionChanged != null ){
					SelectionChanged( selector );
				}
			} else {
				selector.Selected = false;
			}
		}
	}

	public void ForceRefreshSelection()
	{
		// This re-announces the first selected member, for example to update a listener that
		// subscribed late.
		var selected = _selectors.FirstOrDefault( x=>x.Selected );
		if( selected != null && SelectionChanged != null ){
			SelectionChanged( selected );
		}

	}
}
