/*
 * Shows a floating number that faces the camera, sized and timed by how large the damage is
 * relative to the target's maximum health.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class DamageNumber : MonoBehaviour {

    public float damage;
    public Initialization tank;
    public DispenserHandler disp;
    public string preString;

    public bool notDamage;

    public float damageScale;
    public float timeScale;

    private void Start() {
        if (notDamage) {
            // For non-damage use, the size is damage doubled, limited to 5..10, and the text is
            // not set here.
            damageScale = Mathf.Clamp(damage / 5f * 10f, 5, 10);
        } else {
            if (tank != null) {
                
                // e.g. 20 damage on 200 max health is 10%, giving font size 10 and a lifetime of 1
                // second; if neither tank nor disp is set, inspector values are kept.
                damageScale = Mathf.Clamp(damage / tank.healthMax * 100, 5, 25);
                timeScale = Mathf.Clamp(damage / tank.healthMax * 10, 1, 2);
            } else if (disp != null) {
                damageScale = Mathf.Clamp(damage / disp.healthMax * 100, 5, 25);
                timeScale = Mathf.Clamp(damage / disp.healthMax * 10, 1, 2);
            }
            GetComponent<TextMeshPro>().text = preString + damage;
        }
        GetComponent<TextMeshPro>().fontSize = damageScale;

        StartCoroutine(ActivatePhysics());
    }

    private void Update() {
        transform.LookAt(Camera.main.transform);
        // LookAt points the object's forward axis at the camera, so it is turned 180 degrees to
        // show the text's readable side.
        transform.Rotate(new Vector3(0f, 180f, 0f));

        if (transform.position.y <= -100) {
            Destroy(gameObject);
        }
    }

    private IEnumerator ActivatePhysics() {
        yield return new WaitForSeconds(0.2f);

        // The collider is enabled after a short delay, then the number lives timeScale more
        // seconds.
        GetComponent<SphereCollider>().enabled = true;

        yield return new WaitForSeconds(timeScale);

        Destroy(gameObject);
    }
}
