using UnityEngine;

public class TankColorSwap : MonoBehaviour {

    //Each renderer takes its team's material of the same shade
    public void ChangeColor(bool isFriendly) {
        foreach (MeshRenderer part in GetComponentsInChildren<MeshRenderer>(true)) {
            if (part.material == GameControl.blueLight || part.material == GameControl.redLight) {
                part.material = isFriendly ? GameControl.blueLight : GameControl.redLight;
            } else if (part.material == GameControl.blueMid || part.material == GameControl.redMid) {
                part.material = isFriendly ? GameControl.blueMid : GameControl.redMid;
            } else if (part.material == GameControl.blueDark || part.material == GameControl.redDark) {
                part.material = isFriendly ? GameControl.blueDark : GameControl.redDark;
            }
        }
    }
}
