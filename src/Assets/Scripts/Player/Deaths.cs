/*
 * Shows each hit as a floating number two units above the tank and marks the tank dead once its
 * health is at or below zero. DamageTank with ignoreArmor subtracts here and then runs DeathCheck;
 * otherwise GameControl.DealDamage takes the hit. RepairArmor adds with no cap.
 */
using UnityEngine;

public class Deaths : MonoBehaviour {

    public GameObject damageNumber;

    //Floats the damage over the tank, and marks it dead once its health is gone
    public void DeathCheck(int damageTaken, bool dealtByTank) {
        Initialization tank = GetComponent<Initialization>();

        GameObject number = Instantiate(damageNumber);
        number.transform.position = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
        number.GetComponent<DamageNumber>().damage = damageTaken;
        number.GetComponent<DamageNumber>().tank = tank;
        // Activated last, because the copy of the inactive prefab wakes only now.
        number.SetActive(true);

        if (tank.healthCurrent <= 0) {
            tank.isDead = true;
        }
    }

    public void DamageTank(int damage, bool dealtByTank, bool ignoreArmor) {
        if (ignoreArmor) {
            GetComponent<Initialization>().healthCurrent -= damage;
            DeathCheck(damage, dealtByTank);
        } else {
            GameControl.DealDamage(gameObject, damage, dealtByTank);
        }
    }

    public void RepairArmor(int amount) {
        GetComponent<Initialization>().armor += amount;
    }
}
