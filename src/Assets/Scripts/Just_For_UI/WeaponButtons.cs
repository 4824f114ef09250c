/*
 * Lets the player research a weapon by holding the left mouse button on its button, and shows the
 * details panel while the right button is held. Start derives the weapon's code and list index. A
 * left press checks the prerequisite and the player level, then takes snapshots of the saved
 * balances and prices. Update drains those snapshots each frame and writes to SaveInfo only when
 * both remaining prices reach exactly zero. After a cancel or a finished unlock,
 * WeaponTree.UpdateWeapons redraws the labels overwritten during the drain.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

/// <summary>
/// Runs Start ahead of default-order scripts, so weaponPos is already set when WeaponTree.Start
/// reads it from its first button.
/// </summary>
[DefaultExecutionOrder(-1)]
public class WeaponButtons : MonoBehaviour, IPointerDownHandler
{
    public GameObject weaponInfo;

    public bool unlocking;
    /// <summary>
    /// Working copies: xp and sines start as the saved balances, and xpCost and sineCost start as
    /// the weapon's prices.
    /// </summary>
    public float xp;
    public float xpCost;
    /// <summary>
    /// Rounded prices that stay fixed during a drain; they set the per-second drain rate and are
    /// the amounts deducted on completion.
    /// </summary>
    public int initialXPCost;
    public float sines;
    public float sineCost;
    public int initialSineCost;
    public int tree;
    public string weaponCode;
    public string previousWeaponCode;
    public int weaponPos;
    public bool previousUnlock;

    // Start is called before the first frame update
    void Start()
    {
        tree = transform.parent.parent.GetComponent<WeaponTree>().tree;

        // Zero-pads the tree number to three digits in place of "###", e.g. tree 7 gives "007" and
        // tree 42 gives "042".
        if (tree < 10)
        {
            weaponCode = transform.parent.gameObject.name.Replace("###", "00" + tree);
        }
        else if (tree < 100)
        {
            weaponCode = transform.parent.gameObject.name.Replace("###", "0" + tree);
        }
        else
        {
            weaponCode = transform.parent.gameObject.name.Replace("###", tree.ToString());
        }

        // The prerequisite code built next copies this code but lowers its digit at index 5 by
        // one, e.g. a 3 becomes 2.
        weaponPos = GameControl.FindWeaponNumber(weaponCode);

        // Finds the prerequisite weapon.

        previousWeaponCode = weaponCode.Substring(0, 5) + (int.Parse(weaponCode.Substring(5, 1)) - 1) + weaponCode.Substring(6);

        // Climbs exactly five parents to reach the shared "Weapon Info" panel, so this depends on
        // the button's nesting depth.
        weaponInfo = transform.parent.parent.parent.parent.parent.Find("Weapon Info").gameObject;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            previousUnlock = false;
            // A prerequisite digit of 1 or lower needs only the level check; otherwise the
            // prerequisite weapon must also be researched.
            if (int.Parse(previousWeaponCode.Substring(5, 1)) <= 1)
            {
                if (GameControl.WeaponList[weaponPos].GetComponent<WeaponBasic>().levelRequired <= GameControl.gc.GetComponent<SaveInfo>().level)
                {
                    previousUnlock = true;
                }
                else
                {
                    previousUnlock = false;
                }
            }
            else
            {
                if (GameControl.gc.GetComponent<SaveInfo>().weaponResearch[GameControl.FindWeaponNumber(previousWeaponCode)])
                {
                    if (GameControl.WeaponList[weaponPos].GetComponent<WeaponBasic>().levelRequired <= GameControl.gc.GetComponent<SaveInfo>().level)
                    {
                        previousUnlock = true;
                    }
                    else
                    {
                        previousUnlock = false;
                    }
                }
            }

            if (!GameControl.gc.GetComponent<SaveInfo>().weaponResearch[weaponPos] && previousUnlock)
            {
                unlocking = true;
                
                // tree is 1-based, so tree 1 reads treeXP[0].
                xp = GameControl.gc.GetComponent<SaveInfo>().treeXP[tree - 1];
                xpCost = GameControl.WeaponList[weaponPos].GetComponent<WeaponBasic>().xpRequired;
                initialXPCost = Mathf.RoundToInt(xpCost);

                sines = GameControl.gc.GetComponent<SaveInfo>().sines;
                sineCost = GameControl.WeaponList[weaponPos].GetComponent<WeaponBasic>().sinesRequired;
                initialSineCost = Mathf.RoundToInt(sineCost);
            }
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            weaponInfo.SetActive(true);
            weaponInfo.GetComponent<WeaponInfo>().UpdateWeapon(weaponPos);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Any button hides the shared panel on a right release, not only the button that opened
        // it.
        if (Input.GetMouseButtonUp(1))
        {
            weaponInfo.SetActive(false);
        }
        // Releasing early cancels without saving, and UpdateWeapons restores the labels.
        if (Input.GetMouseButtonUp(0) && unlocking)
        {
            unlocking = false;
            transform.parent.parent.GetComponent<WeaponTree>().UpdateWeapons();
        }

        if (unlocking)
        {
            // Both values fall by the full price per second, so any price drains in about one
            // second, e.g. a price of 200 falls about 3.3 per frame at 60 fps.
            if (xp > 0 && xpCost > 0f)
            {
                xp -= initialXPCost * Time.deltaTime;
                xpCost -= initialXPCost * Time.deltaTime;

                transform.parent.parent.Find("Tree XP").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xp) + " xp";

                if (initialSineCost > 0)
                {
                    transform.parent.Find("xp").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xpCost) + " | " + Mathf.RoundToInt(sineCost) + "§";
                }
                else
                {
                    transform.parent.Find("xp").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xpCost).ToString();
                }
            }
            else
            {
                // If the balance runs out first, e.g. price 100 with 60 saved, xpCost becomes the
                // 40 still owed and xp is pinned at 0; no branch matches afterwards, so the unlock
                // stays unfinished.
                if (xp < 0f)
                {
                    xpCost = initialXPCost - GameControl.gc.GetComponent<SaveInfo>().treeXP[tree - 1];
                    xp = 0f;

                    transform.parent.parent.Find("Tree XP").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xp) + " xp";

                    if (initialSineCost > 0)
                    {
                        transform.parent.Find("xp").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xpCost) + " | " + Mathf.RoundToInt(sineCost) + "§";
                    }
                    else
                    {
                        transform.parent.Find("xp").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xpCost).ToString();
                    }
                }
                else if (xpCost < 0f)
                {
                    // If the price runs out first, it is pinned at exactly 0 and xp becomes the
                    // saved balance minus the price.
                    xpCost = 0f;
                    xp = GameControl.gc.GetComponent<SaveInfo>().treeXP[tree - 1] - initialXPCost;

                    transform.parent.parent.Find("Tree XP").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xp) + " xp";

                    if (initialSineCost > 0)
                    {
                        transform.parent.Find("xp").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xpCost) + " | " + Mathf.RoundToInt(sineCost) + "§";
                    }
                    else
                    {
                        transform.parent.Find("xp").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xpCost).ToString();
                    }
                }
            }

            // Sines drain the same way; when the sine price is 0, sineCost is already 0 and this
            // block does nothing.
            if (sines > 0 && sineCost > 0)
            {
                sines -= initialSineCost * Time.deltaTime;
                sineCost -= initialSineCost * Time.deltaTime;

                transform.parent.Find("xp").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xpCost) + " | " + Mathf.RoundToInt(sineCost) + "§";
            }
            else
            {
                if (sines < 0)
                {
                    sineCost = initialSineCost - GameControl.gc.GetComponent<SaveInfo>().sines;
                    sines = 0f;

                    transform.parent.Find("xp").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xpCost) + " | " + Mathf.RoundToInt(sineCost) + "§";
                }
                else if (sineCost < 0f)
                {
                    sineCost = 0f;
                    sines = GameControl.gc.GetComponent<SaveInfo>().sines - initialSineCost;

                    transform.parent.Find("xp").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(xpCost) + " | " + Mathf.RoundToInt(sineCost) + "§";
                }
            }

            // Only the pinning branches produce an exact 0; the rounded prices are then deducted,
            // the weapon is marked researched, and the save is written before the tree redraws.
            if (xpCost == 0 && sineCost == 0)
            {
                unlocking = false;
                GameControl.gc.GetComponent<SaveInfo>().treeXP[tree - 1] -= initialXPCost;
                GameControl.gc.GetComponent<SaveInfo>().weaponResearch[weaponPos] = true;
                GameControl.gc.GetComponent<SaveInfo>().sines -= initialSineCost;

                GameControl.gc.GetComponent<SaveInfo>().SaveStats();
                transform.parent.parent.GetComponent<WeaponTree>().UpdateWeapons();
            }
        }
    }
}
