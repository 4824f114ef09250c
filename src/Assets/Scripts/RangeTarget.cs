/*
 * A practice target that records its health and armor at Start. Once its health falls to zero or
 * below, it hands those starting values, its rotation, armorP, delay and movement settings to
 * GameControl.ReplaceTarget.
 */
using UnityEngine;

public class RangeTarget : MonoBehaviour
{
    public enum DeathType
    {
        Respawn
    }

    [Header("Health")]
    public int health;
    public int armor;
    public float armorP;
    public float respawnDelay;
    public DeathType deathType;

    [Header("Movement")]
    public float horizontalDistance;
    public float verticalDistance;
    public float movementSpeed;

    int startingHealth;
    int startingArmor;
    bool replacing;

    void Start()
    {
        startingHealth = health;
        startingArmor = armor;
    }

    //Once its health is gone, a fresh target stands here after the respawn delay
    void Update()
    {
        if (health <= 0 && !replacing)
        {
            // Set first, so later frames skip this while health stays low.
            replacing = true;
            StartCoroutine(GameControl.ReplaceTarget(gameObject, transform.position, transform.rotation, deathType, startingHealth, startingArmor, armorP, respawnDelay, horizontalDistance, verticalDistance, movementSpeed));
        }
    }
}
