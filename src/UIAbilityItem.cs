/*
 * Shows one ability icon as a selectable entry. PushContext enables the required UISelector, joins
 * it to a selection group and sets the icon; MakeEmpty turns selection off and hides the icon by
 * setting its alpha to zero.
 */
using UnityEngine;

[RequireComponent(typeof(UISelector))]
public class UIAbilityItem : MonoBehaviour {

    [SerializeField]
    private UISprite _icon;

    public UIAbilityInfo Context { get; private set; }
    public UISelector Selector { get; private set; }

    public void Awake()
    {
        Selector = GetComponent<UISelector>();
    }

    public void PushContext(UIAbilityInfo context, SelectionGroup selectionGroup)
    {
        Context = context;

        Selector.Enabled = true;
        Selector.PushSelectionGroup(selectionGroup);

        _icon.spriteName = context.Ability.Icon;

        // A level requirement of zero tints the icon by ability type; any other value uses the
        // disabled slot colour.
        if (context.LevelReq == 0)
        {
            _icon.color = ColorPalet.Instance.AbilityIconColors.SearchForType(context.Ability);
        }
        else
        {
            _icon.color = ColorPalet.Instance.JournalColors.DisabledBuildingSlot;
        }
    }

    public void MakeEmpty()
    {
        Selector.Enabled = false;
        _icon.alpha = 0;
    }

}
