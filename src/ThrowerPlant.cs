using UnityEngine;

public class ThrowerPlant : MonoBehaviour
{
    private bool isAttack;
    private int attackHashId;
    private RaycastHit2D hit;
    private Animator animator;
    private LayerMask zombieLayer;

    [SerializeField]
    private float attackRange;
    [SerializeField]
    private GameObject projectile;
    [SerializeField]
    private Transform spawnPosition;
    [SerializeField]
    private HealthManager healthManager;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        healthManager.actionDead = Dead;

        // Walking zombies only; fly zombies are left to Carnivourous.
        zombieLayer = LayerMask.GetMask("Zombie");

        attackHashId = Animator.StringToHash("Attack");
    }

    private void OnEnable()
    {
        isAttack = false;
    }

    private void Update()
    {
        // isAttack blocks new targets until the Attack animation event clears it.
        if (!isAttack && healthManager.isAlive)
        {
            if (FindZombie() != null)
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

    /// <summary>
    /// Animation event; checks again for a target because the one seen earlier may have left or
    /// died, then lobs a projectile at it.
    /// </summary>
    private void Attack()
    {
        Collider2D zombie = FindZombie();

        if (zombie != null)
        {
            GameObject shot = SmartPool.Spawn(projectile, spawnPosition.position, Quaternion.identity);
            shot.GetComponent<CurveProjectile>().Initialize(zombie.transform, attackRange);
        }

        isAttack = false;
    }

    private Collider2D FindZombie()
    {
        // Scans right along the plant's own lane.
        hit = Physics2D.Raycast(transform.position, Vector2.right, attackRange, zombieLayer);

        return hit.collider;
    }
}
