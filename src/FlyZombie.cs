/*
 * A flying zombie that moves left at a fixed speed while alive and ends the level when it touches
 * a "Brain" trigger. On death its HealthManager calls Dead, which stops it, plays the death
 * animation and disables the hit box. AutoDestroy then reports the death to ObjectSpawn and
 * returns the zombie to the pool.
 */
using UnityEngine;

public class FlyZombie : MonoBehaviour
{
    private int deadHashId;

    [SerializeField]
    private float movementSpeed;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Rigidbody2D rigidBody2D;
    [SerializeField]
    private Collider2D zombieHitBox;
    [SerializeField]
    private HealthManager healthManager;

    private void Awake()
    {
        healthManager.actionDead = Dead;

        deadHashId = Animator.StringToHash("Dead");
    }

    void Update()
    {
        if (healthManager.isAlive)
        {
            rigidBody2D.velocity = Vector2.left * movementSpeed;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Brain")
        {
            LevelManager.instance.LoseGame();
        }
    }

    private void Dead()
    {
        rigidBody2D.velocity = Vector2.zero;
        animator.SetTrigger(deadHashId);
        zombieHitBox.enabled = false;
    }

    private void AutoDestroy()
    {
        ObjectSpawn.instance.ZombieDead();
        SmartPool.Despawn(this.gameObject);
    }
}
