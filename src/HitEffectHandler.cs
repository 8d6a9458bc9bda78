/*
 * Extends RootEffectHandler with the unit bind point it is configured for.
 */
using UnityEngine;

public class HitEffectHandler : RootEffectHandler
{
    [SerializeField] private UnitBindPoint _bindPoint;

    public UnitBindPoint BindPoint { get { return _bindPoint; } }
}
