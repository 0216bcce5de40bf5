using System.Collections;
using UnityEngine;

public class SunPlant : MonoBehaviour
{
    [SerializeField]
    private int sunAmount;
    [SerializeField]
    private float produceTime;
    [SerializeField]
    private HealthManager healthManager;

    private void Awake()
    {
        healthManager.actionDead = Dead;
    }

    /// <summary>
    /// Started on every enable because pooled plants are reused; despawning stops it.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(Produce());
    }

    /// <summary>
    /// Adds sunAmount every produceTime seconds of scaled time, so it pauses with the game.
    /// </summary>
    private IEnumerator Produce()
    {
        WaitForSeconds wait = new WaitForSeconds(produceTime);

        while (true)
        {
            yield return wait;

            if (healthManager.isAlive)
            {
                LevelManager.instance.UpdateSun(sunAmount);
            }
        }
    }

    private void Dead()
    {
        FloorInteractive.instance.PlantDestroy(transform.position);
        LevelManager.instance.PlantDestroy(transform.GetComponent<SpriteRenderer>().sortingOrder);

        SmartPool.Despawn(this.gameObject);
    }
}
