/*
 * Holds a tank's or tower's tunable stats, part choices, scene references and runtime flags, and
 * sets the object up once in Start. For an object named Tonk, Start registers it in
 * GameControl.tankList. A player tank then reads its saved loadout, while any other tank has its
 * HUD and cameras switched off. Start then applies the parts through GameControl.SetLoadout,
 * reparents the aim camera, muzzle flash and muzzle onto the barrel, and applies stats with
 * GameControl.SetStats. Other scripts such as Inventory read and write the runtime flags here:
 * inventoryOpen, paused, isCurrentlyShooting and shotsUntilResupply. An object named Tower only
 * gets its barrel looked up, its flash hidden and its colour set.
 */
using System.Collections.Generic;
using UnityEngine;

public class Initialization : MonoBehaviour
{
    [Header("Teams")]
    public bool isFriendly = true;
    public bool isPlayer = true;

    [Header("Health")]
    public int healthMax = 500;
    public int healthCurrent = 500;
    public int armor = 100;
    public float armorBlock;
    public bool isDead;

    public float maxSpeed = 30;
    public float damageThreshold = 0.75f;
    public float maxSpeedDamage = 0.25f;
    public float turnRate = 45;
    [Header("Movement")]
    public float velocity;
    public float velocityLast;

    [Header("Turret")]
    public float turretRotationRate = 90;
    public float verticalClampTopTurret = -45;
    public float verticalClampBottomTurret = 10;
    public float verticalClampTopNoTurret = -45;
    public float verticalClampBottomNoTurret = 5;
    public float horizontalClamp = 30;

    [Header("Sensitivity")]
    public float sensitivity;
    public float sensitivityScoped;
    public float sensitivityCurrent;

    [Header("Shooting Stats")]
    public float accuracy = 10;
    public float reloadSpeed = 5;
    public float damageMod = 1;

    [Header("Read Only")]
    public int totalMass = 750;
    public float acceleration = 100;
    public float reloadTime;
    public float power;
    /// <summary>
    /// Inventory triggers a resupply when this reaches zero or below, and resets it to
    /// GameControl.shotsPerResupply at the same time.
    /// </summary>
    public int shotsUntilResupply;

    [Header("Part List")]
    private readonly bool temp;

    public List<GameObject> partList = new List<GameObject>();

    public TrackParts tracks;
    /// <summary>
    /// The order of each enum's members matches the order of its three loadout flags read in Start;
    /// for example loadout[9], [10] and [11] map to rubber, metal and wheels.
    /// </summary>
    public enum TrackParts
    {
        rubber,
        metal,
        wheels
    }
    public GirderParts girders;
    public enum GirderParts
    {
        girder,
        sideSkirts,
        none
    }
    public ArmorParts armorLevel;
    public enum ArmorParts
    {
        medium,
        light,
        heavy
    }
    public TurretParts turret;
    public enum TurretParts
    {
        closed,
        open,
        none
    }
    public BarrelParts barrel;
    public enum BarrelParts
    {
        rifled,
        smooth,
        suppressed
    }

    [Header("General")]
    public GameObject cameraThirdPerson;
    public GameObject cameraAim;
    public GameObject flashlight;
    public GameObject muzzleFlash;
    public GameObject muzzle;
    public GameObject particles;

    [Header("HUD - General")]
    public GameObject healthHUD;
    public GameObject healthBar;
    public GameObject healthText;
    public GameObject armorHUD;
    public GameObject armorBar;
    public GameObject armorText;
    public GameObject powerHUD;
    public GameObject powerBar;
    public GameObject weaponName;
    public GameObject weaponImage;
    public GameObject weaponFrame;
    public GameObject weaponAmount;
    public GameObject speedHUD;
    public GameObject speedText;
    public GameObject speedometerHUD;
    public GameObject speedometerBar;
    public GameObject speedometerLimit;
    public GameObject reloadHUD;
    public GameObject reloadBar;

    [Header("HUD - Aim")]
    public GameObject aimCornerTL;
    public GameObject aimCornerTR;
    public GameObject aimCornerBL;
    public GameObject aimCornerBR;
    public GameObject aimWallT;
    public GameObject aimWallB;
    public GameObject aimWallL;
    public GameObject aimWallR;
    public GameObject aimGuidelineL;
    public GameObject aimGuidelineR;
    public GameObject aimPowerHUD;
    public GameObject aimPowerBar;
    public GameObject aimReloadHUD;
    public GameObject aimReloadBar;
    public GameObject aimDot;
    public GameObject aimTankParent;
    public GameObject aimChasseDirection;
    public GameObject aimTurretDirection;
    public GameObject aimForwardDirection;
    public GameObject aimCameraDirection;

    [Header("HUD - Third Person")]
    public GameObject displayParent;
    public GameObject healthDisplayBorder;
    public GameObject healthDisplayBackground;
    public GameObject healthDisplayBar;
    public GameObject healthDisplayText;
    public GameObject armorDisplayBorder;
    public GameObject armorDisplayBackground;
    public GameObject armorDisplayBar;
    public GameObject armorDisplayText;
    public GameObject usernameDisplay;

    [Header("Particles")]
    public ParticleSystem smokeEngine;
    public ParticleSystem fireEngine;
    public ParticleSystem smokeBurst;
    public ParticleSystem smokePlume;
    public ParticleSystem fireball;
    public ParticleSystem explosionShrapnel;
    public GameObject smokeTrail;
    public ParticleSystem shrapnel;

    //Runtime Variables:
    public bool paused;
    /// <summary>
    /// inventoryOpen is kept in step with Inventory.open by OpenInventory and CloseInventory, and
    /// Inventory will not open while paused or isCurrentlyShooting is set.
    /// </summary>
    public bool inventoryOpen;
    public bool isCurrentlyShooting;
    public GameObject barrelObject;
    public GameObject turretObject;
    public GameObject phantomTarget;
    public GameObject phantomCamera;
    public GameObject phantomAim;

    /// <summary>
    /// Setup depends on the GameObject's name, so an object named anything other than "Tonk" or
    /// "Tower" gets none of it.
    /// </summary>
    private void Start()
    {
        //Set up initial data; Assignments in the Start function are used to access the named prefab child objects.
        if (this.name == "Tonk")
        {
            //Add to managed list
            GameControl.tankList.Add(this);

            //Load the tank's loadout into the updated list if it is a player tank
            //Note: No loadout changes during play are currently supported, so this is the only place it's needed
            if (isPlayer)
            {
                // The player starts with the cursor locked; Inventory unlocks it while the
                // inventory is open and relocks it on each close path.
                Cursor.lockState = CursorLockMode.Locked;

                SaveInfo saveInfo = GameControl.gc.GetComponent<SaveInfo>();
                // loadout is read as five groups of three flags: 0-2 turret, 3-5 barrel, 6-8
                // armor, 9-11 tracks, 12-14 girders. Within a group the first true flag wins, and
                // if none is true the part keeps its inspector value.
                if (saveInfo.loadout[0]) { turret = TurretParts.closed; }
                else if (saveInfo.loadout[1]) { turret = TurretParts.open; }
                else if (saveInfo.loadout[2]) { turret = TurretParts.none; }

                if (saveInfo.loadout[3]) { barrel = BarrelParts.rifled; }
                else if (saveInfo.loadout[4]) { barrel = BarrelParts.smooth; }
                else if (saveInfo.loadout[5]) { barrel = BarrelParts.suppressed; }

                if (saveInfo.loadout[6]) { armorLevel = ArmorParts.medium; }
                else if (saveInfo.loadout[7]) { armorLevel = ArmorParts.light; }
                else if (saveInfo.loadout[8]) { armorLevel = ArmorParts.heavy; }

                if (saveInfo.loadout[9]) { tracks = TrackParts.rubber; }
                else if (saveInfo.loadout[10]) { tracks = TrackParts.metal; }
                else if (saveInfo.loadout[11]) { tracks = TrackParts.wheels; }

                if (saveInfo.loadout[12]) { girders = GirderParts.girder; }
                else if (saveInfo.loadout[13]) { girders = GirderParts.sideSkirts; }
                else if (saveInfo.loadout[14]) { girders = GirderParts.none; }
            }
            else
            {
                // Non-player tanks get both HUD layers turned off and neither camera active.
                GetComponent<CameraControl>().SetGeneralHUD(false);
                GetComponent<CameraControl>().SetAimHUD(false);
                cameraThirdPerson.SetActive(false);
                cameraAim.SetActive(false);
            }

            //Cache the sensitivity
            sensitivity = -PlayerPrefs.GetFloat("sensitivity");
            // Both values are negated as they are read, so a stored 2 becomes -2; a missing key
            // gives GetFloat's default of 0, which stays 0.
            sensitivityScoped = -PlayerPrefs.GetFloat("sensitivityScoped");
            sensitivityCurrent = sensitivity;


            //Set object stats according to selected parts
            GameControl.SetLoadout(this.gameObject, tracks, girders, armorLevel, turret, barrel);

            //Move the camera parent to the barrel
            barrelObject.transform.parent = turretObject.transform;
            // The barrel was just parented to the turret, so the aim camera, flash and muzzle
            // placed on the barrel follow both rotations. Their offsets run along the barrel's
            // local z axis, with the flash 0.05 behind the muzzle and aim camera at 1.9.
            cameraAim.transform.parent = barrelObject.transform;
            cameraAim.transform.localPosition = new Vector3(0, 0, 1.9f);

            muzzleFlash.transform.parent = barrelObject.transform;
            muzzleFlash.transform.localPosition = new Vector3(0, 0, 1.85f);

            muzzle.transform.parent = barrelObject.transform;
            muzzle.transform.localPosition = new Vector3(0, 0, 1.9f);

            // The phantom objects only get their world position matched to the turret here; their
            // parents are not changed.
            phantomTarget.transform.position = turretObject.transform.position;
            phantomAim.transform.position = turretObject.transform.position;

            // Called after SetLoadout and after the part fields have been filled from the save, so
            // it sees this tank's final part choices.
            GameControl.SetStats(this);

            //Disable the cameras until attachment is complete
            muzzleFlash.SetActive(false);
            cameraAim.SetActive(false);

            GetComponent<TankColorSwap>().ChangeColor(isFriendly);

            // Only the player gets a starting weapon, through the Shooting.NewWeapon coroutine.
            if (isPlayer){ StartCoroutine(GetComponent<Shooting>().NewWeapon()); }

            // Set last, so the tank starts at full health using whatever healthMax holds after
            // SetStats.
            healthCurrent = healthMax;
        }
        else if (this.name == "Tower")
        {
            // Transform.Find returns null when no direct child has this name, and the .gameObject
            // access would then throw.
            barrelObject = this.transform.Find("Tower Barrel").gameObject;
            muzzleFlash.SetActive(false);

            GetComponent<TankColorSwap>().ChangeColor(isFriendly);
        }
    }
}
