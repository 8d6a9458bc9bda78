/*
 * Places optional effect objects, described by serialized folder, name, offset and delay bindings,
 * for subclasses that implement Spawn and Despawn as coroutines. PullEffect loads the effect,
 * pulls an instance from the pool and returns how long the caller should wait.
 */
using System.Collections;
using BattleCore;
using UnityEngine;

public abstract class SpawnController : PoolComponent
{
    [SerializeField]
    private SpawnEffectBinding _spawnEffect;

    [SerializeField]
    private SpawnEffectBinding _despawnEffect;

    protected SpawnEffectBinding SpawnEffect
    {
        get { return _spawnEffect; }
    }

    protected SpawnEffectBinding DespawnEffect
    {
        get { return _despawnEffect; }
    }

    [System.Serializable]
    public class SpawnEffectBinding
    {
        public string Folder;
        public string Name;
        public Vector3 RelativePosition;
        public float Delay;
    }

    protected float PullEffect(SpawnEffectBinding binding)
    {
        // A name that is empty, or "none" in any case and with surrounding spaces, means no effect
        // and no wait.
        if (string.IsNullOrEmpty(binding.Name)) return 0;
        if (binding.Name.Trim().ToLower().Equals("none")) return 0;

        GameObject fx = ResourceLoader.LoadOriginal(binding.Folder, binding.Name);
        if (fx != null)
        {
            GameObject instance = Pool.Pull(fx, null);
            // The offset is added in world axes and is not rotated with this object: at (1,0,2)
            // with offset (0,1,0) the effect lands at (1,1,2).
            instance.transform.position = transform.position + binding.RelativePosition;
            return binding.Delay;
        }
        return 0;
    }

    public abstract IEnumerator Spawn(bool instant = false);
    public abstract IEnumerator Despawn(bool instant = false);
}
