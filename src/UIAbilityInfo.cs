/*
 * Pairs an ability with a level requirement; the empty constructor leaves Ability null and
 * LevelReq zero.
 */
using UnityEngine;

public class UIAbilityInfo {

    public AbilityInfo Ability;
    public int LevelReq;

    public UIAbilityInfo()
    {
        
    }

    public UIAbilityInfo(AbilityInfo ability, int req)
    {
        Ability = ability;
        LevelReq = req;
    }

}
