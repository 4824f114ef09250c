/*
 * Builds one column of the weapon research screen for a 1-based tree number. Start collects the
 * weapons whose names carry the tree's three-digit tag and sorts them so that index i pairs with
 * weaponButtons[i], then draws them through UpdateWeapons. WeaponButtons also calls UpdateWeapons
 * after an unlock is cancelled or completed, to redraw the lock overlay, tree XP and price labels
 * from the saved data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class WeaponTree : MonoBehaviour
{
    public int tree;

    public List<GameObject> weaponButtons;
    public TextMeshProUGUI treeName;
    public TextMeshProUGUI treeXP;
    public TextMeshProUGUI lockLevel;

    [SerializeField] List<GameObject> weapons;

    WeaponBasic wep;

    // Start is called before the first frame update
    void Start()
    {
        foreach (GameObject w in GameControl.WeaponList)
        {
            // Matches "[" plus the zero-padded number, e.g. tree 7 looks for "[007".
            if (tree < 10 && w.name.Contains("[00" + tree))
            {
                weapons.Add(w);
            }
            else if (tree >= 10 && tree < 100 && w.name.Contains("[0" + tree))
            {
                weapons.Add(w);
            }
            else if (tree >= 100 && w.name.Contains("[" + tree))
            {
                weapons.Add(w);
            }
        }

        // Name order must match the order of weaponButtons; the first entry is the tree's root
        // weapon, which supplies the tree's title.
        weapons = weapons.OrderBy(x => x.name).ToList();

        treeName.text = weapons[0].GetComponent<WeaponBasic>().weaponName;

        UpdateWeapons();

        lockLevel.text = "LVL " + GameControl.WeaponList[weaponButtons[0].transform.Find("Button").GetComponent<WeaponButtons>().weaponPos].GetComponent<WeaponBasic>().levelRequired;
    }

    public void UpdateWeapons()
    {
        // Unlock the tree if the level is reached
        // Color the border depending on rarity
        // Put the xp cost TextMeshPro for all weapons

        if (GameControl.WeaponList[weaponButtons[0].transform.Find("Button").GetComponent<WeaponButtons>().weaponPos].GetComponent<WeaponBasic>().levelRequired <= GameControl.gc.GetComponent<SaveInfo>().level)
        {
            // Once the player's level meets the first weapon's requirement, the lock overlay is
            // hidden and the root weapon is marked researched at no cost.
            lockLevel.transform.parent.parent.gameObject.SetActive(false);
            GameControl.gc.GetComponent<SaveInfo>().weaponResearch[GameControl.FindWeaponNumber(weapons[0].name)] = true;
        }
        else
        {
            lockLevel.transform.parent.parent.gameObject.SetActive(true);
        }


        treeXP.text = GameControl.gc.GetComponent<SaveInfo>().treeXP[tree - 1] + " xp";

        for (int i = 0; i < weapons.Count; i++)
        {
            wep = weapons[i].GetComponent<WeaponBasic>();

            GameControl.ColorWeaponFrame(GameControl.FindWeaponNumber(wep.transform.name), weaponButtons[i].transform.Find("Frame").GetComponent<Image>());

            // Researched weapons with an XP price show the "|\nV" marker. Otherwise the label
            // shows the XP price, or "xp | sines§" when sines are charged. With no price at all,
            // the text is left unchanged.
            if (GameControl.gc.GetComponent<SaveInfo>().weaponResearch[GameControl.FindWeaponNumber(wep.transform.name)] && wep.xpRequired > 0)
            {
                weaponButtons[i].transform.Find("xp").GetComponent<TextMeshProUGUI>().text = "|\nV";
            }
            else if (wep.xpRequired > 0 && wep.sinesRequired <= 0)
            {
                weaponButtons[i].transform.Find("xp").GetComponent<TextMeshProUGUI>().text = wep.xpRequired.ToString();
            }
            else if (wep.sinesRequired > 0)
            {
                weaponButtons[i].transform.Find("xp").GetComponent<TextMeshProUGUI>().text = wep.xpRequired + " | " + wep.sinesRequired + "§";
            }

            // Copies the button's sprite into the weapon's WeaponBasic.image, which WeaponInfo
            // shows in the details panel.
            wep.image = weaponButtons[i].transform.Find("Image").GetComponent<Image>().sprite;
        }
    }
}
