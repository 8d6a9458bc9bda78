/*
 * Keeps a health bar widget in the UI layer positioned over a unit and updated from its combat
 * events. Initialize creates an anchor above the unit, adds the widget under the tagged UI parent
 * and subscribes to the unit's damage callback. The bar becomes active only if every piece is
 * found, and Update then projects the anchor from the battle camera into UI space each frame. Buff
 * and debuff counters, driven by ability add and remove calls, decide which effect markers the
 * widget shows. The remaining methods forward preview, selection and cover state to the widget and
 * assume Initialize succeeded.
 */
using System.Collections;
using BattleCore;
using UnityEngine;

/// <summary>
/// Класс, описывающий состояние прогресс бара, который располагается над головой юнита.
/// Включает в себя его жизни и дополнительные отметки о эффектах, которые вешались на него.
/// </summary>
public class StatusBarController : MonoBehaviour
{
    [SerializeField]
    private UnitStatusBar _unitStatusBarPrefab;

    [SerializeField]
    private float _barheightOffset = 2f;

    private UnitStatusBar _unitStatusBar;
    private Transform _barPositionTransform;

    private Camera _uiCamera;
    private Camera _gameCamera;

    private UnitData _unit;
    private UnitCombatController _unitCombatController;

    private bool _active;

    private int buffCounter;
    private int debuffCounter;

    public void Initialize(UnitCombatController unitCombatController)
    {
        // The anchor is a child of the unit at a local height offset, so its world position tracks
        // the unit without further updates.
        _barPositionTransform = new GameObject().transform;
        _barPositionTransform.parent = transform;
        _barPositionTransform.localPosition = Vector3.up * _barheightOffset;

        if (unitCombatController != null)
        {
            _unitCombatController = unitCombatController;
            GameObject statusBarsParent = GameObject.FindGameObjectWithTag("StatusBarsUIParent");
            GameObject instance = NGUITools.AddChild(statusBarsParent, _unitStatusBarPrefab.gameObject);
            _unitStatusBar = instance.GetComponent<UnitStatusBar>();
            _uiCamera = BattleCore.BattleCore.UiCamera.GetComponent<Camera>();
            _gameCamera = BattleCore.BattleCore.BattleCamera;

            // If any lookup failed the bar stays inactive and Update never moves it, even though
            // the widget instance has already been created.
            if (_unitStatusBar != null && _uiCamera != null && _gameCamera != null && _barPositionTransform != null)
            {
                _unit = unitCombatController.Data;
                // The card style is chosen by substring of the unit's name; a name containing both
                // "silver" and "gold" ends with card 2 because that check runs second.
                if (_unit.Name.Contains("silver"))
                    _unitStatusBar.SetCard(1);
                if (_unit.Name.Contains("gold"))
                    _unitStatusBar.SetCard(2);
                // Adds this handler to the controller's Action field; nothing in this class
                // removes it.
                unitCombatController.OnDamageResieved += OnHealthChange;
                _unitStatusBar.SetPreviewStatus(false);
                _unitStatusBar.SetHealthBar(_unit.Health, _unit.MaxHealth, true);
                _active = true;
            }
        }
    }

    public void ShowDamage(float minDamage, float maxDamage, int hitCount, float probability)
    {
        _unitStatusBar.SetPreviewStatus(true);
        _unitStatusBar.ShowDamage(minDamage, maxDamage, _unit.Health, _unit.MaxHealth, hitCount, probability);
    }

    public void HideDamage()
    {
        _unitStatusBar.HideDamage(_unit.Health, _unit.MaxHealth);
    }

    public void SetSelected(bool isSelected)
    {
        _unitStatusBar.SetPreviewStatus(isSelected);
    }

    // Обновляет положения бара приявязке к юниту
    public void UpdateBarPosition()
    {
        // The anchor is projected to viewport coordinates by the battle camera and back to world
        // space by the UI camera; z is zeroed to keep the widget on the UI plane.
        var viewportPosition = _gameCamera.WorldToViewportPoint(_barPositionTransform.position);
        var barWorldPosition = _uiCamera.ViewportToWorldPoint(viewportPosition);
        barWorldPosition.z = 0;
        _unitStatusBar.transform.position = barWorldPosition;
    }

    // Функция обратного вызова на иземенения жизни юнита,
    // изменяет значение шкалы жизни
    public void OnHealthChange(float damage)
    {
        // Once the unit is dead, _active goes false so Update stops moving the bar, and the widget
        // object is destroyed.
        if (_unit.IsAlive)
        {
            _unitStatusBar.TakeDamage(Ability.megarealdamage, _unit.Health, _unit.MaxHealth);
        }
        else
        {
            _active = false;
            if (_unitStatusBar != null && _unitStatusBar.gameObject != null)
            {
                NGUITools.Destroy(_unitStatusBar.gameObject);
            }
        }
    }

    public IEnumerator ApplyDamage()
    {
        if (_unitStatusBar != null)
        {
            // Holds the caller while the battle camera is in action mode, then waits the bar's
            // fixed pre-wait time; with no widget it finishes at once.
            while (BattleCamera.Instance != null && BattleCamera.Instance.IsInActionMode)
            {
                yield return null;
            }
            yield return new WaitForSeconds(UnitStatusBar.PreWaitimgTime);
        }
    }

    public void SetCoverStatus(bool isCovered)
    {
        _unitStatusBar.SetCoverStatus(isCovered);
    }

    public void AddPostEffect(Ability ability)
    {
        if (IsVisible(ability))
        {
            // An ability counts as a buff when its initiator stands on this unit's side, otherwise
            // as a debuff; abilities flagged Raw are not counted.
            if (IsPositive(ability))
                buffCounter++;
            else
                debuffCounter++;

            _unitStatusBar.RefreshBuffIndicator(buffCounter > 0, debuffCounter > 0);
        }
             
    }

    public void RemovePostEffect(Ability ability)
    {
        if (IsVisible(ability))
        {
            if (IsPositive(ability))
                buffCounter--;
            else
                debuffCounter--;

            // Counts are floored at zero: with no buffs counted, a removal leaves 0 rather than
            // -1, so the next addition makes it 1 and the marker shows again.
            if(debuffCounter < 0)
                debuffCounter = 0;
            if(buffCounter < 0)
                buffCounter = 0;

            _unitStatusBar.RefreshBuffIndicator(buffCounter > 0, debuffCounter > 0);
        }
    }

    public bool IsPositive(Ability ability)
    {
        return ability.Initiator.Side == _unitCombatController.Side;
    }

    public bool IsVisible(Ability ability)
    {
        // Raw comes from UnitCombatController.AddAbility's raw argument, so the abilities a unit
        // starts with are kept out of the markers.
        return !ability.Info.Raw;
    }

    public void Update()
    {
        if (_active)
        {
            UpdateBarPosition();
        }
    }
}
