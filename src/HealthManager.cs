/*
 * Tracks hit points for a plant or zombie and calls actionDead when health reaches zero.
 */
using UnityEngine;

public class HealthManager : MonoBehaviour {
    private int deadHashId;

    [SerializeField] public int maxHealth;

    public System.Action actionDead;
    [HideInInspector] public bool isAlive;
    [HideInInspector] public int currentHealth;

    private void OnEnable(){
        isAlive = true;
        currentHealth = maxHealth;
    }

    public void TakeDamage(int damage){
        // Damage is clamped to the remaining health: 3 health taking 5 uses 3 and lands exactly on
        // 0.
        damage = currentHealth <= damage ? currentHealth : damage;
        currentHealth -= damage;
        if (currentHealth == 0) {
            isAlive = false;
            actionDead();
        }
    }
}
