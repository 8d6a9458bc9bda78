/*
 * Shows a faction's localized name and story in a scrollable page: Initialize fills both labels
 * from keys built for the faction, SetVisible shows or hides the container through its alpha, and
 * Cleanup blanks the labels.
 */
using UnityEngine;


public class UIPageFactionStory : UIPaperPage {

    [SerializeField]
    private UIWidget _container;
    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UILabel _storyLabel;
    [SerializeField]
    private UIScrollView _scrollView;



    public void SetVisible( bool isVisible ) {

        _container.alpha = isVisible ? 1 : 0;

    }

    public override void Cleanup() {
        _storyLabel.text = string.Empty;
        _titleLabel.text = string.Empty;
    }

    public void Initialize( Faction faction ) {

        _scrollView.ResetPosition();

        _titleLabel.text = GlobalSettings.Localization.LocalizeString( GlobalSettings.CreateFactionNameKey( faction ) );
        _storyLabel.text = GlobalSettings.Localization.LocalizeString( GlobalSettings.CreateFactionStoryKey( faction ) );

        // The scroll view is reset again after the labels change, so its position is worked out
        // against the new text rather than the old.
        _scrollView.ResetPosition();

    }
}
