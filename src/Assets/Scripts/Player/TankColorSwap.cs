/*
 * Switches a tank between the blue and red material sets: any child MeshRenderer, inactive ones
 * too, using one of GameControl's six team materials gets the same shade of the chosen team, and
 * others are left alone.
 */
using UnityEngine;

public class TankColorSwap : MonoBehaviour {

    //Each renderer takes its team's material of the same shade
    public void ChangeColor(bool isFriendly) {
        foreach (MeshRenderer part in GetComponentsInChildren<MeshRenderer>(true)) {
            // Both teams are matched, so the swap works in either direction.
            if (part.sharedMaterial == GameControl.blueLight || part.sharedMaterial == GameControl.redLight) {
                part.material = isFriendly ? GameControl.blueLight : GameControl.redLight;
            } else if (part.sharedMaterial == GameControl.blueMid || part.sharedMaterial == GameControl.redMid) {
                part.material = isFriendly ? GameControl.blueMid : GameControl.redMid;
            } else if (part.sharedMaterial == GameControl.blueDark || part.sharedMaterial == GameControl.redDark) {
                part.material = isFriendly ? GameControl.blueDark : GameControl.redDark;
            }
        }
    }
}
