/*
 * Pooled station icon. Initialize caches its tk2dUIItem, names the GameObject from a shared
 * constant and returns the item. StationIconData pairs a settle status with a sprite for the
 * inspector.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

public class StationIconView : PoolComponent
{
    tk2dUIItem _tk2dUiItem;

    public string RadialIconName { get { return Constants.StationIconNamePart; } }

    public tk2dUIItem Initialize()
    {
        _tk2dUiItem = GetComponent<tk2dUIItem>();

        name = RadialIconName;

        return GetComponent<tk2dUIItem>();
    }

    public override void OnPoolInitialization()
    {
        
    }

    public override void OnPoolActivation()
    {
        
    }

    public override void OnPoolDeactivation()
    {
        
    }
}

[Serializable]
public class StationIconData
{
    public SettleStatus SettleStatus;
    public tk2dSprite Sprite;
}
