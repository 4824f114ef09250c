/*
 * Fills a weapon details panel from a weapon's WeaponBasic: its image, name, description, frame
 * colours, optional price and computed stats. Damage and projectile totals are computed
 * recursively through split and called-strike child weapons, averaging over the alternatives, so a
 * weapon that spawns others reports combined figures. WeaponButtons calls UpdateWeapon on a right
 * press, and the Debug fields let the Inspector trigger the same refresh.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class WeaponInfo : MonoBehaviour
{
    public int weapon;

    [Header("Objects")]
    public Image weaponImage;
    public TextMeshProUGUI weaponName;
    public TextMeshProUGUI weaponStats;
    public TextMeshProUGUI weaponDescription;
    public TextMeshProUGUI xpCost;
    public Image weaponFrame;
    public Image border;

    [Header("Debug")]
    public int newWeapon;
    public bool updateStats;

    int splitDamage;
    int explodeBounces;

    WeaponBasic wepRef;

    public void UpdateWeapon(int newWeapon)
    {
        // Nothing is redrawn when the index equals the one already shown, and that includes the
        // field's initial 0.
        if (newWeapon != weapon)
        {
            weapon = newWeapon;

            wepRef = GameControl.WeaponList[weapon].GetComponent<WeaponBasic>();

            weaponImage.sprite = wepRef.image;

            weaponName.text = wepRef.weaponName;
            weaponDescription.text = wepRef.description;

            GameControl.ColorWeaponFrame(newWeapon, weaponFrame);
            GameControl.ColorWeaponFrame(newWeapon, border);

            // The average, minimum and maximum figures pass damage scales of 0.5, 0 and 1 to the
            // same calculation.
            weaponStats.text = "Average Damage: " + DmgCalc(wepRef, 0) + "\nDamage Range: " + DmgCalc(wepRef, 1) + "-" + DmgCalc(wepRef, 2) + "\nTotal Projectiles: " + ProjCount(wepRef);

            // The price text is optional; panels without one skip this step.
            if (xpCost != null)
            {
                if (wepRef.sinesRequired > 0)
                {
                    xpCost.text = wepRef.xpRequired + "xp " + wepRef.sinesRequired + "§";
                }
                else
                {
                    xpCost.text = wepRef.xpRequired + "xp";
                }
            }
        }
    }

    // Because these weapons all lead to another weapon projectile, it's gonna recurse a lot

    int DmgCalc(WeaponBasic wepRef, int calcStyle = 0) // calcStyle: 0 for average. 1 for min. 2 for max
    {
        float totalDamage = 0f;
        float dmgScale;

        // Any calcStyle other than 0 or 1 is treated as the maximum.
        if (calcStyle == 0)
        {
            dmgScale = 0.5f;
        }
        else if (calcStyle == 1)
        {
            dmgScale = 0f;
        }
        else
        {
            dmgScale = 1;
        }

        // Initial projectiles

        totalDamage += (wepRef.damage + wepRef.damageRange * dmgScale) * wepRef.projectileCount * wepRef.volleyCount;

        // Damage over time adds its scaled per-hit value multiplied by the number of hits.
        totalDamage += (wepRef.DOTDamage + wepRef.DOTRange * dmgScale) * wepRef.DOTHits;

        // Projectiles that occur after

        for (int ex = 0; ex < wepRef.bounceNumber; ex++)
        {
            // Each explosive bounce adds one base hit plus the boost once per bounce so far, so 3
            // bounces with a boost of 5 add 3 base hits plus 5+10+15 = 30.
            if (wepRef.explodeOnBounce)
            {
                totalDamage += wepRef.damage + wepRef.damageRange * dmgScale; // Initial bounce

                for (int b = 0; b <= ex; b++) // A boost for each bounce so far
                {
                    totalDamage += wepRef.bounceDamageBoost;
                }
            }
        }

        int splitDamage = 0;

        // Apex split or shoot takes precedence, and onExplodeSplit is used only when neither is
        // set. Child totals are averaged and then multiplied by the spawn count. Integer division
        // truncates, e.g. children of 10 and 15 average 12, and 3 spawns give 36. The list must be
        // non-empty, because dividing by a Count of 0 throws.
        if (wepRef.apexSplit || wepRef.apexShoot)
        {
            for (int i = 0; i < wepRef.apexShootSplitObjects.Count; i++)
            {
                splitDamage += DmgCalc(wepRef.apexShootSplitObjects[i].GetComponent<WeaponBasic>(), calcStyle);
            }

            splitDamage /= wepRef.apexShootSplitObjects.Count;
            splitDamage *= wepRef.apexShootSplitCount;
        }
        else if (wepRef.onExplodeSplit)
        {
            for (int i = 0; i < wepRef.splitObjects.Count; i++)
            {
                splitDamage += DmgCalc(wepRef.splitObjects[i].GetComponent<WeaponBasic>(), calcStyle);
            }

            splitDamage /= wepRef.splitObjects.Count;
            splitDamage *= wepRef.splitNumber;
        }

        totalDamage += splitDamage;

        int calledDmg = 0;

        // A called strike adds the average of its called projectiles multiplied by projectiles per
        // volley and by the number of volleys, with the same truncating average and non-empty
        // precondition.
        if (wepRef.GetComponent<CallWeaponStrike>())
        {
            CallWeaponStrike call = wepRef.GetComponent<CallWeaponStrike>();

            for (int i = 0; i < call.calledProjectiles.Count; i++)
            {
                calledDmg += DmgCalc(call.calledProjectiles[i].GetComponent<WeaponBasic>(), calcStyle);
            }

            calledDmg /= call.calledProjectiles.Count;
            calledDmg *= call.projectiles * call.volleys;
        }

        totalDamage += calledDmg;

        return (int)Mathf.Round(totalDamage);
    }

    /// <summary>
    /// Follows the same structure as DmgCalc but counts only fired and spawned projectiles; bounces
    /// and damage over time add nothing.
    /// </summary>
    int ProjCount(WeaponBasic wepRef) //We need the counts of total projectiles in the overall weapon.
    {
        int projCount = 0;

        // Initial projectiles

        projCount += wepRef.projectileCount * wepRef.volleyCount;

        // Projectiles that occur after

        int splitCount = 0;

        if (wepRef.apexSplit || wepRef.apexShoot)
        {
            for (int i = 0; i < wepRef.apexShootSplitObjects.Count; i++)
            {
                splitCount += ProjCount(wepRef.apexShootSplitObjects[i].GetComponent<WeaponBasic>());
            }

            splitCount /= wepRef.apexShootSplitObjects.Count;
            splitCount *= wepRef.apexShootSplitCount;
        }
        else if (wepRef.onExplodeSplit)
        {
            for (int i = 0; i < wepRef.splitObjects.Count; i++)
            {
                splitCount += ProjCount(wepRef.splitObjects[i].GetComponent<WeaponBasic>());
            }

            splitCount /= wepRef.splitObjects.Count;
            splitCount *= wepRef.splitNumber;
        }

        projCount += splitCount;

        int calledCount = 0;

        if (wepRef.GetComponent<CallWeaponStrike>())
        {
            CallWeaponStrike call = wepRef.GetComponent<CallWeaponStrike>();

            for (int i = 0; i < call.calledProjectiles.Count; i++)
            {
                calledCount += ProjCount(call.calledProjectiles[i].GetComponent<WeaponBasic>());
            }

            calledCount /= call.calledProjectiles.Count;
            calledCount *= call.projectiles * call.volleys;
        }

        projCount += calledCount;

        return projCount;
    }

    void Update()
    {
        // Ticking updateStats in the Inspector reloads the panel once for newWeapon, then clears
        // itself.
        if (updateStats)
        {
            updateStats = false;
            UpdateWeapon(newWeapon);
        }
    }
}
