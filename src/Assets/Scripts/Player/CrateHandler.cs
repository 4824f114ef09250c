/*
 * A crate breaks when the player's tank pushes into it fast enough, then gives that tank a few
 * random rewards and removes itself. The collision callback only records the tank and sets a flag.
 * Update turns that flag into one run of the destruction coroutine.
 */
using System.Collections;
using UnityEngine;

public class CrateHandler : MonoBehaviour {

    public float multiplier = 1f;

    public CrateType crateType;
    public enum CrateType { Wooden, Reinforced, Enchanted };
    /// <summary>
    /// Fraction of the tank's maxSpeed needed to break the crate; e.g. a Wooden crate (0.2) hit by
    /// a tank with maxSpeed 20 breaks at velocityLast of 4 or more.
    /// </summary>
    private float collisionThreshold;
    /// <summary>
    /// Cleared on the first qualifying contact, so repeated OnCollisionStay calls cannot trigger
    /// more than one drop.
    /// </summary>
    private bool canCollide = true;
    private bool destroyed;

    private GameObject targetTank;

    private void Start() {
        if (crateType == CrateType.Wooden) {
            collisionThreshold = 0.2f;
        } else if (crateType == CrateType.Reinforced) {
            collisionThreshold = 0.35f;
        } else if (crateType == CrateType.Enchanted) {
            collisionThreshold = 0.25f;
        }
    }

    private void Update() {
        if (destroyed) {
            destroyed = false;
            StartCoroutine(DestroyCrate());
        }
    }

    private IEnumerator DestroyCrate() {

        // Physics, mesh and collider are removed first so the crate vanishes at once, while the
        // object stays alive to play the particles.
        Destroy(GetComponent<Rigidbody>());
        Destroy(GetComponent<MeshRenderer>());
        Destroy(GetComponent<BoxCollider>());

        GetComponent<ParticleSystem>().Emit(50);
        // The int overload excludes the max, so 1 to 3 drops, and r in the loop runs from 1 to 10.
        int drops = Random.Range(1, 4);
        for (int i = 0; i < drops; i++) {
            int r = Random.Range(1, 11);
            if (crateType == CrateType.Wooden) {
                if (r < 9) { //80%
                    targetTank.GetComponent<Inventory>().SupplyWeapons(1, false, true);
                } else { //20%
                    // Repair is 20 to 39 (the max is excluded) scaled by multiplier and rounded.
                    targetTank.GetComponent<Deaths>().RepairArmor(Mathf.RoundToInt(Random.Range(20, 40) * multiplier));
                }
            } else if (crateType == CrateType.Reinforced) {
                if (r < 5) { //40%
                    targetTank.GetComponent<Inventory>().SupplyWeapons(1, false, true);
                } else { //60%
                    targetTank.GetComponent<Deaths>().RepairArmor(Mathf.RoundToInt(Random.Range(50, 100) * multiplier));
                }
            } else if (crateType == CrateType.Enchanted) {
                if (r < 6) { //50%
                    targetTank.GetComponent<Inventory>().SupplyWeapons(1, false, true);
                } else { //50%
                    targetTank.GetComponent<Deaths>().RepairArmor(Mathf.RoundToInt(Random.Range(25, 50) * multiplier));
                }
            }
        }

        // Gives the emitted particles time to play before the object is removed.
        yield return new WaitForSeconds(2.5f);

        Destroy(gameObject);
    }

    private void OnCollisionStay(Collision other) {
        if (other.transform.root.name == "Tonk") {
            Initialization tank = other.transform.root.GetComponent<Initialization>();
            if (tank.velocityLast >= tank.maxSpeed * collisionThreshold && canCollide) {
                targetTank = tank.gameObject;
                canCollide = false;
                destroyed = true;
            }
        }
    }
}
