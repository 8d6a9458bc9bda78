/*
 * Scene-side view of a battle unit. `Spawn` binds a `UnitCombatController`, pulls the unit's model
 * from the pool under this transform, gives it a material, and collects the model's controllers
 * and named bind points. It also creates a GUI popup transform under the UI camera, which `Update`
 * moves each frame to follow the unit on screen. Selection markers are pooled objects kept in two
 * slots, one for the current unit and one for other selections. Methods that read `UnitController`
 * (`ShowAffectorEffects`, `DecreaseAffectors`, `PreLoadEffects`) depend on `Spawn` having run
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class UnitView : MonoBehaviour
{
    #region Fields

    private GameObject _onDamageRecievedEffect;
    /// <summary>
    /// One slot for the current-unit selection marker and one for other selections; each holds a
    /// pooled instance that is returned to the pool on deselect.
    /// </summary>
    private Dictionary<Ability, GameObject> _auraPlaceholders;

    private bool _isSelected;
    private UnitSelection _selection;
    private UnitSelection _activeUnitSelection;

    private GameObject _temporaryStun;

    #endregion

    #region Properties

    public UnitCombatController UnitController { get; private set; }

    public Transform EffectsPopupTransform { get; private set; }
    public Transform BloodTransform { get; private set; }
    public Transform PopupTransform { get; private set; }
    public Transform DamageRecieverTransform { get; private set; }
    public Transform GUIPopupTransform { get; private set; }

    public IEnumerable<Transform> AttackTransforms { get; private set; }
    public IEnumerable<Transform> ThrowTransforms { get; private set; }
    public IEnumerable<Transform> HeadTransforms { get; private set; }

    public SpawnController SpawnController { get; private set; }
    public AnimationController AnimationController { get; private set; }
    public StatusBarController StatusBarController { get; private set; }
    public AuraController AuraController { get; private set; }

    public bool IsSelected
    {
        get
        {
            return _isSelected;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Any bind point other than `DamageReceiver` and `Popup` falls back to the unit's own root
    /// transform.
    /// </summary>
    public Transform ExtractBindTransform(UnitBindPoint point)
    {
        switch (point)
        {
            case UnitBindPoint.DamageReceiver:
                return DamageRecieverTransform;
            case UnitBindPoint.Popup:
                return EffectsPopupTransform;
            default:
                return transform;
        }
    }

    /// <summary>
    /// Sets up the view from components on this object rather than on a spawned model, then assigns
    /// the default material and runs the animation controller's pool-activation step.
    /// </summary>
    public void ColdInitialize()
    {
        SpawnController = GetComponent<SpawnController>();
        AnimationController = GetComponent<AnimationController>();
        StatusBarController = GetComponent<StatusBarController>();
        AuraController = GetComponentInChildren<AuraController>();

        DamageRecieverTransform = transform.Search("DamageReciever");
        BloodTransform = transform.Search("Blood") ?? DamageRecieverTransform;
        PopupTransform = transform.Search("Popup");

        AttackTransforms = transform.SearchAll("attack");
        ThrowTransforms = transform.SearchAll("throw") ?? AttackTransforms;
        HeadTransforms = transform.SearchAll("headpoint") ?? AttackTransforms;

        // An extra anchor 2.2 units above the root, used for popups that need a fixed spot over
        // the unit.
        var go = new GameObject("EffectsPopupTransform");
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.up * 2.2f;
        EffectsPopupTransform = go.transform;

        var mAssigner = GetComponent<MaterialAssigner>();
        mAssigner.AssignDefaultMaterial();

        AnimationController.OnPoolActivation();
    }

    public void Spawn(UnitCombatController unit)
    {
        UnitController = unit;

        var prefab = ResourceLoader.LoadOriginal(OriginalType.Units, unit.Data.UnitOriginalData.ModelName);
        var model = Pool.Pull(prefab, transform);

        var mAssigner = model.GetComponent<MaterialAssigner>();
        // Picks the texture variant from the unit's name: 0 by default, 2 for "gold" and 1 for
        // "silver". Silver is checked last, so a name containing both words gets 1.
        int textureNumber = 0;

        if (unit.Data.Name.Contains("gold"))
        {
            textureNumber = 2;
        }

        if (unit.Data.Name.Contains("silver"))
        {
            textureNumber = 1;
        }

        var material = ResourceLoader.LoadMaterial(MaterialType.Units, unit.Data.UnitOriginalData.TextureName, textureNumber);
        mAssigner.AssignMaterial(material);

        SpawnController = model.GetComponent<SpawnController>();
        AnimationController = model.GetComponent<AnimationController>();
        StatusBarController = model.GetComponent<StatusBarController>();
        AuraController = model.GetComponentInChildren<AuraController>();

        if (StatusBarController != null)
        {
            StatusBarController.Initialize(unit);
        }

        if (AuraController != null)
        {
            AuraController.Initialize(unit);
        }

        DamageRecieverTransform = model.transform.Search("DamageReciever");
        BloodTransform = model.transform.Search("Blood") ?? DamageRecieverTransform;
        PopupTransform = model.transform.Search("Popup");

        AttackTransforms = model.transform.SearchAll("attack");
        ThrowTransforms = model.transform.SearchAll("throw") ?? AttackTransforms;
        HeadTransforms = model.transform.SearchAll("headpoint") ?? AttackTransforms;

        // This anchor sits under the UI camera, not under the unit; `Update` keeps it positioned
        // over `PopupTransform`.
        GUIPopupTransform = NGUITools.AddChild(BattleCore.BattleCore.UiCamera.gameObject).transform;
        GUIPopupTransform.gameObject.layer = LayerMask.NameToLayer("2D");
        GUIPopupTransform.name = name + "_guiTransform";

        var go = new GameObject("EffectsPopupTransform");
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.up * 2.2f;
        EffectsPopupTransform = go.transform;

        // Must run after `UnitController` is assigned, because it reads the unit's data.
        PreLoadEffects();
    }

    public IEnumerator RecieveDamage(bool isSplash, bool playAnimation)
    {
        // A splash hit uses the splash animation only when the model has one; otherwise it falls
        // back to the normal damage animation.
        var animationToPlay = isSplash
                                  ? (AnimationController.HasAnimation(UnitAnimationType.DamageSplash)
                                         ? UnitAnimationType.DamageSplash
                                         : UnitAnimationType.DamageNormal)
                                  : UnitAnimationType.DamageNormal;
        if (playAnimation)
        {
            AnimationController.PlayAnimation(animationToPlay, 1.0f);
        }

        if (_onDamageRecievedEffect != null)
        {
            var effect = Pool.Instantiate(_onDamageRecievedEffect, null);
            effect.transform.position = BloodTransform.position;
        }

        // When an animation plays, the caller waits for its full length; otherwise the routine
        // ends at once.
        if (playAnimation)
        {
            yield return new WaitForSeconds(AnimationController.AnimationLength(animationToPlay));
        }
    }

    public IEnumerable<Transform> ExtractAttackTransforms(AttackTransformPoint point)
    {
        switch (point)
        {
            case AttackTransformPoint.Attack:
                return AttackTransforms;
            case AttackTransformPoint.Head:
                return HeadTransforms;
            case AttackTransformPoint.Throw:
                return ThrowTransforms;
            default:
                return AttackTransforms;
        }
    }

    public void ResetAuras()
    {
        if (AuraController != null)
        {
            AuraController.ResetAura();
        }
    }

    /// <summary>
    /// A `Current` selection clears both slots and replaces the active marker. Other types clear
    /// only `_selection`, so the current-unit marker stays. `IsSelected` becomes true only for
    /// `PossibleTarget`.
    /// </summary>
    public IEnumerator Select(SelectionType type, GameObject selectionPrefab)
    {
        InstantDeselect(type == SelectionType.Current);

        if (type == SelectionType.PossibleTarget)
        {
            _isSelected = true;
        }
        else
        {
            _isSelected = false;
        }

        UnitSelection selectionInstance = Pool.Pull(selectionPrefab, transform).GetComponent<UnitSelection>();
        // The marker starts at zero scale; the routine then waits for the marker's `Show` to
        // finish.
        selectionInstance.transform.localScale = Vector3.zero;

        if (type == SelectionType.Current)
        {
            _activeUnitSelection = selectionInstance;
        }
        else
        {
            _selection = selectionInstance;
        }

        yield return StartCoroutine(selectionInstance.Show());
    }

    /// <summary>
    /// Safe to call repeatedly: the stun object is created only when none exists and destroyed only
    /// when one does. It is instantiated directly, not pooled, so it is destroyed rather than
    /// returned.
    /// </summary>
    public void SetStunStatus(bool showStun)
    {
        if (showStun && _temporaryStun == null)
        {
            var stun = ResourceLoader.LoadOriginal(EffectType.Other, "StunEffect");
            _temporaryStun = Instantiate(stun);

            _temporaryStun.transform.parent = transform;
            _temporaryStun.transform.position = PopupTransform.position;
        }
        else if (!showStun && _temporaryStun != null)
        {
            Destroy(_temporaryStun.gameObject);

            _temporaryStun = null;
        }
    }

    public void ShowAffectorEffects()
    {
        // Only affectors with charges left, or with infinite charges, and a non-empty
        // `VisualShoot` produce an effect and a popup.
        var affectors = UnitController.Affectors.Where(x => (x.ChargesLeft > 0 || x.InfiniteCharges) &&
                                                !string.IsNullOrEmpty(x.Info.VisualShoot));
        foreach (var affector in affectors)
        {
            Debug.LogWarning("stun effect?!");
            var vEffect = ResourceLoader.LoadOriginal(EffectType.Attack, "StunOnce");
            var vEffectInstance = Pool.Instantiate(vEffect, transform);
            vEffectInstance.transform.position = PopupTransform.position;

            // The popup uses the positive colour when the initiator and the owner are on the same
            // side, and the negative colour otherwise.
            Color popupColor = affector.Initiator.Side == affector.Owner.Side ? ColorPalet.Instance.PopupTextColors.PositiveEffects : ColorPalet.Instance.PopupTextColors.NegativeEffect;
            StartCoroutine(PopupManager.Instance.PopupString(GlobalSettings.Localization[affector.Info.OriginalData.LocalizationKey], GUIPopupTransform, popupColor));
        }
    }

    public void DecreaseAffectors()
    {
        // Infinite affectors are excluded, so only finite charges are spent.
        var affectors = UnitController.Affectors.Where(x => x.ChargesLeft > 0 && !x.InfiniteCharges);
        foreach (Ability ability in affectors)
        {
            ability.DecreaseCharges();
        }
    }

    /// <summary>
    /// `full` also removes the current-unit marker; the other-selection marker is always removed.
    /// </summary>
    public void InstantDeselect(bool full)
    {
        _isSelected = false;
        if (full && _activeUnitSelection != null)
        {
            Pool.ReturnToPool(_activeUnitSelection.gameObject);

            _activeUnitSelection = null;
        }
        if (_selection != null)
        {
            Pool.ReturnToPool(_selection.gameObject);

            _selection = null;
        }
    }

    /// <summary>
    /// Starts each marker's `Hide` routine through `ResponseCoroutine`, then returns the markers to
    /// the pool and clears their slots.
    /// </summary>
    public IEnumerator Deselect(bool full)
    {
        _isSelected = false;
        Response response = new Response();

        if (full && _activeUnitSelection != null)
        {
            var child = this.ResponseCoroutine(_activeUnitSelection.Hide());
            response.Childs.Add(child);
        }
        if (_selection != null)
        {
            var child = this.ResponseCoroutine(_selection.Hide());
            response.Childs.Add(child);
        }

        response.IsDone = true;
        while (!response.IsDone)
        {
            yield return null;
        }

        if (full && _activeUnitSelection != null)
        {
            Pool.ReturnToPool(_activeUnitSelection.gameObject);

            _activeUnitSelection = null;
        }
        if (_selection != null)
        {
            Pool.ReturnToPool(_selection.gameObject);

            _selection = null;
        }
    }

    #endregion

    #region Monobehaviour events

    private void Update()
    {
        if (GUIPopupTransform != null && PopupTransform != null)
        {
            // Projects the world point through the battle camera's viewport into the UI camera's
            // world space. Setting z to 0 keeps the anchor on the UI plane.
            var viewportPosition = BattleCore.BattleCore.BattleCamera.WorldToViewportPoint(PopupTransform.position);
            var guiPosition = BattleCore.BattleCore.UiCamera.GetComponent<Camera>().ViewportToWorldPoint(viewportPosition);
            guiPosition.z = 0;
            GUIPopupTransform.position = guiPosition;
        }
    }

    #endregion

    #region Service methods

    private void PreLoadEffects()
    {
        ResourceLoader.LoadOriginal(EffectType.Other, "StunEffect");

        // An empty `TakeDamageEffect` uses the default effect. "none", in any case and with spaces
        // trimmed, leaves `_onDamageRecievedEffect` null, so `RecieveDamage` spawns no hit effect.
        var effect = string.IsNullOrEmpty(UnitController.Data.UnitOriginalData.TakeDamageEffect) ? Constants.DefaultDamageRecievedEffect : UnitController.Data.UnitOriginalData.TakeDamageEffect;
        if (!effect.Trim().ToLower().Equals("none"))
        {
            _onDamageRecievedEffect = ResourceLoader.LoadOriginal(EffectType.DamageRecieved, effect);
        }
    }

    #endregion
}
