/*
 * Drives a unit's health bar with a damage preview. SetHealthBar and SetFill size the health
 * sprite, and ShowDamage overlays the expected change with DamageBar. TakeDamage switches the bar
 * to its preview alpha for AfterWaitingTime seconds, and then Update restores it.
 * ApplyDamageRoutine and ResizeBar animate fill amounts and share _resizeInProgress and
 * _takingDamage, which StopBarChanges resets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UnitStatusBar : MonoBehaviour
{
	public Vector2 BarSize;

	public UISprite HealthBar;

	public UISprite DamageBar;

	public UISprite DamageOverAll;

	public UISprite GoldSprite;
	public UISprite SilverSprite;
	public UISprite NormalSprite;

	public UnityEngine.Transform IndicatorTransform;

	public float IndicatorDistance;

	public UnityEngine.GameObject CoverPicture;

	public Vector2 Alpha;

	[SerializeField]
	private GameObject _buffIcon;

	[SerializeField]
	private GameObject _debuffIcon;

	private GameObject _coverIcon;
	[SerializeField]
	private UIWidget _bar;
	public UILabel Label;
	private float _sumDamage;

	private bool _resizeInProgress;

	private bool _takingDamage;
	public static float PreWaitimgTime = 0.5f;
	public static float DamageApplyTime = 0.25f;
	public static float AfterWaitingTime = 2f;
	public float _afterDamageCounter;
	private bool _waitForDamage;
	public bool OnPreview
	{
		get;
		private set;
	}
	public void Awake()
	{
        HealthBar.color = ColorPalet.Instance.StatusBarColor.HpColor;
		DamageOverAll.color = ColorPalet.Instance.StatusBarColor.OverAllDamageBar;
		DamageBar.fillAmount = 0;
	}

	public void SetCard(int card)
	{
		// Card 1 shows silver and card 2 shows gold. Any other value only hides the normal sprite.
		NormalSprite.gameObject.SetActive(false);
		if (card == 1)
		{
			SilverSprite.gameObject.SetActive(true);
		}
		if (card == 2)
		{
			GoldSprite.gameObject.SetActive(true);
		}
	}

	public void SetCoverStatus(bool isCovered)
	{
		if (isCovered)
		{
			if (_coverIcon == null)
			{
				// The cover icon is created once and then reused, and its depth follows the health
				// bar.
				_coverIcon = NGUITools.AddChild(this.gameObject, CoverPicture);
				var debuffIcon = _coverIcon.GetComponent<DebuffIcon>();
				debuffIcon.Icon.depth = HealthBar.depth;
			}
		}
		else
		{
			if (_coverIcon != null)
			{
				NGUITools.Destroy(_coverIcon);
				_coverIcon = null;
			}
		}
		Repositionate();
	}

	public void RefreshBuffIndicator(bool hasBuff, bool hasDebuff)
	{
		if (_buffIcon != null)
		{
			_buffIcon.gameObject.SetActive(hasBuff);
		}
		if (_debuffIcon != null)
		{
			_debuffIcon.gameObject.SetActive(hasDebuff);
		}
	}

	public void Repositionate()
	{
		var indicators = new List<GameObject>();
		if (_coverIcon != null)
		{
			indicators.Add(_coverIcon);
		}

		for (int i = 0, c = indicators.Count; i < c; i++)
		{
			var icon = indicators[i];
			icon.transform.localPosition = IndicatorTransform.localPosition +
										   (Vector3.right * IndicatorDistance * i);
		}
	}

	public void SetHealthBar(float health, float maxHealth, bool changeText = true)
	{
		// While damage is being applied, the bars are left to the running routine and only the
		// label may change. The label is rewritten only when its text differs.
		if (!_takingDamage)
		{
			SetFill(HealthBar, health / maxHealth);
			DamageOverAll.fillAmount = 1 - HealthBar.fillAmount;
		}
        if (changeText && Label.text != health.ToString())
        {
            Label.text = health.ToString();
        }
	}

	private void StopBarChanges()
	{
		// Stops every coroutine on this component, so the flags those routines would have cleared
		// are reset here.
		StopAllCoroutines();
		_takingDamage = false;
		_resizeInProgress = false;
	}

	public void ShowDamage(float minDamage, float maxDamage, float health, float maxHealth, int hitCount, float probability)
	{
		OnPreview = true;
		if (_resizeInProgress || _takingDamage)
		{
			StopBarChanges();
		}
		DamageBar.alpha = 1;
		// The expected change is the mean of min and max, times the hit count, scaled for
		// multi-hit attacks by probability given as a percent. For example, 10 to 20 over 3 hits
		// at 50 gives 15 × 3 × 0.5 = 22.5. Values above 100 count as certain, and single hits
		// ignore probability.
		var avgDmg = ((minDamage + maxDamage) / 2) * hitCount;
		if (hitCount > 1)
		{
			probability = probability > 100 ? 1 : probability / 100;
			avgDmg *= probability;
		}
		// The health bar shows the lower value and DamageBar the higher one. For example, health
		// 50 of 100 with a change of -20 puts health at 30% and DamageBar at 50%.
		var start = avgDmg < 0 ? health + avgDmg : health;
		var end = avgDmg < 0 ? health : health + avgDmg;
		if (avgDmg >= 0)
		{
			DamageBar.color = ColorPalet.Instance.StatusBarColor.PositiveDamageColor;
		}
		else
		{
			DamageBar.color = ColorPalet.Instance.StatusBarColor.NegativeDamageColor;
		}
		SetFill(DamageBar, (end / maxHealth));
		SetHealthBar(start, maxHealth, false);
        OnPreview = false;
	}

	public void TakeDamage(float damage, float health, float maxHealth)
	{
		_waitForDamage = true;
		_afterDamageCounter = AfterWaitingTime;
		SetPreviewStatus(true);
		SetHealthBar(health, maxHealth, true);
	}

	private void SetFill(UISprite sprite, float fillAmount)
	{
		// Clamps to 0..1 and sets the width, not fillAmount. For example, 0.456 of a bar 100 wide
		// gives floor(45.6) = 45.
		fillAmount = (fillAmount < 0) ? 0 : ((fillAmount > 1) ? 1 : fillAmount);
		var x = Mathf.FloorToInt(fillAmount*BarSize.x);
		sprite.SetDimensions(x, (int)BarSize.y);
	}

	public IEnumerator ApplyDamageRoutine(float health, float maxHealth)
	{
		DamageBar.alpha = 1;
		while (_resizeInProgress)
		{
			yield return null;
		}
		// Nothing animates when no damage is pending. A negative sum shrinks DamageBar down to the
		// health fill; otherwise the health fill grows to DamageBar.
		if (_sumDamage == 0)
		{
			yield break;
		}
		if (_sumDamage < 0)
		{
			DamageOverAll.fillAmount = 1 - HealthBar.fillAmount;
			yield return StartCoroutine(ResizeBar(DamageBar, HealthBar.fillAmount));
		}
		else
		{
			DamageOverAll.fillAmount = 1 - DamageBar.fillAmount;
			yield return StartCoroutine(ResizeBar(HealthBar, DamageBar.fillAmount));
		}
		DamageBar.alpha = 0;
		// The damage bar stays hidden for AfterWaitingTime before health is resynced.
		yield return new WaitForSeconds(AfterWaitingTime);
		_takingDamage = false;
		SetHealthBar(health, maxHealth, false);
	}

	public void HideDamage(float health, float maxHealth)
	{
		if (!_takingDamage)
		{
			DamageBar.alpha = 0;
			SetHealthBar(health, maxHealth, true);
		}
	}

	public void SetPreviewStatus(bool isPreview)
	{
		if (isPreview)
		{
			_bar.alpha = Alpha.x;
		}
		else
		{
			_bar.alpha = Alpha.y;
		}
	}

	public IEnumerator ResizeBar(UISprite sprite, float targetFillAmount)
	{
		_resizeInProgress = true;
		var start = sprite.fillAmount;
		var t = 0f;
		while (t < DamageApplyTime)
		{
			var nt = Mathf.Clamp01(t / DamageApplyTime);
			sprite.fillAmount = Mathf.Lerp(start, targetFillAmount, nt);
			yield return 0;
			t += tk2dUITime.deltaTime;
		}
		_sumDamage = 0;
		_resizeInProgress = false;
	}

	public void Update()
	{
		if (_waitForDamage)
		{
			// Counts down AfterWaitingTime from the last TakeDamage, and a new hit restarts it.
			if (_afterDamageCounter < 0)
			{
				SetPreviewStatus(false);
				_waitForDamage = false;
			}
			else
			{
				_afterDamageCounter -= Time.deltaTime;
			}
		}
	}
}
