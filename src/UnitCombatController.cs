/*
 * Ties a unit's data to its scene object and runs its battle actions as coroutines on that object.
 * The constructor builds the view, places the unit in an echelon and registers its starting
 * abilities. AddAbility and RemoveAbility keep the ability list, the unit data's list, the auras
 * and the status bar markers in step. Movement, damage and death run as coroutines started on the
 * view, and death is handed to the battle controller after the death animation. Hit checks roll
 * against accuracy, cover defence and evasion, and CalculateHitChance gives the matching
 * probability for display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BattleCore;
using UnityEngine;

/// <summary>
/// Юнит на сцене. Является связкой между ресурсом на сцене(View) и логическими данными (Controller)
/// </summary>
public class UnitCombatController
{
	public UnitData Data { get; private set; }
	public UnitView View { get; private set; }
	public UnitBattleSide Side { get; private set; }
    public int Echelon { get; private set; }

    public EchelonPosition EchelonPosition { get; set; }

    public Cover Cover { get; set; }

    public bool Covered { get {return Cover != null; }}

    public Ability BaseAbility { get; private set; }

    private List<Ability> _abilities = new List<Ability>();
    public List<Ability> Abilities { get { return _abilities; } }

    /// <summary>
    /// Rebuilt on each read, so callers get a fresh list and changing it does not touch the unit.
    /// </summary>
    public List<Ability> Affectors { get { return _abilities.Where(x => x.Info.OriginalData.Type == AbilityData.UsageType.Affector).ToList(); } }

    /// <summary>
    /// Raised with the amount from TakeDamage and when a health or max-health affector is removed;
    /// StatusBarController subscribes to it.
    /// </summary>
    public Action<float> OnDamageResieved;
    public Action<UnitCombatController, int> OnInitiativeChanged;

    public UnitCombatController(UnitData unitData, UnitBattleSide side)
    {
        Side = side;
        Data = unitData;
        GameObject instance = new GameObject(unitData.Name);
        View = instance.AddComponent<UnitView>();
        // The view is created and spawned before the ability loop below, which reaches
        // View.StatusBarController for every ability.
        View.Spawn(this);
        View.transform.parent = BattleCore.BattleCore.BattleController.transform;
        View.GetComponentInChildren<UnitTouchReciever>().Initialize(this);
        
        // With Constants.EchelonCount of 6, halfField is 3: a defender at data echelon 0 gets 2
        // and at 2 gets 0, while an attacker at 0 gets 3 and at 2 gets 5. Defenders fill the lower
        // half counting back from the middle, and attackers fill the upper half counting forward.
        int halfField = Mathf.FloorToInt(Constants.EchelonCount / 2f);
        if(Side == UnitBattleSide.Defender)
            Echelon = halfField - 1 - Data.XmlData.Echelon;
        else
            Echelon = Data.XmlData.Echelon + halfField;

		foreach (var ability in Data.Abilities)
		{
            // Starting abilities are added as raw, so AddAbility does not add them back into
            // Data.Abilities while that collection is being looped over, and the status bar does
            // not count them.
            AddAbility(ability, this, true);
        }

        Persistant.Sounds.LoadUnitVoices(Data.UnitOriginalData);
    }

	public void SetEchelon(int echelon)
    {
        Echelon = echelon;
    }

    public Ability AddAbility(AbilityInfo abilityInfo, UnitCombatController initiator, bool raw = false)
    {
        // Raw is written onto the shared info object, so it also changes what
        // StatusBarController.IsVisible sees for that info.
        abilityInfo.Raw = raw;
        Ability result;
        if (abilityInfo.OriginalData.Type == AbilityData.UsageType.Aura)
			result = new AuraAbility(abilityInfo, this, initiator);
        else if (abilityInfo.OriginalData.Target == AbilityData.TargetType.Spawn)
            result = new SpawnAbility(abilityInfo, this, initiator);
        else 
            result = new Ability(abilityInfo, this, initiator);

        // Abilities are keyed by SystemName: adding one that matches an existing ability first
        // removes the old one, with all of RemoveAbility's side effects, including its health
        // adjustment.
        Ability deletedAbility = _abilities.FirstOrDefault(x => x.Info.OriginalData.SystemName.Equals(abilityInfo.OriginalData.SystemName));
        if (deletedAbility != null)
        {
            RemoveAbility(deletedAbility);
        }

        _abilities.Add(result);
        if (!raw)
        {
            Data.Abilities.Add(abilityInfo);    // Добавляем способности, полученные с других способностей без учета. Для того чтобы не отображать их в ините
        }

        if (result.Info.OriginalData.Type == AbilityData.UsageType.Affector)
        {
            // A non-raw max-health affector applies its value through TakeDamage at once, which
            // fires OnDamageResieved and can start the death sequence; an initiative affector only
            // notifies listeners.
            if (result.Info.PrimaryEffect.Characteristic == CharacteristicType.MaxHealth && !raw)
            {
                View.StartCoroutine(TakeDamage((int)result.Info.PrimaryEffect.EffectParameter.Value, null));
            }
            else if (result.Info.PrimaryEffect.Characteristic == CharacteristicType.Initiative && OnInitiativeChanged != null)
            {
                OnInitiativeChanged(this, (int)result.Info.PrimaryEffect.EffectParameter.Value);
            }
        }

        // BaseAbility is the first Action ability added; later Action abilities leave it
        // unchanged.
        if (result.Info.OriginalData.Type == AbilityData.UsageType.Action && BaseAbility == null)
        {
            BaseAbility = result;
        }

        if (result.Info.IsAura)
        {
            View.ResetAuras();
        }
        View.StatusBarController.AddPostEffect(result);
        return result;
	}

	public void RemoveAbility(Ability ability)
	{
		if (ability == null) return; 
		// An ability not in this unit's list is ignored, so a second removal of the same ability
		// does nothing.
		if(!_abilities.Contains(ability)) return; 
	    
		ability.OnDelete();
		if (ability.Info.OriginalData.Type == AbilityData.UsageType.Affector)
		{
		    // Removing a health or max-health affector passes its value to Data.TakeDamage and to
		    // the damage listeners.
		    if (ability.Info.PrimaryEffect.Characteristic == CharacteristicType.MaxHealth || 
                ability.Info.PrimaryEffect.Characteristic == CharacteristicType.Health)
		    {
		        var damage = (int) ability.Info.PrimaryEffect.EffectParameter.Value;

		        Data.TakeDamage(damage, AbilityData.Source.None);
                if (OnDamageResieved != null)
                {
                    OnDamageResieved(damage);
                }
		    }
		}      
             
		_abilities.Remove(ability);
        // The info is removed from the unit data only if it is there, which covers raw abilities
        // that were never added to it.
        if (Data.Abilities.Contains(ability.Info))
        {
            Data.Abilities.Remove(ability.Info);
        }

        if (ability.Info.IsAura)
        {
            View.ResetAuras();
        }
        View.StatusBarController.RemovePostEffect(ability);
	}

    public List<Ability> GetAbilitiesByUsageType(AbilityData.UsageType usageType, bool getHidden = true)
    {
        // With getHidden false, only abilities whose data marks them visible are returned.
        return _abilities.Where(x => x.Info.OriginalData.Type == usageType && (getHidden || x.Info.OriginalData.IsVisible)).ToList();
    }

	public Ability AddAbilityByAura(AbilityInfo info, UnitCombatController initiator, Ability aura)
    {
        // Flagging the info as aura-given makes AddAbility reset the view's auras; it is added as
        // non-raw, so it also enters Data.Abilities.
        info.IsAura = true;
        return this.AddAbility(info, initiator);
    }

    public IEnumerator Move(List<Vector3> destinations, bool needForceRotation = true)
    {
        // A covered unit plays Uncover and waits the length of the Cover animation before it
        // starts walking.
        if (Covered)
        {
            View.AnimationController.PlayAnimation(UnitAnimationType.Uncover, 1);
            yield return new WaitForSeconds(View.AnimationController.AnimationLength(UnitAnimationType.Cover));
        }

        View.StatusBarController.SetCoverStatus(false);

        yield return View.StartCoroutine(View.AnimationController.MoveTo(destinations, Vector3.zero));

        // The unit turns toward the opposing side's transform: defenders face AttackerSide and
        // attackers face DefenderSide.
        if (needForceRotation)
        {
            Vector3 rotateTarget = GetRotationTransformForUnit();
            //рассчет поворота
            yield return View.StartCoroutine(View.AnimationController.RotateTo(rotateTarget));
        }

        // Cover is not changed here, so a unit that started covered goes back to the Cover pose
        // after moving.
        if (Covered)
        {
            View.AnimationController.PlayAnimation(UnitAnimationType.Cover, 1);
        }

        View.StatusBarController.SetCoverStatus(Covered);
    }

	public IEnumerator Move(List<Vector3> destinations, int targetEchelon, Cover cover = null)
	{
        if (Covered)
        {
            View.AnimationController.PlayAnimation(UnitAnimationType.Uncover, 1);
            yield return new WaitForSeconds(View.AnimationController.AnimationLength(UnitAnimationType.Cover));
        }

        View.StatusBarController.SetCoverStatus(false);
        // The unit leaves its cover as it walks; the given cover, if any, is taken at the end.
        Cover = null;

	    // Because Cover is already null, the nested move skips the uncover step and keeps the
	    // cover marker off; Echelon is updated only after the walk ends.
	    yield return View.StartCoroutine(Move(destinations));

        Echelon = targetEchelon;

        if (cover != null)
        {
            Cover = cover;
            Cover.Occupy(this);

	        View.StatusBarController.SetCoverStatus(Covered);
            View.AnimationController.PlayAnimation(UnitAnimationType.Cover, 1);
        }
	}

    public IEnumerator MoveToCover(List<Vector3> destinations, Cover cover)
    {
        if (Covered)
        {
            View.AnimationController.PlayAnimation(UnitAnimationType.Uncover, 1);
            yield return new WaitForSeconds(View.AnimationController.AnimationLength(UnitAnimationType.Cover));
        }

        View.StatusBarController.SetCoverStatus(false);

        yield return View.StartCoroutine(Move(destinations));

        // The new cover is recorded and occupied only after the walk completes.
        Cover = cover;
        cover.Occupy(this);
        View.StatusBarController.SetCoverStatus(Covered);
        View.AnimationController.PlayAnimation(UnitAnimationType.Cover, 1);
    }

    Vector3 GetRotationVectorForUnit()
    {
        var orientationPoint = GetRotationTransformForUnit();
        // Drops the height so the point lies on the ground plane.
        return new Vector3(orientationPoint.x, 0, orientationPoint.z);
    }

    public Transform GetRotationTransform()
    {
        return Side == UnitBattleSide.Defender ? BattleCore.BattleCore.BattleController.AttackerSide : BattleCore.BattleCore.BattleController.DefenderSide;
    }

    private Vector3 GetRotationTransformForUnit()
    {
        return Side == UnitBattleSide.Defender ? BattleCore.BattleCore.BattleController.AttackerSide.position : BattleCore.BattleCore.BattleController.DefenderSide.position;
    }

    public IEnumerator TakeDamage(float damage, Action<bool, bool, bool> onDeath, AbilityData.Source damageSource = AbilityData.Source.None)
    {
        // alreadyDead is read before the damage, so onDeath gets whether the unit was dead before,
        // whether it is dead now and whether the damage was positive; a kill gives (false, true,
        // true).
        bool alreadyDead = !Data.IsAlive;
        Data.TakeDamage(damage, damageSource);
        
        if (onDeath != null) onDeath(alreadyDead, !Data.IsAlive, damage > 0);
        if (OnDamageResieved != null)
        {
            OnDamageResieved(damage);
        }

        if (!Data.IsAlive)
        {
            View.AnimationController.PlayAnimation(UnitAnimationType.Death, 1);
            float delay = View.AnimationController.AnimationLength(UnitAnimationType.Death);
            // The wait ends half a second before the death animation does, clamped to 0–10
            // seconds: a 2.3 s animation gives 1.8 s, and a 0.3 s one gives no wait.
            yield return new WaitForSeconds(Mathf.Clamp(delay - 0.5f, 0, 10));

            // Buffs given out by this unit's auras are cleared before the battle controller
            // handles the death.
            List<AuraAbility> auras = _abilities.OfType<AuraAbility>().ToList();
            foreach (var auraAbility in auras)
            {
                auraAbility.ClearGeivenBuffes();
            }

            yield return BattleCore.BattleCore.BattleController.StartCoroutine(BattleCore.BattleCore.BattleController.HandleUnitDeath(this, Side));
        }
    }

    // Проверка на попадания
    public HitType CheckHit(float accuracy, bool isMeele, bool needEvade)
    {
        // Проверяем на чистое попадание
        if (!CheckPureHit(accuracy, isMeele))
        {
            // Если промазали проверяем на попадания по цели за укрытием
            return CheckCovered(accuracy, isMeele) ? HitType.CoverHit : HitType.Miss;
        }
        // Если затребовалась проверка на уклонение
        if (needEvade)
        {
            return CheckPureEvade() ? HitType.Evated : HitType.Hit;
        }

        return HitType.Hit;
    }

    // Проверка на попадания по цели за укрытием
	public bool CheckCovered(float accuracy, bool isMeele)
    {
        if (Cover == null || isMeele)
            return false;
        // A miss rolled above accuracy - DefenceFactor; the cover takes the part of that band its
        // defence took off. Example: 80 accuracy behind 30 defence misses on 50, 30 of them cover hits.
        float maxRandom = 100 - accuracy + Cover.DefenceFactor;
        float random = RuntimeVariables.RandomDecimal(0, maxRandom);
        return random < Cover.DefenceFactor;
    }

    // Дополнительная проверка на уклон
	public bool CheckPureEvade()
    {
        float random = RuntimeVariables.RandomDecimal(0, 100);
        return random < Data.Evasion;
    }

    // Проверка на чистое попадание по цели
	public bool CheckPureHit(float accuracy, bool isMeele)
    {
        // Melee attacks ignore cover. Example: accuracy 80 behind cover with defence 30 hits when
        // a roll from 0 to 100 falls below 50.
        float coverFactor = Cover != null && !isMeele ? Cover.DefenceFactor : 0;
        float hitChance = accuracy - coverFactor;
        return RuntimeVariables.RandomDecimal(0, 100) < hitChance;
    }

    // Рассчитывает шанс сработать способности
    public float CalculateHitChance(float baseAccuracy, bool isMeele, bool needEvade)
    {
        float coverFactor = Cover != null && !isMeele ? Cover.DefenceFactor : 0;
        float hitChance = baseAccuracy - coverFactor;

        if (needEvade)
        {
            // This is the probability that CheckHit returns Hit: the cover-reduced chance times
            // the share that is not evaded. Example: accuracy 80, cover 30 and evasion 20 give 50
            // × 0.8 = 40.
            return hitChance * (1 - Data.Evasion / 100);
        }
        return hitChance;
    }

    public void OnTurnStart()
    {
        foreach (var ability in Abilities)
        {
            ability.OnTurnStart();
        }
    }
}
