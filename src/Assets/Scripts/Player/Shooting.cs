using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Shooting : MonoBehaviour {

    public float power;

    //The index in GameControl.WeaponList, chosen in the inventory
    public int weapon;

    //Shows the chosen weapon on the HUD once the gun has reloaded
    public IEnumerator NewWeapon() {
        Initialization tank = GetComponent<Initialization>();
        // The weapon is read after the wait, so a change made while reloading is what the HUD
        // shows.
        yield return new WaitForSeconds(tank.reloadTime);

        WeaponBasic chosen = GameControl.WeaponList[weapon].GetComponent<WeaponBasic>();
        tank.weaponName.GetComponent<TextMeshProUGUI>().text = chosen.weaponName;
        tank.weaponImage.GetComponent<Image>().sprite = chosen.image;
        GameControl.ColorWeaponFrame(weapon, tank.weaponFrame.GetComponent<Image>());
    }
}
