/*
 * A plant that looks straight up from raycastOrigin for targets on the "Zombie Fly" layer and sets
 * its attack trigger when it sees one. Attack then checks a circle of the same range, spawns the
 * effect, plays the sound, deals 1 damage and clears isAttack so Update can look again. When its
 * own HealthManager reports death, Dead frees the floor cell and level slot and returns the plant
 * to the pool.
 */
using UnityEngine;

public class Carnivourous : MonoBehaviour
{
    private bool isAttack;
    private int attackHashId;
    private RaycastHit2D hit;
    private Animator animator;
    private LayerMask zombieLayer;
    private Collider2D zombieCollider;

    [SerializeField]
    private float attackRange;
    [SerializeField]
    private GameObject effect;
    [SerializeField]
    private Transform raycastOrigin;
    [SerializeField]
    private Transform spawnPosition;
    [SerializeField]
    private HealthManager healthManager;
    [SerializeField]
    private AudioClip flameThroweSoundEffect;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        // Registers Dead as the death callback for this plant's own health.
        healthManager.actionDead = Dead;

        zombieLayer = LayerMask.GetMask("Zombie Fly");

        attackHashId = Animator.StringToHash("Attack");
    }

    private void OnEnable()
    {
        isAttack = false;
    }

    private void Update()
    {
        // isAttack stays set from the sighting until Attack finishes, so only one attack is in
        // progress at a time.
        if (!isAttack && healthManager.isAlive)
        {
            zombieCollider = FindZombie();

            if(zombieCollider != null)
            {
                isAttack = true;
                animator.SetTrigger(attackHashId);
            }
        }
    }

    private void Dead()
    {
        FloorInteractive.instance.PlantDestroy(transform.position);
        LevelManager.instance.PlantDestroy(transform.GetComponent<SpriteRenderer>().sortingOrder);

        SmartPool.Despawn(this.gameObject);
    }

    private void Attack()
    {
        Collider2D zombie = Physics2D.OverlapCircle(raycastOrigin.position, attackRange, zombieLayer);

        if(zombie != null)
        {
            SmartPool.Spawn(effect, spawnPosition.position, Quaternion.identity);
            AudioManager.instance.PlaySound(flameThroweSoundEffect);

            HealthManager healthManager = zombie.gameObject.GetComponent<HealthManager>();
            if(healthManager != null)
            {
                healthManager.TakeDamage(1);
            }
        }

        // Cleared even when the circle found no target, so the plant keeps searching after a
        // zombie moves away.
        isAttack = false;
    }

    private Collider2D FindZombie()
    {
        hit = Physics2D.Raycast(raycastOrigin.position, Vector2.up, attackRange, zombieLayer);

        return hit.collider;
    }
}
