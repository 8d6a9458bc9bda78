/*
 * Holds a plain serializable ability record with public fields, along with BaseEffect, which rolls
 * one damage value and spreads it into a list, and BasePostEffect, a named chance. GetDamageByLvl
 * treats effects as one entry per level and delegates to that entry's GetDamageValues.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AbilityOriginalData
{
    public enum Target
    {
        ally,
        enemy,
    }

    public string systemName;
    public Target target;
    public int charges;
    public int rechargeTime;
    public int range;
    public List<BaseEffect> effects;
    public List<int> shots;
    public List<float> accuracy;
    public List<BasePostEffect> postEffects;
    public List<string> visualShotsEffects;
    public List<string> visualTraceEffects;
    public string visualHitEffect;
    public string animationName;

    public string Name { get { return systemName; } }

    public List<int> GetDamageByLvl(int lvl)
    {
        // A level past the last effect returns an empty list, while a negative level throws.
        if (lvl < effects.Count)
        {
            return effects[lvl].GetDamageValues();
        }
        else
        {
            return new List<int>();
        }
    }
}

public class BaseEffect
{
    public enum DamageType
    {
        health
    }

    public enum Spreading
    {
        point, line, splash
    }

    public DamageType damageType;
    public Spreading spreading;
    public int minValue;
    public int maxValue;
    public int fading;

    public List<int> GetDamageValues()
    {
        // Equal bounds skip the random roll. With a value of 10 and fading 2, point yields [10],
        // line yields [10, 8], and splash yields nine entries [10, 10, 8, 6, 4, 2, 0, -2, -4].
        // Splash repeats the base value because its loop starts at i = 0, and nothing clamps
        // values below zero.
        int value = minValue == maxValue ? maxValue : RuntimeVariables.RandomInteger(minValue, maxValue);
        List<int> result = new List<int>();

        switch (spreading)
        {
            case Spreading.point:
                result.Add(value);
                return result;
            case Spreading.line:
                result.Add(value);
                result.Add(value - fading);
                return result;
            case Spreading.splash:
                result.Add(value);
                for (int i = 0; i < 8; ++i)
                {
                    result.Add(value - i * fading);
                }
                return result;
            default:
                return result;
        }
    }
}

public class BasePostEffect
{
    public string systemName;
    public float chance;

}
