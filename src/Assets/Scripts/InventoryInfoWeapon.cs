/*
 * Sits on an inventory entry's button and is added at runtime by InventoryWeapon. A right click
 * opens the Weapon Info panel for this entry's weapon, and releasing the right mouse button
 * anywhere hides it again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventoryInfoWeapon : MonoBehaviour, IPointerDownHandler
{
    public int weaponNumber;
    public GameObject weaponInfo;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            Debug.Log("Left Clicked");
        }

        if (eventData.button == PointerEventData.InputButton.Right)
        {
            Debug.Log("Right Clicked");

            weaponInfo.SetActive(true);
            weaponInfo.GetComponent<WeaponInfo>().UpdateWeapon(weaponNumber);
        }
    }

    public void Start()
    {
        // Climbs five parents from the button to reach the object that holds the Weapon Info
        // panel.
        weaponInfo = this.transform.parent.parent.parent.parent.parent.Find("Weapon Info").gameObject;
    }

    private void Update()
    {
        if (Input.GetMouseButtonUp(1))
        {
            weaponInfo.SetActive(false);
        }
    }
}
