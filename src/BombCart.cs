/*
 * A cart that starts rolling right when a zombie in its lane touches it, deals 100 damage to each
 * such zombie it touches, and returns to the pool on reaching a "Finish" trigger. The Run
 * coroutine and the trigger handler share the isRun flag: the coroutine loops while it is true,
 * and the finish trigger clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombCart : MonoBehaviour
{
    private bool isRun;
    private int runHashId;
    private Animator animator;

    [SerializeField]
    private int movementSpeed;
    [SerializeField]
    private AudioClip bombCartRun;

    private void Awake()
    {
        isRun = false;
        animator = GetComponent<Animator>();

        runHashId = Animator.StringToHash("Run");
    }

    /// <summary>
    /// Once started the cart keeps moving right until it hits "Finish".
    /// </summary>
    private IEnumerator Run()
    {
        isRun = true;

        animator.SetTrigger(runHashId);
        AudioManager.instance.PlaySound(bombCartRun);

        while(isRun)
        {
            transform.Translate(Vector3.right * movementSpeed * Time.deltaTime);

            yield return null;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.tag == "Zombie")
        {
            // "Same lane" means within 1 world unit vertically, so a zombie at y 2.4 against a
            // cart at y 3.0 differs by 0.6 and counts.
            if (Mathf.Abs(transform.position.y - collider.gameObject.transform.position.y) <= 1.0f)
            {
                // The isRun check keeps later zombies from starting a second movement coroutine,
                // while each of them still takes damage.
                if (!isRun)
                {
                    StartCoroutine(Run());
                }

                HealthManager healthManager = collider.gameObject.GetComponent<HealthManager>();
                if(healthManager != null)
                {
                    healthManager.TakeDamage(100);
                }
            }
        }

        if(collider.tag == "Finish")
        {
            // Reaching the end stops the run and despawns the cart, so a respawned cart can run again.
            isRun = false;
            SmartPool.Despawn(this.gameObject);
        }
    }
}
