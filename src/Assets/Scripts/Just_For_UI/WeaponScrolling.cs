using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class WeaponScrolling : MonoBehaviour
{
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject treeParent;

    bool scrollingLeft;
    bool scrollingRight;

    float scrollAmount;
    float scrolled;
    float scrollLimit;

    // Start is called before the first frame update
    void Start()
    {
        // Speed and limit scale with the tree count. Five trees scroll at 180 units/s with a limit
        // of 600.
        scrollAmount = GameControl.gc.GetComponent<SaveInfo>().treeXP.Count * 36; // Speed at which it scrolls, per second
        scrollLimit = GameControl.gc.GetComponent<SaveInfo>().treeXP.Count * 120; // As the weapon trees get created, it will get longer.
    }

    public void ScrollLeft()
    {
        scrollingLeft = true;
    }

    public void ScrollRight()
    {
        scrollingRight = true;
    }

    public void StopScrolling()
    {
        scrollingLeft = false;
        scrollingRight = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (scrollingLeft) // Because I want the arrows to look depressed when "activated", these commands are separate from the scrolling wheel ones.
        {
            // Movement is applied in world space, but the clamp below works in local space.
            treeParent.transform.position = new Vector3(treeParent.transform.position.x + scrollAmount * Time.deltaTime, 0, 0);
        }
        else if (scrollingRight)
        {
            treeParent.transform.position = new Vector3(treeParent.transform.position.x - scrollAmount * Time.deltaTime, 0, 0);
        }

        // The mouse wheel scrolls four times faster than the arrows.
        if (Input.mouseScrollDelta.y < 0) // To the left is negative, so we move the x axis positively.
        {
            treeParent.transform.position = new Vector3(treeParent.transform.position.x + (scrollAmount * 4 * Time.deltaTime), 0, 0);
        }
        else if (Input.mouseScrollDelta.y > 0)
        {
            treeParent.transform.position = new Vector3(treeParent.transform.position.x - (scrollAmount * 4 * Time.deltaTime), 0, 0);
        }

        // Also forces local y and z to 0 every frame.
        treeParent.transform.localPosition = new Vector3(Mathf.Clamp(treeParent.transform.localPosition.x, -scrollLimit, 0), 0, 0); // Clamps to only official trees.
    }
}
