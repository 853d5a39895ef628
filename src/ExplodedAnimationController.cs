/*
 * Sends this object back to the explode pool, deactivating it.
 */
using UnityEngine;

public class ExplodedAnimationController : MonoBehaviour
{
    public void PushInPool()
    {
        ExplodePoolManager.Instance.PlaceInEndPool(this.gameObject);
    }
}
