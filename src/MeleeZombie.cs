/*
 * Moves a zombie left at a fixed speed, stops to attack a plant found in its lane, and triggers
 * the lose state on reaching the brain. Hits come from a raycast in LauchAttack that damages the
 * plant's HealthManager and lets the zombie walk again when nothing is in range. Death arrives
 * through HealthManager.actionDead, and AutoDestroy then reports to ObjectSpawn and returns the
 * object to SmartPool. An enabled zombie sits on ignoreLayer until it leaves the Finish trigger,
 * then takes back its own layer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MeleeZombie : MonoBehaviour {
    LayerMask zombieLayer;

    private int deadHashId;
    private int attackHashId;

    private bool isAttack = false;

    [Header("Properties"), Space(5)]
    [SerializeField] private int damage;
    [SerializeField] private float attackRange;
    [SerializeField] private float movementSpeed;


    [Header("Layer Mask"), Space(5)]
    [SerializeField] private LayerMask plantLayer;
    [SerializeField] private LayerMask ignoreLayer;

    [Header("Unity Component"), Space(5)]
    [SerializeField] private Animator animator;
    [SerializeField] private Rigidbody2D rigidBody2D;
    [SerializeField] private Collider2D zombieHitBox;
    [SerializeField] private Transform raycastOrigin;

    [Header("Custom Component"), Space(5)]
    [SerializeField] private HealthManager healthManager;
    [SerializeField] private AudioClip attackSoundEffect;

    private void Awake(){
        healthManager.actionDead = Dead;

        deadHashId = Animator.StringToHash("Dead");
        attackHashId = Animator.StringToHash("Attack");

        // Remembers the prefab's layer before OnEnable switches it to ignoreLayer, so
        // OnTriggerExit2D can restore it.
        zombieLayer = gameObject.layer;

        // Objects on this layer stop colliding with each other, so zombies can overlap in a lane.
        Physics2D.IgnoreLayerCollision(gameObject.layer, gameObject.layer, true);
    }

    private void OnEnable(){
        isAttack = false;
        // Converts a one-bit mask to a layer index: a mask of 256 is 2^8, which gives layer 8.
        gameObject.layer = (int)Mathf.Log(ignoreLayer.value, 2);
        zombieHitBox.enabled = true;
    }

    private void FixedUpdate(){
        // Velocity is set again on every physics step while walking; attacking or dead zombies
        // keep the zero velocity set elsewhere.
        if (isAttack == false && healthManager.isAlive) {
            rigidBody2D.velocity = Vector2.left * movementSpeed;
        }
    }

    private void LauchAttack(){
        RaycastHit2D hit = Physics2D.Raycast(raycastOrigin.position, Vector2.left, attackRange, plantLayer);
        Debug.DrawRay(raycastOrigin.position, Vector2.left * attackRange, Color.red);
        if (hit.collider != null) {
            HealthManager plantHealth = hit.collider.gameObject.GetComponent<HealthManager>();
            if (plantHealth != null) {
                AudioManager.instance.PlaySound(attackSoundEffect);
                plantHealth.TakeDamage(damage);
            }
        }
        else {
            // No plant is left in range, so FixedUpdate resumes walking.
            isAttack = false;
        }
    }

    private void AutoDestroy(){
        ObjectSpawn.instance.ZombieDead();
        SmartPool.Despawn(gameObject);
    }

    private void Dead(){
        rigidBody2D.velocity = Vector2.zero;
        animator.SetTrigger(deadHashId);
        zombieHitBox.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D collider){
        if (collider.gameObject.tag == "Plant") {
            // A plant counts only within 1 unit vertically and to the left, and the raycast then
            // confirms it lies within attackRange.
            if (Mathf.Abs(transform.position.y - collider.gameObject.transform.position.y) <= 1.0f) {
                if (transform.position.x > collider.gameObject.transform.position.x) {
                    RaycastHit2D hit = Physics2D.Raycast(raycastOrigin.position, Vector2.left, attackRange, plantLayer);
                    if (hit.collider != null) {
                        isAttack = true;
                        rigidBody2D.velocity = Vector2.zero;
                        animator.SetBool(attackHashId, isAttack);
                    }
                }
            }
        }

        if (collider.gameObject.tag == "Brain") {
            LevelManager.instance.LoseGame();
        }
    }

    private void OnTriggerExit2D(Collider2D collider){
        if (collider.gameObject.tag == "Plant") {
            if (Mathf.Abs(transform.position.y - collider.gameObject.transform.position.y) <= 1.0f) {
                isAttack = false;
                animator.SetBool(attackHashId, isAttack);
            }
        }

        if (collider.gameObject.tag == "Finish") {
            gameObject.layer = zombieLayer;
        }
    }
}
