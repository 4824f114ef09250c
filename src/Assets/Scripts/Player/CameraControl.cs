/*
 * Drives the player tank's camera and aiming each frame. Mouse movement builds a yaw/pitch pair in
 * mouseRotation, which rotates phantomCamera. phantomTarget then turns toward what the camera
 * looks at, at a capped rate, and its clamped angles are copied onto the turret and barrel. The
 * script also keeps the third-person camera from passing through geometry and switches between the
 * third-person and scoped cameras with their HUD sets. Tanks that are not the player only have
 * their HUD hidden in Start, and Update does nothing else for them.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {

    private Initialization tank;
    /// <summary>
    /// Scope zoom step: it rises by one for each 15-degree narrowing of the aim camera's field of
    /// view and feeds the scoped sensitivity formula.
    /// </summary>
    public int zoomLevel = 1;

    /// <summary>
    /// x is yaw, wrapped to 0..360; y is pitch, kept by ClampAngle(y, 270, 90) to 0..90 or
    /// 270..360.
    /// </summary>
    public Vector3 mouseRotation = new Vector3(0f, 0f, 0f);
    public bool isAiming;
    private Vector3 targetRotationClamped = new Vector3();

    private RaycastHit aimInfo;

    /// <summary>
    /// Distance from the tank to the third-person camera at start; camera collision only pulls the
    /// camera in for hits nearer than this.
    /// </summary>
    public float targetCameraDistance;
    private Vector3 initialCameraPos;
    private RaycastHit cameraInfo;
    private Transform cameraTP;
    private Vector3 posOld, posNew;

    private void Start() {
        tank = GetComponent<Initialization>();
        if (tank.isPlayer) {
            cameraTP = tank.cameraThirdPerson.transform;
            // The local offset is kept so the camera can snap back once nothing blocks it.
            initialCameraPos = cameraTP.localPosition;
            targetCameraDistance = Vector3.Distance(cameraTP.position, transform.position);
            posOld = cameraTP.position;
        } else {
            // Non-player tanks only hide their HUD here, and cameraTP stays unset for them.
            SetAimHUD(false);
            SetGeneralHUD(false);
        }
    }

    public void SetAimHUD(bool isActive) {
        tank.aimCornerTL.SetActive(isActive);
        tank.aimCornerTR.SetActive(isActive);
        tank.aimCornerBL.SetActive(isActive);
        tank.aimCornerBR.SetActive(isActive);
        tank.aimWallT.SetActive(isActive);
        tank.aimWallB.SetActive(isActive);
        tank.aimWallL.SetActive(isActive);
        tank.aimWallR.SetActive(isActive);
        tank.aimGuidelineL.SetActive(isActive);
        tank.aimGuidelineR.SetActive(isActive);
        tank.aimPowerHUD.SetActive(isActive);
        tank.aimPowerBar.SetActive(isActive);
        tank.aimReloadHUD.SetActive(isActive);
        tank.aimReloadBar.SetActive(isActive);
        tank.aimDot.SetActive(isActive);
        tank.aimTankParent.SetActive(isActive);
    }

    /// <summary>
    /// Fetches Initialization itself, so it works even if called before Start has assigned tank.
    /// </summary>
    public void SetGeneralHUD(bool isActive) {
        tank = GetComponent<Initialization>();
        tank.healthHUD.SetActive(isActive);
        tank.healthBar.SetActive(isActive);
        tank.healthText.SetActive(isActive);
        tank.armorHUD.SetActive(isActive);
        tank.armorBar.SetActive(isActive);
        tank.armorText.SetActive(isActive);
        tank.powerHUD.SetActive(isActive);
        tank.powerBar.SetActive(isActive);
        tank.weaponName.SetActive(isActive);
        tank.weaponImage.SetActive(isActive);
        tank.speedHUD.SetActive(isActive);
        tank.speedText.SetActive(isActive);
        tank.speedometerHUD.SetActive(isActive);
        tank.speedometerBar.SetActive(isActive);
        tank.speedometerLimit.SetActive(isActive);
        tank.reloadHUD.SetActive(isActive);
        tank.reloadBar.SetActive(isActive);
    }

    public void ScopeIn() {
        SetAimHUD(true);
        SetGeneralHUD(false);
        isAiming = true;
        tank.cameraThirdPerson.SetActive(false);
        tank.cameraAim.SetActive(true);
        // Blends from normal toward scoped sensitivity by 20% per zoom level, e.g. sensitivity 10,
        // scoped 5, zoomLevel 1 gives 10 - 5*0.2 = 9, and zoomLevel 5 gives exactly 5.
        tank.sensitivityCurrent = tank.sensitivity - (tank.sensitivity - tank.sensitivityScoped) * (0.2f * zoomLevel);
    }

    public void ScopeOut() {
        SetAimHUD(false);
        SetGeneralHUD(true);
        isAiming = false;
        tank.cameraThirdPerson.SetActive(true);
        tank.cameraAim.SetActive(false);
        tank.sensitivityCurrent = tank.sensitivity;
    }

    /// <summary>
    /// Wraps all three angles into 0..360 and uses the midpoint of the bounds to decide which bound
    /// an out-of-range angle is pulled to. With (angle, 270, 90) the midpoint is 180 and the range
    /// is normal. An angle of 200 is above the midpoint and becomes max(200, 270) = 270. An angle
    /// of 100 becomes min(100, 90) = 90. Angles of 300 or 30 are returned unchanged.
    /// </summary>
    public float ClampAngle(float angle, float maxAngle, float minAngle) {
        //Verify with range 0 to 360
        angle = Mathf.Repeat(angle, 360f);
        maxAngle = Mathf.Repeat(maxAngle, 360f);
        minAngle = Mathf.Repeat(minAngle, 360f);

        //Find midpoint between max and min angles, and wrap around
        float midpoint = Mathf.Repeat((Mathf.Abs(maxAngle) + Mathf.Abs(minAngle)) / 2f, 360f);

        //Patches to make it work at edges
        if (maxAngle == 360f) { maxAngle++; }
        if (minAngle == 360f) { minAngle++; }

        //Compare midpoint with maxAngle, minAngle, and angle
        if (maxAngle >= midpoint) { //Normal range
            if (angle > midpoint) { //Angle is pos (ex. 270 = 0 = 360) return whichever is greater weight, max or angle (ex. 360 = 280)
                return Mathf.Max(angle, maxAngle);
            } else { //Angle is neg (ex. 90 = 0) return whichever is smaller weight min or angle (ex. 0 = -80)
                return Mathf.Min(angle, minAngle);
            }
        } else { //Reverse range (need to reverse since either zero or one exceeds 360)
            if (angle < midpoint) {
                return Mathf.Max(angle, maxAngle);
            } else {
                return Mathf.Min(angle, minAngle);
            }
        }
    }

    private void Update() {
        if (tank.isPlayer) {
            if (!tank.paused && !tank.inventoryOpen) {
                mouseRotation += new Vector3(Input.GetAxis("Mouse X") * tank.sensitivityCurrent, Input.GetAxis("Mouse Y") * tank.sensitivityCurrent);
                // Yaw only wraps, while pitch is limited so the camera cannot tip past straight up
                // or down.
                mouseRotation = new Vector3(Mathf.Repeat(mouseRotation.x, 360f), ClampAngle(mouseRotation.y, 270f, 90f));
            }

            if (isAiming) {
                if (tank.turret == Initialization.TurretParts.none) {
                    // Without a turret, the horizontal bounds are shifted by the hull's yaw, and
                    // the vertical bounds by its pitch, so the scoped view stays within the hull's
                    // firing arc as the tank turns.
                    mouseRotation.x = ClampAngle(mouseRotation.x, -tank.horizontalClamp - tank.transform.eulerAngles.y, tank.horizontalClamp - tank.transform.eulerAngles.y);
                    mouseRotation.y = ClampAngle(mouseRotation.y, tank.verticalClampTopNoTurret + tank.transform.eulerAngles.x, tank.verticalClampBottomNoTurret + tank.transform.eulerAngles.x);
                } else {
                    mouseRotation.y = ClampAngle(mouseRotation.y, tank.verticalClampTopTurret, tank.verticalClampBottomTurret);
                }
            }

            // Casts from the tank toward the third-person camera for up to 6 units, ignoring the
            // "Tonk" layer so the tank itself doesn't block the view.
            if (Physics.Raycast(transform.position, (cameraTP.position - transform.position).normalized, out cameraInfo, 6f, ~(1 << LayerMask.NameToLayer("Tonk")))) {
                Debug.DrawRay(transform.position, (cameraTP.position - transform.position).normalized * 6f, Color.red, Time.deltaTime);
                // A hit closer than the normal camera distance but over 2 units away puts the
                // camera 0.5 units in front of the hit, on the tank side. A hit within 2 units, or
                // between the normal distance and 5.9, leaves the camera where it was last frame.
                if (Vector3.Distance(transform.position, cameraInfo.point) < targetCameraDistance && Vector3.Distance(transform.position, cameraInfo.point) > 2f) {
                    tank.cameraThirdPerson.transform.position = Vector3.MoveTowards(cameraInfo.point, transform.position, 0.5f);
                } else if (cameraInfo.distance > 5.9f) {
                    tank.cameraThirdPerson.transform.localPosition = initialCameraPos;
                }
            } else {
                tank.cameraThirdPerson.transform.localPosition = initialCameraPos;
            }

            // Yaw is negated because mouseRotation.x grows with rightward mouse movement.
            tank.phantomCamera.transform.rotation = Quaternion.Euler(mouseRotation.y, -mouseRotation.x, 0);
            // Not scoped and looking at something: the turret aims at the hit point, so the shot
            // converges on what the camera's centre sees. Otherwise it follows the camera
            // direction itself.
            if (Physics.Raycast(cameraTP.position, cameraTP.forward, out aimInfo, 1000f) && !isAiming) {
                Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.forward * 1000f, Color.yellow, Time.deltaTime);
                Debug.DrawRay(tank.phantomTarget.transform.position, tank.phantomTarget.transform.forward * 1000f, Color.red, Time.deltaTime);
                tank.phantomAim.transform.LookAt(aimInfo.point);
                // Both branches rotate at most turretRotationRate degrees per second, so the
                // turret lags behind fast mouse moves.
                tank.phantomTarget.transform.localRotation = Quaternion.RotateTowards(tank.phantomTarget.transform.localRotation, tank.phantomAim.transform.localRotation, tank.turretRotationRate * Time.deltaTime);
            } else {
                Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.forward * 1000f, Color.red, Time.deltaTime);
                Debug.DrawRay(tank.phantomTarget.transform.position, tank.phantomTarget.transform.forward * 1000f, Color.red, Time.deltaTime);
                tank.phantomTarget.transform.localRotation = Quaternion.RotateTowards(tank.phantomTarget.transform.localRotation, tank.phantomCamera.transform.localRotation, tank.turretRotationRate * Time.deltaTime);
            }
            
            // Turretless tanks clamp both pitch and yaw of the aim to the hull arc. Turreted tanks
            // clamp only pitch, because the turret can spin freely.
            if (tank.turret == Initialization.TurretParts.none) {
                tank.phantomTarget.transform.localRotation = Quaternion.Euler(
                    ClampAngle(tank.phantomTarget.transform.localEulerAngles.x, tank.verticalClampTopNoTurret, tank.verticalClampBottomNoTurret),
                    ClampAngle(tank.phantomTarget.transform.localEulerAngles.y, -tank.horizontalClamp, tank.horizontalClamp),
                    tank.phantomTarget.transform.localEulerAngles.z
                    );
            } else {
                tank.phantomTarget.transform.localRotation = Quaternion.Euler(
                    ClampAngle(tank.phantomTarget.transform.localEulerAngles.x, tank.verticalClampTopTurret, tank.verticalClampBottomTurret),
                    tank.phantomTarget.transform.localEulerAngles.y,
                    tank.phantomTarget.transform.localEulerAngles.z
                    );
            }

            if (!tank.isDead) {
                if (tank.turret == Initialization.TurretParts.none) {
                    // Without a turret the barrel takes both angles; with one, yaw goes to the
                    // turret and pitch to the barrel.
                    tank.barrelObject.transform.localRotation = Quaternion.Euler(tank.phantomTarget.transform.localEulerAngles.x, tank.phantomTarget.transform.localEulerAngles.y, 0f);
                } else {
                    tank.turretObject.transform.localRotation = Quaternion.Euler(0f, tank.phantomTarget.transform.localEulerAngles.y, 0f);
                    tank.barrelObject.transform.localRotation = Quaternion.Euler(tank.phantomTarget.transform.localEulerAngles.x, 0f, 0f);
                }
            }

            // Right-click toggles the scope. While the tank is dead, paused or in the inventory,
            // ScopeOut runs every frame so the third-person view and general HUD stay active.
            if (!tank.isDead && !tank.paused && !tank.inventoryOpen) {
                if (Input.GetMouseButtonDown(1) && !isAiming) {
                    ScopeIn();
                } else if (Input.GetMouseButtonDown(1) && isAiming) {
                    ScopeOut();
                }

                // Scrolling down widens the view by 15 degrees while it is under 90, and scrolling
                // up narrows it while it is over 15. Each step moves zoomLevel by one and
                // recomputes scoped sensitivity with the formula used in ScopeIn.
                if (Input.mouseScrollDelta.y < 0f && tank.cameraAim.GetComponent<Camera>().fieldOfView < 90f && isAiming) {
                    tank.cameraAim.GetComponent<Camera>().fieldOfView += 15;
                    zoomLevel--;
                    tank.sensitivityCurrent = tank.sensitivity - (tank.sensitivity - tank.sensitivityScoped) * (0.2f * zoomLevel);
                } else if (Input.mouseScrollDelta.y > 0f && tank.cameraAim.GetComponent<Camera>().fieldOfView > 15 && isAiming) {
                    tank.cameraAim.GetComponent<Camera>().fieldOfView -= 15;
                    zoomLevel++;
                    tank.sensitivityCurrent = tank.sensitivity - (tank.sensitivity - tank.sensitivityScoped) * (0.2f * zoomLevel);
                }
            } else {
                ScopeOut();
            }
        }
    }
}
