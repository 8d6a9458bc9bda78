/*
 * A tab that shows an ability's icon, tinted with the palette colour found for that ability. When
 * its toggle turns on, it raises OnSelected with itself. Initialize sets Ability and must run
 * before anything reads it.
 */
using System;
using UnityEngine;

[RequireComponent(typeof (UIToggle))]
public class TabAbilityToggle : MonoBehaviour
{
    public event Action<TabAbilityToggle> OnSelected;

    [SerializeField]
    private UISprite _icon;

    private UIToggle _toggle;

    public bool Selected
    {
        get
        {
            // The UIToggle is looked up on first read and then cached, so Selected works whenever
            // it is first asked. RequireComponent keeps a UIToggle on the object.
            if (_toggle == null)
            {
                _toggle = GetComponent<UIToggle>();
            }

            return _toggle.value;
        }
    }

    public UIAbilityInfo Ability
    {
        get;
        private set;
    }

    public void Initialize(UIAbilityInfo context)
    {
       Ability = context;

       var color = ColorPalet.Instance.AbilityIconColors.SearchForType(context.Ability);
       _icon.spriteName = context.Ability.Icon;
       _icon.color = color;
    }

    public void ToggleChanged()
    {
        // Turning a tab off raises nothing; only a switch to on notifies listeners.
        if (Selected && OnSelected != null)
        {
            OnSelected.Invoke(this);
        }
    }
}
