/*
 * Calls down a strike from above this object. After startDelay, it spawns projectiles picked at
 * random from calledProjectiles, high overhead, and fires them straight down. Each pick fires its
 * own prefab's burst pattern. For example, volleys 2 and projectiles 3, with prefabs of
 * volleyCount 1 and projectileCount 4, spawn 2*3*4 = 24 shells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CallWeaponStrike : MonoBehaviour {

    public float startDelay;

    public int startingHeight = 100;

    public float startingSpeed = 1f;
    public float dispersion = 1f;

    public int projectiles = 1;

    public int volleys = 1;

    public bool shooting;

    public List<GameObject> calledProjectiles;

    public float volleyDelay;

    private void Start() {
        StartCoroutine(StartTimer());
    }

    private void Update() {
        if (shooting) {
            // The flag is cleared first, so each set starts exactly one coroutine.
            shooting = false;
            StartCoroutine(ShootProjectiles());
        }
    }

    private IEnumerator StartTimer() {
        yield return new WaitForSeconds(startDelay);
        // With a startDelay of zero, the strike is not started here; only an outside write to the
        // public shooting flag starts it.
        if (startDelay > 0f) { shooting = true; }
    }

    private IEnumerator ShootProjectiles() {
        for (int i = 0; i < volleys; i++) {
            for (int j = 0; j < projectiles; j++) {

                GameObject projectile = calledProjectiles[Random.Range(0, calledProjectiles.Count)];
                for (int k = 0; k < projectile.GetComponent<WeaponBasic>().volleyCount; k++) {
                    for (int l = 0; l < projectile.GetComponent<WeaponBasic>().projectileCount; l++) {
                        GameObject projectileObject = Instantiate(projectile);
                        // Copying the owner from this object's WeaponBasic credits damage from
                        // each shell to the same tank.
                        projectileObject.GetComponent<WeaponBasic>().parentTank = GetComponent<WeaponBasic>().parentTank;
                        projectileObject.GetComponent<WeaponBasic>().parentInit = GetComponent<WeaponBasic>().parentInit;
                        projectileObject.transform.parent = null;
                        // The shell is spawned startingHeight above, offset randomly within
                        // ±dispersion on x and z, and pitched 90 degrees to face downward.
                        projectileObject.transform.position = new Vector3(transform.position.x + Random.Range(-dispersion, dispersion), transform.position.y + startingHeight, transform.position.z + Random.Range(-dispersion, dispersion));
                        projectileObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

                        projectileObject.GetComponent<Rigidbody>().velocity = new Vector3(0f, -startingSpeed * projectileObject.GetComponent<WeaponBasic>().speed, 0f);
                    }
                    // Waits between the prefab's own bursts; the outer wait separates whole
                    // volleys of this strike.
                    yield return new WaitForSeconds(projectile.GetComponent<WeaponBasic>().volleyDelay);
                }
            }
            yield return new WaitForSeconds(volleyDelay);
        }
    }
}
