/*
 * A projectile thrown in a parabola at a target. Initialize starts Throw, which picks a launch
 * angle and speed from the distance, moves the object each frame, and ends by spawning the hit
 * effect and returning to the pool. Touching the targeted collider damages it and ends the flight
 * early with a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CurveProjectile : MonoBehaviour
{
    [SerializeField]
    private int damage;
    [SerializeField]
    private float radius;
    [SerializeField]
    private float gravity;
    [SerializeField]
    private float defaultAngle;
    [SerializeField]
    private float distanceOffset;
    [SerializeField]
    private GameObject hitEffect;
    [SerializeField]
    private AudioClip explosionSoundEffect;

    private Collider2D zombieCollider;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Initialize(Transform target, float attackRange)
    {
        StartCoroutine(Throw(target, attackRange));
    }

    private IEnumerator Throw(Transform target, float attackRange)
    {
        zombieCollider = target.GetComponent<BoxCollider2D>();

        float distance = Vector3.Distance(transform.position, target.position + new Vector3(-distanceOffset, 0, 0));
        // The angle rises from defaultAngle toward 89.9 degrees as the target gets closer: with
        // defaultAngle 45, distance 3 and attackRange 6 the factor is 0.5, giving 45 + 44.9 × 0.5
        // = 67.45 degrees.
        float originalAngle = defaultAngle + ((89.9f - defaultAngle) * (1.0f - distance / attackRange));
        // Range formula d = v² sin(2θ)/g solved for v²; the square root is taken below.
        float velocitySquared = distance / (Mathf.Sin(2 * originalAngle * Mathf.Deg2Rad) / gravity);
        float velocityX = Mathf.Sqrt(velocitySquared) * Mathf.Cos(originalAngle * Mathf.Deg2Rad);
        float velocityY = Mathf.Sqrt(velocitySquared) * Mathf.Sin(originalAngle * Mathf.Deg2Rad);
        // Flight time is horizontal distance over horizontal speed; the loop below runs 0.1 s past
        // it before the projectile is removed.
        float time = distance / velocityX;
        float timeElapsed = 0.0f;

        while (timeElapsed < time + 0.1f)
        {
            // Vertical speed falls linearly with elapsed time, which bends the path into an arc.
            transform.Translate(velocityX * Time.deltaTime, (velocityY - (gravity * timeElapsed)) * Time.deltaTime, 0);

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        AutoDestroy();
    }

    private void LauchDamage(Collider2D collider)
    {
        if(zombieCollider != null)
        {
            // Only the collider captured at launch is damaged; other zombies passed on the way are
            // ignored.
            if (zombieCollider == collider)
            {
                HealthManager healthManager = zombieCollider.gameObject.GetComponent<HealthManager>();

                if (healthManager != null)
                {
                    healthManager.TakeDamage(damage);
                }

                AudioManager.instance.PlaySound(explosionSoundEffect);
                AutoDestroy();
            }
        }
    }

    private void AutoDestroy()
    {
        SmartPool.Spawn(hitEffect, transform.position, Quaternion.identity);
        SmartPool.Despawn(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.tag == "Zombie")
        {
            LauchDamage(collider);
        }
    }
}
