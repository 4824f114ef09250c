/*
 * Displays one inventory entry. Inventory.UpdateInventory fills its weapon number, name and sprite
 * before Start copies them to the UI, and Update refreshes the count each frame from the Inventory
 * on the root object. HoverOver and ClickOn feed the selection fields that Inventory then applies.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventoryWeapon : MonoBehaviour
{
    public int weaponNumber;
    public int weaponCount;
    public Sprite weaponImage;
    public string weaponName;

    public GameObject infoPopup;

    [SerializeField] private TextMeshProUGUI weaponNameObject;
    [SerializeField] private Image weaponImageObject;
    [SerializeField] private TextMeshProUGUI weaponCountObject;

    //Onclick, calls the inventory's selection update
    public void HoverOver()
    {
        transform.root.GetComponent<Inventory>().hoverSelection = weaponNumber;
    }

    //Onclick, calls the inventory's selection update, only works when the inventory uses point and click
    public void ClickOn()
    {
        transform.root.GetComponent<Inventory>().clickSelection = weaponNumber;
    }
    
    private void Start()
    {
        weaponNameObject.text = weaponName;
        weaponImageObject.sprite = weaponImage;

        //Create an info popup that activates on right click
        infoPopup = transform.Find("Button").gameObject;
        // The button gets an InventoryInfoWeapon carrying this entry's weapon number, which drives
        // the right-click info panel.
        infoPopup.AddComponent<InventoryInfoWeapon>();
        infoPopup.GetComponent<InventoryInfoWeapon>().weaponNumber = weaponNumber;

        GameControl.ColorWeaponFrame(weaponNumber, transform.Find("Frame").GetComponent<Image>());

    }

    private void Update()
    {
        // Reads the live count each frame, so the label changes without a rebuild; a count of -1
        // shows an empty label.
        weaponCount = this.transform.root.GetComponent<Inventory>().WeaponCount[weaponNumber];

        if (weaponCount != -1)
        {
            weaponCountObject.text = "x" + weaponCount.ToString();
        }
        else
        {
            weaponCountObject.text = "";
        }
    }
}
