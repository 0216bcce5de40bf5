/*
 * A plant that arms when a zombie in its lane touches it, then damages zombies around it in
 * Explosion. The explosion flag is reset in OnEnable for pooled reuse and makes the animator
 * trigger fire once per spawn. AutoDestroy frees the plant's floor cell and level slot before
 * returning it to the pool.
 */
using UnityEngine;

public class Capsicum : MonoBehaviour
{
    private bool explosion;
    private int explosionHashId;
    private Animator animator;
    private LayerMask zombieLayer;

    [SerializeField]
    private float radius;
    [SerializeField]
    private AudioClip explosionSoundEffect;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        zombieLayer = LayerMask.GetMask("Zombie");

        explosionHashId = Animator.StringToHash("Explosion");
    }

    private void OnEnable()
    {
        explosion = false;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.tag == "Zombie")
        {
            // A zombie counts as in the lane when its vertical distance is at most 1 world unit.
            if (Mathf.Abs(transform.position.y - collider.gameObject.transform.position.y) <= 1.0f)
            {
                if (!explosion)
                {
                    explosion = true;
                    animator.SetTrigger(explosionHashId);
                }
            }
        }
    }

    private void Explosion()
    {
        // Gathers every collider on the Zombie layer within radius at this moment, so zombies that
        // never touched the plant are hit as well; each takes 100 damage.
        Collider2D[] zombies = Physics2D.OverlapCircleAll(transform.position, radius, zombieLayer);

        // The sound plays only when at least one zombie is caught.
        if (zombies.Length > 0)
        {
            AudioManager.instance.PlaySound(explosionSoundEffect);

            for(int i = 0; i < zombies.Length; ++i)
            {
                HealthManager healthManager = zombies[i].gameObject.GetComponent<HealthManager>();

                if(healthManager != null)
                {
                    healthManager.TakeDamage(100);
                }
            }
        }
    }

    private void AutoDestroy()
    {
        FloorInteractive.instance.PlantDestroy(transform.position);
        LevelManager.instance.PlantDestroy(transform.GetComponent<SpriteRenderer>().sortingOrder);

        SmartPool.Despawn(this.gameObject);
    }
}
