/*
 * Tracks how many of each weapon a tank holds in WeaponCount, indexed by weapon number, and shows
 * them as a scrollable grid of rows of ten. Start sizes the array from GameControl's weapon lists
 * and gives the player a starting stock through ResupplyWeapons. Depending on the game mode,
 * ResupplyWeapons marks AI counts as -1, fills every slot in the firing range, or draws random
 * weapons by tier through SupplyWeapons. Update handles the inventory key in two modes and applies
 * the hovered or clicked entry to Shooting.weapon. It also scrolls the visible rows and triggers a
 * resupply when the tank's shot counter runs out. The grid is rebuilt only by UpdateInventory,
 * which OpenInventory and the ReloadInventory flag call.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Both are written by InventoryWeapon buttons; -1 means nothing chosen, and Update puts them
    /// back to -1 once applied.
    /// </summary>
    public int hoverSelection = -1;
    public int clickSelection = -1;

    /// <summary>
    /// Set from elsewhere to request a rebuild; Update clears it and calls UpdateInventory once.
    /// </summary>
    public bool ReloadInventory;

    /// <summary>
    /// A count of 0 keeps a weapon out of the grid, while -1, which ResupplyWeapons sets for AI
    /// tanks, still lists the weapon but InventoryWeapon shows an empty count label.
    /// </summary>
    public int[] WeaponCount;

    public bool open;

    //The parent that holds the inventory
    public GameObject inventoryScreen;

    //The list of rows in the inventory
    public Transform inventoryList;

    /// <summary>
    /// scrollPos is the index of the top visible row; scrollLimit is the largest scrollPos allowed,
    /// the row count minus 3, since three rows show at once.
    /// </summary>
    public int scrollPos;
    public int scrollLimit;
    public int rows;

    [Header("Read Only")]
    [SerializeField] private GameObject inventoryWeaponPrefab;
    [SerializeField] private GameObject inventoryDividerPrefab;

    [SerializeField] private List<GameObject> inventoryRows;

    /// <summary>
    /// Weapon number and tier of the most recent draw in SupplyWeapons, used for the floating name
    /// label.
    /// </summary>
    private int lastWepNum;
    private int lastWepTier;

    //Internal
    private Initialization tank;

    /// <summary>
    /// Inspector trigger: Update clears giveWeapons and calls SupplyWeapons with numberOfWeapons
    /// and needResearch.
    /// </summary>
    [Header("Give Weapons")]
    public bool giveWeapons;
    public int numberOfWeapons;
    public bool needResearch;

    //Brings up the inventory
    public void OpenInventory()
    {
        // Unlocks the cursor for clicking entries, zeroes Shooting.power and rebuilds the rows
        // from the current counts.
        open = true;
        tank.inventoryOpen = true;
        inventoryScreen.SetActive(true);

        Cursor.lockState = CursorLockMode.None;

        GetComponent<Shooting>().power = 0;

        UpdateInventory();
    }

    //Close the inventory, note that it does NOT refresh on open
    public void CloseInventory()
    {
        // Does not relock the cursor; each close path in Update locks it itself. It also hides the
        // Weapon Info panel found at the Inventory/Weapon Info child path.
        open = false;
        tank.inventoryOpen = false;
        inventoryScreen.SetActive(false);

        transform.Find("Inventory").Find("Weapon Info").gameObject.SetActive(false);
    }

    //Refreshes the inventory list, note that this needs to be called when the inventory is opened
    public void UpdateInventory()
    {
        // This local hides the inventoryList field: rows are built under Background/Item List
        // inside inventoryScreen, while scrolling in Update moves the field's transform.
        GameObject inventoryList = inventoryScreen.transform.Find("Background").Find("Item List").gameObject;

        inventoryRows.Clear();

        // Starts at -3 and gains one per row, so it ends as the row count minus 3. With 5 rows it
        // is 2, letting the view move from rows 0-2 to rows 2-4; with 3 or fewer rows it is 0 or
        // less and scrolling down is blocked.
        scrollLimit = -3;

        //Destroy the rows and clear the list
        foreach (Transform child in inventoryList.transform)
        {
            // Destroy takes effect at the end of the frame, so removing children while iterating
            // the transform does not disturb the loop.
            GameObject.Destroy(child.gameObject);
        }

        //List all weapons that have been acquired
        List<GameObject> weaponsInInventory = new List<GameObject>();
        // Makes an entry for every nonzero count, -1 included. The InventoryWeapon fields are
        // filled here, before that component's Start runs and copies them to its UI.
        for (int i = 0; i < GameControl.WeaponList.GetLength(0); i++)
        {
            if (WeaponCount[i] != 0)
            {
                GameObject weaponToInventory = Instantiate(inventoryWeaponPrefab, inventoryList.transform);

                InventoryWeapon Info = weaponToInventory.GetComponent<InventoryWeapon>();
                Info.weaponNumber = i;
                Info.weaponCount = WeaponCount[i];
                Info.weaponImage = GameControl.WeaponList[i].GetComponent<WeaponBasic>().image;
                Info.weaponName = GameControl.WeaponList[i].GetComponent<WeaponBasic>().weaponName;

                weaponsInInventory.Add(weaponToInventory);
            }
        }

        // Highest tier first; LINQ ordering is stable, so weapons of the same tier keep ascending
        // weapon-number order.
        weaponsInInventory = weaponsInInventory.OrderByDescending(w => GameControl.FindWeaponTier(w.GetComponent<InventoryWeapon>().weaponNumber)).ToList();

        //Add all the compiled weapons to the inventory in rows of 10
        for (int row = 0; row < weaponsInInventory.Count; row += 10)
        {
            //Create a divider that the next set of weapons will be placed on top of
            GameObject segment = Instantiate(inventoryDividerPrefab, inventoryList.transform);

            //Assign all wepons until the row limit has been reached or until there are no more weapons to display
            for (int col = 0; col < 10; col++)
            {
                // Column x runs from -335.7 in steps of 75, so col 9 lands at 339.3; the last row
                // may hold fewer than ten entries. The position is set while the entry is still a
                // child of the list, and SetParent keeps its world position, so moving the segment
                // afterwards carries its entries with it.
                if (row + col < weaponsInInventory.Count)
                {
                    weaponsInInventory[row + col].transform.localPosition = new Vector3(-335.7f + (75 * col), 46, 0);
                    weaponsInInventory[row + col].transform.SetParent(segment.transform);
                }
            }

            //Place the divider at the proper vertical location
            segment.transform.localPosition = new Vector3(0, -92.5f * ((row / 10) + 1), 0);
            // The divider for row r, counting from 0, sits at y = -92.5 * (r + 1), so the second
            // row is at -185; 92.5 is the same step Update scrolls by.
            inventoryRows.Add(segment);
            scrollLimit++;
        }
    }

    //Throws a random selection of projectiles in the inventory
    public void ResupplyWeapons(int amountResupplied, int specificResupply = -1)
    {
        // AI tanks get every count set to -1 whatever amountResupplied is.
        if (GetComponent<AIHandler>() != null && GetComponent<AIHandler>().isAI)
        {
            for (int i = 0; i < WeaponCount.GetLength(0); i++)
            {
                WeaponCount[i] = -1;
            }
            return;
        }

        // The firing range fills every slot to GameControl.startingWeapons and ignores
        // amountResupplied. Game modes other than the three checked here leave the counts
        // unchanged.
        if (GameControl.gameMode == GameControl.GameModes.FiringRange)
        {
            for (int i = 0; i < WeaponCount.GetLength(0); i++)
            {
                WeaponCount[i] = GameControl.startingWeapons;
            }
            return;
        }


        if (GameControl.gameMode == GameControl.GameModes.TowerOfTurrets)
        {
            // Resets the tank's shot counter before drawing amountResupplied random weapons.
            tank.shotsUntilResupply = GameControl.shotsPerResupply;

            //Didn't want to go through the trouble of making this work together with the other SupplyWeapon call
            SupplyWeapons(amountResupplied);
        }
    }

    //Check the current level progression, then supply the inventory with a weapon from the proper tiers
    public void SupplyWeapons(int weaponCount, bool haveToResearch = true, bool emitName = false)
    {
        if (haveToResearch)
        {
            // Random.Range(0, 100) yields 0 to 99, so tiers 1-5 are picked with chances of 46%,
            // 25%, 15%, 10% and 4%; x = 70 gives tier 2 and x = 96 gives tier 5. A draw whose
            // weapon is not marked in SaveInfo.weaponResearch is dropped, and the loop draws again
            // without lowering weaponCount.
            while (weaponCount > 0)
            {
                int x = Random.Range(0, 100);

                if (x <= 45)
                {
                    lastWepTier = 1;
                    int index = Random.Range(0, GameControl.WeaponTier1.Count);

                    // FindWeaponNumber turns the tier-list entry into its index in WeaponList,
                    // which is also its WeaponCount slot.
                    if (GameControl.gc.GetComponent<SaveInfo>().weaponResearch[GameControl.FindWeaponNumber(GameControl.WeaponTier1[index])])
                    {
                        lastWepNum = GameControl.FindWeaponNumber(GameControl.WeaponTier1[index]);
                        weaponCount--;
                        WeaponCount[lastWepNum]++;
                    }
                }
                else if (x <= 70)
                {
                    lastWepTier = 2;
                    int index = Random.Range(0, GameControl.WeaponTier2.Count);

                    if (GameControl.gc.GetComponent<SaveInfo>().weaponResearch[GameControl.FindWeaponNumber(GameControl.WeaponTier2[index])])
                    {
                        lastWepNum = GameControl.FindWeaponNumber(GameControl.WeaponTier2[index]);
                        weaponCount--;
                        WeaponCount[lastWepNum]++;
                    }
                }
                else if (x <= 85)
                {
                    lastWepTier = 3;
                    int index = Random.Range(0, GameControl.WeaponTier3.Count);

                    if (GameControl.gc.GetComponent<SaveInfo>().weaponResearch[GameControl.FindWeaponNumber(GameControl.WeaponTier3[index])])
                    {
                        lastWepNum = GameControl.FindWeaponNumber(GameControl.WeaponTier3[index]);
                        weaponCount--;
                        WeaponCount[lastWepNum]++;
                    }
                }
                else if (x <= 95)
                {
                    lastWepTier = 4;
                    int index = Random.Range(0, GameControl.WeaponTier4.Count);

                    if (GameControl.gc.GetComponent<SaveInfo>().weaponResearch[GameControl.FindWeaponNumber(GameControl.WeaponTier4[index])])
                    {
                        lastWepNum = GameControl.FindWeaponNumber(GameControl.WeaponTier4[index]);
                        weaponCount--;
                        WeaponCount[lastWepNum]++;
                    }
                }
                else
                {
                    lastWepTier = 5;
                    int index = Random.Range(0, GameControl.WeaponTier5.Count);

                    if (GameControl.gc.GetComponent<SaveInfo>().weaponResearch[GameControl.FindWeaponNumber(GameControl.WeaponTier5[index])])
                    {
                        lastWepNum = GameControl.FindWeaponNumber(GameControl.WeaponTier5[index]);
                        weaponCount--;
                        WeaponCount[lastWepNum]++;
                    }
                }
            }
        }
        else
        {
            //More direct form of ResupplyWeapons
            while (weaponCount > 0)
            {
                // Same tier odds, but every draw counts, so exactly weaponCount weapons are added.
                int x = Random.Range(0, 100);

                if (x <= 45)
                {
                    lastWepTier = 1;
                    int index = Random.Range(0, GameControl.WeaponTier1.Count);

                    lastWepNum = GameControl.FindWeaponNumber(GameControl.WeaponTier1[index]);
                    weaponCount--;
                    WeaponCount[lastWepNum]++;
                }
                else if (x <= 70)
                {
                    lastWepTier = 2;
                    int index = Random.Range(0, GameControl.WeaponTier2.Count);

                    lastWepNum = GameControl.FindWeaponNumber(GameControl.WeaponTier2[index]);
                    weaponCount--;
                    WeaponCount[lastWepNum]++;
                }
                else if (x <= 85)
                {
                    lastWepTier = 3;
                    int index = Random.Range(0, GameControl.WeaponTier3.Count);

                    lastWepNum = GameControl.FindWeaponNumber(GameControl.WeaponTier3[index]);
                    weaponCount--;
                    WeaponCount[lastWepNum]++;
                }
                else if (x <= 95)
                {
                    lastWepTier = 4;
                    int index = Random.Range(0, GameControl.WeaponTier4.Count);

                    lastWepNum = GameControl.FindWeaponNumber(GameControl.WeaponTier4[index]);
                    weaponCount--;
                    WeaponCount[lastWepNum]++;
                }
                else
                {
                    lastWepTier = 5;
                    int index = Random.Range(0, GameControl.WeaponTier5.Count);

                    lastWepNum = GameControl.FindWeaponNumber(GameControl.WeaponTier5[index]);
                    weaponCount--;
                    WeaponCount[lastWepNum]++;
                }
            }
        }

        // Only the last weapon drawn is shown, even when several were added in this call.
        if (emitName)
        {
            GameObject nameText = Instantiate(tank.GetComponent<Deaths>().damageNumber);

            if (lastWepTier == 1)
                nameText.GetComponent<TMPro.TextMeshPro>().color = Color.HSVToRGB(0, 0, 0.75f);
            else if (lastWepTier == 2)
                nameText.GetComponent<TMPro.TextMeshPro>().color = Color.HSVToRGB(0.28f, 0.68f, 0.4f);
            else if (lastWepTier == 3)
                nameText.GetComponent<TMPro.TextMeshPro>().color = Color.HSVToRGB(0.58f, 1, 0.71f);
            else if (lastWepTier == 4)
                nameText.GetComponent<TMPro.TextMeshPro>().color = Color.HSVToRGB(0.78f, 0.74f, 0.54f);
            else
                nameText.GetComponent<TMPro.TextMeshPro>().color = Color.HSVToRGB(0.15f, 1, 1);

            nameText.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2, this.transform.position.z);
            nameText.SetActive(true);
            // The Deaths component's damageNumber object is reused as the label, with notDamage
            // set and damage carrying the tier.
            nameText.GetComponent<DamageNumber>().notDamage = true;
            nameText.GetComponent<DamageNumber>().damage = lastWepTier;
            nameText.GetComponent<DamageNumber>().timeScale = 4.5f;
            nameText.GetComponent<TMPro.TextMeshPro>().text = "+" + GameControl.WeaponList[lastWepNum].GetComponent<WeaponBasic>().weaponName;

            //Add Directional Force
            nameText.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(UnityEngine.Random.Range(-6, 2) + 2, UnityEngine.Random.Range(2, 4), UnityEngine.Random.Range(-6, 2) + 2), ForceMode.Impulse);
            // Random.Range with ints excludes its upper bound, so the impulse above gets -4 to 3
            // on x and z and 2 or 3 on y. A drag of 1 then slows the label.
            nameText.GetComponent<Rigidbody>().drag = 1;
        }
    }

    private void Start()
    {
        // tank has to be fetched before ResupplyWeapons runs, since the tower mode writes
        // tank.shotsUntilResupply.
        tank = GetComponent<Initialization>();

        // AI tanks size the array from AIWeaponList and get no starting supply here.
        if (GetComponent<AIHandler>() != null && GetComponent<AIHandler>().isAI)
        {
            WeaponCount = new int[GameControl.AIWeaponList.Length];
            return;
        }

        WeaponCount = new int[GameControl.WeaponList.Length];
        ResupplyWeapons(GameControl.startingWeapons);
    }

    private void Update()
    {
        //Open the Inventory
        if (PlayerPrefs.GetString("Inventory Preference") == "Press and Click" && tank.isPlayer)
        {
            // In "Press and Click" mode the key toggles the inventory and a clicked entry is
            // applied on the next Update. Any other stored preference, including none, uses the
            // hold mode in the else branch.
            if (Input.GetKeyDown(GameControl.gc.inventory))
            {
                if (open)
                {
                    CloseInventory();
                    Cursor.lockState = CursorLockMode.Locked;
                }
                else if (!tank.paused && !tank.isCurrentlyShooting )
                {
                    // Leaves the scoped view before the inventory opens.
                    GetComponent<CameraControl>().ScopeOut();

                    OpenInventory();
                }
            }

            // clickSelection comes from InventoryWeapon.ClickOn; it is applied, cleared and the
            // inventory closed in one step.
            if (clickSelection != -1 && open)
            {
                GetComponent<Shooting>().weapon = clickSelection;
                clickSelection = -1;
                CloseInventory();

                Cursor.lockState = CursorLockMode.Locked;
            }
        }
        else
        {
            // Hold mode: key down opens, and key up applies the hovered weapon if there is one and
            // closes. Both checks are skipped while isCurrentlyShooting is set.
            if (!tank.paused && tank.isPlayer)
            {
                if (Input.GetKeyDown(GameControl.gc.inventory) && !tank.isCurrentlyShooting)
                {
                    GetComponent<CameraControl>().ScopeOut();

                    OpenInventory();
                }

                if (Input.GetKeyUp(GameControl.gc.inventory) && !tank.isCurrentlyShooting)
                {
                    if (hoverSelection != -1)
                    {
                        GetComponent<Shooting>().weapon = hoverSelection;
                        hoverSelection = -1;
                    }

                    CloseInventory();

                    Cursor.lockState = CursorLockMode.Locked;
                }
            }
        }

        //Scroll through the inventory if it is open
        if (open)
        {
            // Scrolling down raises the list by one row step of 92.5 and increments scrollPos;
            // scrolling up does the reverse. scrollPos stays between 0 and scrollLimit.
            if (Input.mouseScrollDelta.y < 0 && scrollPos < scrollLimit)
            {
                scrollPos += 1;
                inventoryList.localPosition = new Vector3(inventoryList.localPosition.x, inventoryList.localPosition.y + 92.5f, inventoryList.localPosition.z);
            }
            else if (Input.mouseScrollDelta.y > 0 && scrollPos > 0)
            {
                scrollPos -= 1;
                inventoryList.localPosition = new Vector3(inventoryList.localPosition.x, inventoryList.localPosition.y - 92.5f, inventoryList.localPosition.z);
            }

            // Only rows scrollPos to scrollPos + 2 stay active; for example scrollPos 2 shows rows
            // 2, 3 and 4.
            for (int i = 0; i < inventoryRows.Count; i++)
            {
                if (i == scrollPos || i == scrollPos + 1 || i == scrollPos + 2)
                {
                    inventoryRows[i].SetActive(true);
                }
                else
                {
                    inventoryRows[i].SetActive(false);
                }
            }
        }

        if (ReloadInventory == true)
        {
            ReloadInventory = false;
            UpdateInventory();
        }


        // Also runs for AI tanks, where ResupplyWeapons only sets counts back to -1. The counter
        // is reset here first, and the tower mode resets it again inside ResupplyWeapons.
        if (tank.shotsUntilResupply <= 0)
        {
            tank.shotsUntilResupply = GameControl.shotsPerResupply;
            ResupplyWeapons(GameControl.shotsPerResupply);
        }


        if (giveWeapons)
        {
            giveWeapons = false;
            SupplyWeapons(numberOfWeapons, needResearch);
        }
    }
}
