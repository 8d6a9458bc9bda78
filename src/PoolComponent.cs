using UnityEngine;

/// <summary>
/// A component of a pooled object: Pool tells it when the object is first made, and each time it is
/// taken from or returned to the pool.
/// </summary>
public abstract class PoolComponent : MonoBehaviour
{
    public virtual void OnPoolInitialization()
    {
    }

    public virtual void OnPoolActivation()
    {
    }

    public virtual void OnPoolDeactivation()
    {
    }
}
