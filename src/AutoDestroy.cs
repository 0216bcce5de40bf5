/*
 * Returns its game object to the SmartPool instead of destroying it.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    private void DestroySelf()
    {
        SmartPool.Despawn(this.gameObject);
    }
}
