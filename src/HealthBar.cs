using UnityEngine;

/// <summary>
/// A unit's health on its portrait: a bar filled by the share of health left, and that share in
/// percent.
/// </summary>
public class HealthBar : MonoBehaviour
{
    [SerializeField]
    private UISprite _bar;

    [SerializeField]
    private UILabel _label;

    /// <summary>The share of health left, from 0 to 1; more counts as full.</summary>
    public void SetHealth(float health)
    {
        health = Mathf.Clamp01(health);
        _bar.fillAmount = health;
        _label.text = Mathf.CeilToInt(health * 100) + "%";
    }
}
