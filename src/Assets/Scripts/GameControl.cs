/*
 * Holds game-wide state in static fields, so any script can reach prefabs, materials, rules and
 * weapon catalogues without a reference to the scene object. Awake copies inspector-assigned
 * prefabs and materials into those statics, picks the game mode from the active scene name, loads
 * key bindings from PlayerPrefs and builds the weapon tier lists. Most static helpers need that to
 * have run first. Spawning places enemies on terrain found by a downward raycast. SetLoadout shows
 * and registers the model pieces for the chosen parts, and SetStats turns the same part choices
 * into modifiers over the tonk prefab's base stats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One scene instance supplies inspector references; almost everything else is static and outlives
/// scene loads. Weapon numbers used throughout are indexes into WeaponList, so they stay valid only
/// until the next ReloadWeaponLists call.
/// </summary>
public class GameControl : MonoBehaviour
{

    public enum Buffs
    {
        Speed,
        Quickloading,
        Regeneration,
        Shield,
        Accuracy,
        Damageboost
    }

    public enum Debuffs
    {
        Slowness,
        Blindness,
        Stun,
        Inverted,
        Slowloading,
        Inaccuracy,
        Weaponloss,
        Damagedampen,
        Deafen
    }


    /// <summary>
    /// Awake sets this from the active scene name, and UpdateRules uses it to choose the ammunition
    /// rules.
    /// </summary>
    public enum GameModes
    {
        MainMenu,
        FiringRange,
        TowerOfTurrets
    }

    /// <summary>
    /// Set by the first GameControl to run Awake; ApplyControls and SetStats read instance data
    /// through it, so they fail if no instance has awoken yet.
    /// </summary>
    public static GameControl gc;
    public static string version = "publicDEV10";

    //The list of versions whites can be spawned at
        public static List<string> whiteVersions = new List<string>() { "devException" };

    /// <summary>
    /// Inspector slots; Awake copies them into the static fields below so static code can use them
    /// without an instance.
    /// </summary>
    public Material blueLightC, blueMidC, blueDarkC;
    public Material redLightC, redMidC, redDarkC;
    public Material highlightC;
    public Material deadC;
    public static Material blueLight, blueMid, blueDark;
    public static Material redLight, redMid, redDark;
    public static Material highlight;
    public static Material dead;
    /// <summary>
    /// Inspector prefab slots mirrored into the static Tonk, Tower, Target, HealthDispenser and
    /// crate fields during Awake.
    /// </summary>
    public GameObject tonkPrefab, towerPrefab, targetPrefab, healthDispenserPrefab;
    public GameObject woodenCratePrefab, reinforcedCratePrefab, enchantedCratePrefab;
    /// <summary>
    /// Works as a one-shot trigger: when set true, the next Update clears it and rebuilds the
    /// weapon lists.
    /// </summary>
    public bool reloadInventories = false;

    /// <summary>
    /// Static, so it keeps its last value across scene loads; Awake changes it only for the two
    /// recognised scene names.
    /// </summary>
    public static GameModes gameMode = GameModes.MainMenu;
    public static bool friendlyFire = false;
    /// <summary>
    /// Set by UpdateRules: -1 in the firing range and 15 in Tower Of Turrets, otherwise left at its
    /// previous value.
    /// </summary>
    public static int startingWeapons;
    /// <summary>
    /// Assigned only for Tower Of Turrets (10); the firing range leaves whatever value it already
    /// held.
    /// </summary>
    public static int shotsPerResupply;
    public static GameObject Tonk;
    public static GameObject Tower, Target, HealthDispenser;
    public static GameObject WoodenCrate, ReinforcedCrate, EnchantedCrate;
    /// <summary>
    /// Filled from Resources in ReloadWeaponLists; its array order defines the weapon numbers that
    /// FindWeaponTier and ColorWeaponFrame take.
    /// </summary>
    public  static GameObject[] WeaponList;
    /// <summary>
    /// Each tier list holds prefab names from WeaponList, sorted by the tier marker in the name;
    /// they are recreated empty on every reload.
    /// </summary>
    public static List<string> WeaponTier1;
    public static List<string> WeaponTier2;
    public static List<string> WeaponTier3;
    public static List<string> WeaponTier4;
    public static List<string> WeaponTier5;
    /// <summary>
    /// Loaded alongside WeaponList but kept separate; nothing here tiers or numbers it.
    /// </summary>
    public static GameObject[] AIWeaponList;
    public static List<Initialization> tankList = new List<Initialization>();
    /// <summary>
    /// Found once in Awake as the first TerrainCollider in the scene; stays null if the scene has
    /// none.
    /// </summary>
    public static TerrainCollider terrain;

    //Input settings
        public KeyCode forward
        {
            // Each binding is read from PlayerPrefs in Awake and written back by ApplyControls
            // under the same key string.
            get; set;
        }

        public KeyCode backward
        {
            get; set;
        }

        public KeyCode left
        {
            get; set;
        }

        public KeyCode right
        {
            get; set;
        }

        public KeyCode handBrake
        {
            get; set;
        }

        public KeyCode inventory
        {
            get; set;
        }

        public KeyCode toggleFlashlight
        {
            get; set;
        }

    /// <summary>
    /// Picks a random point in the map quadrant x from -240 to -11 and z from 10 to 239. The upper
    /// bound is excluded by the integer Random.Range overload. It casts a ray straight down from
    /// height 100 against the Terrain layer only. If the ray misses, nothing spawns. Otherwise it
    /// creates an enemy tonk with one of three options for each part, each equally likely.
    /// </summary>
    public void SpawnTonk()
    {
        float x = Random.Range(-240, -10);
        float z = Random.Range(10, 240);

        // The layer mask is built by shifting 1 by the layer index, so only colliders on the layer
        // named Terrain can be hit; a missing layer name gives index -1 and a mask that matches
        // nothing useful.
        if (Physics.Raycast(new Vector3(x, 100, z), Vector3.down, out RaycastHit hit, 1000, 1 << LayerMask.NameToLayer ("Terrain")))
        {
            // Spawns one unit above the hit point, tilted so the tank's up axis matches the slope
            // normal, then spun to a random heading from -180 to 179 degrees.
            Initialization tonkScript = Instantiate(Tonk, new Vector3(x, hit.point.y + 1, z), Quaternion.FromToRotation(Vector3.up, hit.normal) * Quaternion.Euler(0, Random.Range(-180, 180), 0)).GetComponent<Initialization>();
            tonkScript.isPlayer = false;
            tonkScript.isFriendly = false;
            tonkScript.name = "Tonk";

            //Randomize parts
                //Randomize tracks
                    int parts = Random.Range(1, 4);
                    if (parts == 1)
                    {
                        tonkScript.tracks = Initialization.TrackParts.metal;
                    }

                    else if (parts == 2)
                    {
                        tonkScript.tracks = Initialization.TrackParts.rubber;
                    }

                    else
                    {
                        tonkScript.tracks = Initialization.TrackParts.wheels;
                    }
                    
                //Randomize side girders
                    parts = Random.Range(1, 4);
                    if (parts == 1)
                    {
                        tonkScript.girders = Initialization.GirderParts.girder;
                    }

                    else if (parts == 2)
                    {
                        tonkScript.girders = Initialization.GirderParts.sideSkirts;
                    }
                    
                    else
                    {
                        tonkScript.girders = Initialization.GirderParts.none;
                    }
                    
                //Randomize armor level
                    parts = Random.Range(1, 4);
                    if (parts == 1)
                    {
                        tonkScript.armorLevel = Initialization.ArmorParts.light;
                    }

                    else if (parts == 2)
                    {
                        tonkScript.armorLevel = Initialization.ArmorParts.medium;
                    }

                    else
                    {
                        tonkScript.armorLevel = Initialization.ArmorParts.heavy;
                    }

                //Randomize turret type
                    parts = Random.Range(1, 4);
                    if (parts == 1)
                    {
                        tonkScript.turret = Initialization.TurretParts.closed;
                    }

                    else if (parts == 2)
                    {
                        tonkScript.turret = Initialization.TurretParts.open;
                    }

                    else
                    {
                        tonkScript.turret = Initialization.TurretParts.none;
                    }
                    
                //Randomize barrel type
                    parts = Random.Range (1, 4);
                    if (parts == 1)
                    {
                        tonkScript.barrel = Initialization.BarrelParts.rifled;
                    }

                    else if (parts == 2)
                    {
                        tonkScript.barrel = Initialization.BarrelParts.smooth;
                    }

                    else
                    {
                        tonkScript.barrel = Initialization.BarrelParts.suppressed;
                    }
        }
    }

    /// <summary>
    /// Applies the numeric rules for the current gameMode; MainMenu matches neither branch and
    /// leaves both values untouched.
    /// </summary>
    public void UpdateRules()
    {
        if (gameMode == GameModes.FiringRange)
        {
            startingWeapons = -1;//infinite ammo
        }

        else if (gameMode == GameModes.TowerOfTurrets)
        {
            startingWeapons = 15;
            shotsPerResupply = 10;
        }
    }

    /// <summary>
    /// Uses the same random area and terrain raycast as SpawnTonk, but spawns from the Tower
    /// prefab, marks it as AI and picks a random tower type instead of parts. A missed raycast
    /// spawns nothing.
    /// </summary>
    public void SpawnTower()
    {
        float x = Random.Range(-240, -10);
        float z = Random.Range(10, 240);

        if (Physics.Raycast(new Vector3(x, 100, z), Vector3.down, out RaycastHit hit, 1000, 1 << LayerMask.NameToLayer ("Terrain")))
        {
            Initialization tankScript = Instantiate(Tower, new Vector3(x, hit.point.y + 1, z), Quaternion.FromToRotation(Vector3.up, hit.normal) * Quaternion.Euler(0, Random.Range(-180, 180), 0)).GetComponent<Initialization>();
            tankScript.isPlayer = false;
            tankScript.isFriendly= false;
            tankScript.GetComponent<AIHandler>().isAI = true;
            tankScript.name = "Tower";
            
            // The random index runs from 0 to the member count minus one and is cast straight to
            // the enum, which lands on a real member only while TowerType's values are numbered
            // consecutively from zero.
            tankScript.GetComponent<AIHandler>().towerType = (AIHandler.TowerType) Random.Range(0, System.Enum.GetValues(typeof(AIHandler.TowerType)).Length);
        }
    }

    /// <summary>
    /// Coroutine, so a MonoBehaviour must start it with StartCoroutine because this class is static
    /// here. It waits respawnDelay seconds, then builds a new target at the given pose, carrying
    /// over health, armor, movement range and speed. After that it destroys the old object. The
    /// delay itself is copied too, so the replacement respawns on the same timer when it is used
    /// again.
    /// </summary>
    public static IEnumerator ReplaceTarget(GameObject tGameObject, Vector3 tPosition, Quaternion tRotation, RangeTarget.DeathType deathType, int health, int armor, float armorP, float respawnDelay, float tHorizDist, float tVertDist, float tMoveSpeed)
    {
        yield return new WaitForSeconds(respawnDelay);

        GameObject tTargetS = Instantiate(Target, tPosition, tRotation);
        tTargetS.name = "Target";
        RangeTarget tTargetSS = tTargetS.GetComponent<RangeTarget>();
        tTargetSS.health = health;
        tTargetSS.armor = armor;
        tTargetSS.armorP = armorP;
        tTargetSS.respawnDelay = respawnDelay;
        tTargetSS.deathType = deathType;

        // Movement settings are copied so the new target repeats the old one's path.
        tTargetSS.horizontalDistance = tHorizDist;
        tTargetSS.verticalDistance = tVertDist;
        tTargetSS.movementSpeed = tMoveSpeed;

        // The new target is already in place before the old one is removed; the null check also
        // passes over an object Unity has already destroyed, since Unity's equality treats
        // destroyed objects as null.
        if (tGameObject != null)
        {
            Destroy(tGameObject);
        }
    }

    /// <summary>
    /// Tints a UI border by the tier of weapon number `weapon`. For example, tier 1 gives a light
    /// grey (hue 0, saturation 0, value 0.75) and tier 5 a bright yellow-orange (hue 0.15, full
    /// saturation and value). Any unknown tier, including the -1 from FindWeaponTier, falls back to
    /// red.
    /// </summary>
    public static void ColorWeaponFrame(int weapon, Image border)
    {
        try
        {
            // FindWeaponTier indexes WeaponList directly, so a number such as -1 or one past the
            // end throws; the catch below turns that into the same red fallback.
            int weaponTier = FindWeaponTier(weapon);

            if (weaponTier == 1)
            {
                border.color = Color.HSVToRGB(0, 0, 0.75f);
            }

            else if (weaponTier == 2)
            {
                // Tiers 2 to 4 step through green (hue 0.28), blue (0.58) and purple (0.78), each
                // at reduced brightness.
                border.color = Color.HSVToRGB(0.28f, 0.68f, 0.4f);
            }

            else if (weaponTier == 3)
            {
                border.color = Color.HSVToRGB(0.58f, 1, 0.71f);
            }

            else if (weaponTier == 4)
            {
                border.color = Color.HSVToRGB(0.78f, 0.74f, 0.54f);
            }

            else if (weaponTier == 5)
            {
                border.color = Color.HSVToRGB(0.15f, 1, 1);
            }

            else
            {
                Debug.LogWarning("ColorWewaponBorder() couldn't find a weapon tier. Using red instead.");
                border.color = Color.red;
            }
        }

        catch//yes, this is a poor way to do it, but it works without any issues
        {
            Debug.LogWarning("ColorWewaponBorder() couldn't find a weapon tier. Using red instead.");
            border.color = Color.red;
        }
    }

    /// <summary>
    /// Order matters: the mode and rules are set first, then statics are published, then bindings
    /// are parsed, and the weapon lists are loaded last. A later instance does not replace gc, but
    /// it still overwrites every static assignment below.
    /// </summary>
    void Awake()
    {
        if (gc == null)
        {
            gc = this;
        }

        // Only these two exact scene names change the mode; any other scene keeps the gameMode
        // left over from the previous scene.
        if (SceneManager.GetActiveScene().name == "Firing Range")
        {
            gameMode = GameModes.FiringRange;
            UpdateRules();
        }

        else if (SceneManager.GetActiveScene().name == "Tower Of Turrets")
        {
            gameMode = GameModes.TowerOfTurrets;
            UpdateRules();
        }

        blueLight = blueLightC;
        blueMid = blueMidC;
        blueDark = blueDarkC;
        redLight = redLightC;
        redMid = redMidC;
        redDark = redDarkC;

        // Enum.Parse throws if a stored string is not a KeyCode name, which would stop the rest of
        // Awake. Missing keys fall back to the default letters shown.
        forward = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("forwardKey", "W"));
        backward = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("backwardKey", "S"));
        left = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("leftKey", "A"));
        right = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("rightKey", "D"));
        inventory = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("inventoryKey", "I"));
        handBrake = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("handBrakeKey", "Space"));
        // The key string here has no "Key" suffix, unlike the others; ApplyControls must keep
        // writing the same string or the binding will not reload.
        toggleFlashlight = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("toggleFlashlight", "F"));

        Tonk = tonkPrefab;
        Tower = towerPrefab;
        Target = targetPrefab;
        HealthDispenser = healthDispenserPrefab;

        WoodenCrate = woodenCratePrefab;
        ReinforcedCrate = reinforcedCratePrefab;
        EnchantedCrate = enchantedCratePrefab;

        // Returns the first active TerrainCollider Unity finds, or null if there is none.
        terrain = FindObjectOfType<TerrainCollider>();

        Application.targetFrameRate = 60;

        // Loads WeaponList, which the weapon-number helpers below index into.
        ReloadWeaponLists();
    }

    /// <summary>
    /// Silently ignores objects without an Initialization component. While both armorBlock and
    /// armor are positive, health loss is scaled down by armorBlock and armor is worn down by the
    /// full unscaled damage. Example: damage 40, armorBlock 0.3, armor 50 gives 28 health lost and
    /// armor 10. Damage then goes on to the object's Deaths component.
    /// </summary>
    public static void DealDamage(GameObject targetGameObject, float damageDealt, bool dealtByTank = true)
    {
        if (targetGameObject.GetComponent<Initialization>() == null)
        {
            return;
        }

        Initialization tObjectScript = targetGameObject.GetComponent<Initialization>();
        int damageTaken;

        if (tObjectScript.armorBlock > 0 && tObjectScript.armor > 0)
        {
            // Rounding happens after scaling, so a hit of 1 at armorBlock 0.5 rounds 0.5 to 0
            // (Mathf.RoundToInt rounds halves to even) and deals no health damage.
            damageTaken = Mathf.RoundToInt(damageDealt * (1 - tObjectScript.armorBlock));
            tObjectScript.armor -= Mathf.RoundToInt(damageDealt);
            // Armor is clamped at zero so the next hit skips the block branch instead of working
            // with negative armor.
            if (tObjectScript.armor < 0)
            {
                tObjectScript.armor = 0;
            }
        }

        else
        {
            // Full damage applies when either armorBlock or armor is zero.
            damageTaken = Mathf.RoundToInt(damageDealt);
        }
        tObjectScript.healthCurrent -= damageTaken;
        // Requires a Deaths component on the same object, or this throws after health has already
        // been reduced; dealtByTank is passed through unchanged.
        tObjectScript.GetComponent<Deaths>().DeathCheck(damageTaken, dealtByTank);

    }

    /// <summary>
    /// Stores the current bindings from gc as KeyCode names under the same keys Awake reads, so the
    /// next Awake restores them.
    /// </summary>
    public static void ApplyControls()
    {
        PlayerPrefs.SetString("forwardKey", gc.forward.ToString());
        PlayerPrefs.SetString("backwardKey", gc.backward.ToString());
        PlayerPrefs.SetString("leftKey", gc.left.ToString());
        PlayerPrefs.SetString("rightKey", gc.right.ToString());
        PlayerPrefs.SetString("inventoryKey", gc.inventory.ToString());
        PlayerPrefs.SetString("handBrakeKey", gc.handBrake.ToString());
        PlayerPrefs.SetString("toggleFlashlight", gc.toggleFlashlight.ToString());
    }

    /// <summary>
    /// Rebuilds every list from scratch. Each prefab name is turned back into an index with
    /// FindWeaponNumber, then that index's name is checked for a tier marker. Names with no marker
    /// go into no tier list and produce a warning. Because the lists are recreated, calling this
    /// again does not duplicate entries.
    /// </summary>
    public static void ReloadWeaponLists()
    {
        // Resources.LoadAll reads every GameObject under a Resources/Weapons folder; the returned
        // order fixes the weapon numbers used everywhere else.
        WeaponList = Resources.LoadAll<GameObject>("Weapons");
        AIWeaponList = Resources.LoadAll<GameObject>("AIWeapons");

        WeaponTier1 = new List<string>();
        WeaponTier2 = new List<string>();
        WeaponTier3 = new List<string>();
        WeaponTier4 = new List<string>();
        WeaponTier5 = new List<string>();

        for (int i = 0; i < WeaponList.Length; i++)
        {
            // The lookup runs again for each else-if, up to five times per weapon, each time
            // scanning WeaponList by name.
            if (FindWeaponTier(FindWeaponNumber(WeaponList[i].name)) == 1)
            {
                WeaponTier1.Add(WeaponList[i].name);
            }

            else if (FindWeaponTier(FindWeaponNumber(WeaponList[i].name)) == 2)
            {
                WeaponTier2.Add(WeaponList[i].name);
            }

            else if (FindWeaponTier(FindWeaponNumber(WeaponList[i].name)) == 3)
            {
                WeaponTier3.Add(WeaponList[i].name);
            }

            else if (FindWeaponTier(FindWeaponNumber(WeaponList[i].name)) == 4)
            {
                WeaponTier4.Add(WeaponList[i].name);
            }

            else if (FindWeaponTier(FindWeaponNumber(WeaponList[i].name)) == 5)
            {
                WeaponTier5.Add(WeaponList[i].name);
            }
        }
    }

    /// <summary>
    /// Reads the tier from a "-N-" marker in the weapon's prefab name, checking 1 to 5 in order. A
    /// name holding both "-1-" and "-3-" counts as tier 1. An index outside WeaponList throws
    /// instead of returning -1, which ColorWeaponFrame relies on catching.
    /// </summary>
    public static int FindWeaponTier(int weaponNumber)
    {
        if (WeaponList[weaponNumber].name.Contains("-1-"))
        {
            return 1;
        }

        else if (WeaponList[weaponNumber].name.Contains("-2-"))
        {
            return 2;
        }

        else if (WeaponList[weaponNumber].name.Contains("-3-"))
        {
            return 3;
        }

        else if (WeaponList[weaponNumber].name.Contains("-4-"))
        {
            return 4;
        }

        else if (WeaponList[weaponNumber].name.Contains("-5-"))
        {
            return 5;
        }

        else
        {
            Debug.LogWarning("Function FindWeaponTier(weaponNumber) failed to find a weapon with a string tier (" + WeaponList[weaponNumber].name + " #" + weaponNumber + ") in the name");
            // -1 marks "no tier"; callers compare against 1 to 5, so it falls through to their
            // default handling.
            return -1;
        }
    }

    /// <summary>
    /// Returns the first index whose name contains wepName as a substring, not the first exact
    /// match, so a short code can match an earlier, longer name. Returns -1 when nothing matches,
    /// and FindWeaponTier throws if given that value.
    /// </summary>
    public static int FindWeaponNumber(string wepName)
    {
        for (int i = 0; i < WeaponList.Length; i++)
        {
            if (WeaponList[i].name.Contains(wepName))
            {
                return i;
            }
        }

        Debug.LogWarning("Function FindWeaponNumber(wepName) failed to find a weapon with the code: " + wepName);
        return -1;
    }

    /// <summary>
    /// Activates the child models that match the chosen parts, hides the alternatives and appends
    /// each shown piece to the tank's partList. Every child is looked up by its exact name, so a
    /// renamed child makes Find return null and throws. partList is only appended to, so a second
    /// call on the same tank adds the pieces again.
    /// </summary>
    public static void SetLoadout(GameObject tankObj, Initialization.TrackParts tracks, Initialization.GirderParts girder, Initialization.ArmorParts armor, Initialization.TurretParts turret, Initialization.BarrelParts barrel)
    {
        Initialization tankScript = tankObj.GetComponent<Initialization>();
        Transform tObjTrans = tankObj.transform;

        //Tracks
        if (tracks == Initialization.TrackParts.rubber || tracks == Initialization.TrackParts.metal)
        {
            // Rubber and metal tracks share one tracked wheel set of 16 pieces; wheels use the
            // bare set of 10 instead.
            tObjTrans.Find("Wheels - Tracked").gameObject.SetActive(true);
            tObjTrans.Find("Wheels - Bare").gameObject.SetActive(false);

            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - L1").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - L2").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - L3").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - L4").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - L5").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - LB").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - LF").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - R1").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - R2").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - R3").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - R4").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - R5").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - RB").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - RF").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - Tracks L").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Tracked").Find("Wheels - Tracks R").gameObject);
            
            }

            else
            {
            tObjTrans.Find("Wheels - Tracked").gameObject.SetActive(false);
            tObjTrans.Find("Wheels - Bare").gameObject.SetActive(true);



            tankScript.partList.Add(tObjTrans.Find("Wheels - Bare").Find("Wheels - Bare L1").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Bare").Find("Wheels - Bare L2").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Bare").Find("Wheels - Bare L3").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Bare").Find("Wheels - Bare L4").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Bare").Find("Wheels - Bare L5").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Bare").Find("Wheels - Bare R1").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Bare").Find("Wheels - Bare R2").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Bare").Find("Wheels - Bare R3").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Bare").Find("Wheels - Bare R4").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Wheels - Bare").Find("Wheels - Bare R5").gameObject);
        }

        //Girder
        if (girder != Initialization.GirderParts.girder && girder != Initialization.GirderParts.sideSkirts)
        {
            tObjTrans.Find("Girder - L").gameObject.SetActive(false);
            tObjTrans.Find("Girder - R").gameObject.SetActive(false);
            tObjTrans.Find("Girder - Side Skirt L").gameObject.SetActive(false);
            tObjTrans.Find("Girder - Side Skirt R").gameObject.SetActive(false);
        }

        else if (girder != Initialization.GirderParts.sideSkirts)
        {
            tObjTrans.Find("Girder - Side Skirt L").gameObject.SetActive(false);
            tObjTrans.Find("Girder - Side Skirt R").gameObject.SetActive(false);
            tankScript.partList.Add(tObjTrans.Find("Girder - L").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Girder - R").gameObject);
            tObjTrans.Find("Girder - L").gameObject.SetActive(true);
            tObjTrans.Find("Girder - R").gameObject.SetActive(true);
        }

        else
        {
            // Side skirts show and register the beams as well as the skirts, four pieces in all.
            tankScript.partList.Add(tObjTrans.Find("Girder - L").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Girder - R").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Girder - Side Skirt L").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Girder - Side Skirt R").gameObject);
            tObjTrans.Find("Girder - L").gameObject.SetActive(true);
            tObjTrans.Find("Girder - R").gameObject.SetActive(true);
            tObjTrans.Find("Girder - Side Skirt L").gameObject.SetActive(true);
            tObjTrans.Find("Girder - Side Skirt R").gameObject.SetActive(true);
        }

        //Armor Level
        if (armor == Initialization.ArmorParts.light)
        {
            tObjTrans.Find("Armor - Medium").gameObject.SetActive(false);
            tObjTrans.Find("Armor - Heavy").gameObject.SetActive(false);
        }

        else if (armor != Initialization.ArmorParts.heavy)
        {
            tObjTrans.Find("Armor - Medium").gameObject.SetActive(true);
            tObjTrans.Find("Armor - Heavy").gameObject.SetActive(false);

            tankScript.partList.Add(tObjTrans.Find("Armor - Medium").Find("Armor - Back").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Medium").Find("Armor - Front").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Medium").Find("Armor - Left").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Medium").Find("Armor - Right").gameObject);
        }

        // Heavy armor picks its top plates by turret: split front and back plates when a turret is
        // fitted, one full plate when there is none.
        if (armor == Initialization.ArmorParts.heavy && turret != Initialization.TurretParts.none)
        {
            tObjTrans.Find("Armor - Heavy").Find("Armor - Top Full").gameObject.SetActive(false);

            tankScript.partList.Add(tObjTrans.Find("Armor - Heavy").Find("Armor - Top F").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Heavy").Find("Armor - Top B").gameObject);
            tObjTrans.Find("Armor - Heavy").Find("Armor - Top F").gameObject.SetActive(true);
            tObjTrans.Find("Armor - Heavy").Find("Armor - Top B").gameObject.SetActive(true);
        }

        else if (armor == Initialization.ArmorParts.heavy)
        {
            tObjTrans.Find("Armor - Heavy").Find("Armor - Top F").gameObject.SetActive(false);
            tObjTrans.Find("Armor - Heavy").Find("Armor - Top B").gameObject.SetActive(false);

            tankScript.partList.Add(tObjTrans.Find("Armor - Heavy").Find("Armor - Top Full").gameObject);
            tObjTrans.Find("Armor - Heavy").Find("Armor - Top Full").gameObject.SetActive(true);
        }

        // Heavy armor also includes the whole medium set: its four plates plus six heavy pieces,
        // with both groups switched on.
        if (armor == Initialization.ArmorParts.heavy)
        {
            tankScript.partList.Add(tObjTrans.Find("Armor - Medium").Find("Armor - Back").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Medium").Find("Armor - Front").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Medium").Find("Armor - Left").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Medium").Find("Armor - Right").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Heavy").Find("Armor - Front Corner L").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Heavy").Find("Armor - Front Corner R").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Heavy").Find("Armor - Lower Glacis Back").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Heavy").Find("Armor - Lower Glacis Front").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Heavy").Find("Armor - Top Corner L").gameObject);
            tankScript.partList.Add(tObjTrans.Find("Armor - Heavy").Find("Armor - Top Corner R").gameObject);

            tObjTrans.Find("Armor - Heavy").gameObject.SetActive(true);
            tObjTrans.Find("Armor - Medium").gameObject.SetActive(true);
        }

        //Barrel type
        if (barrel == Initialization.BarrelParts.suppressed)
        {
            // The barrel is chosen before the turret because each turret branch below moves the
            // chosen barrel.
            tankScript.barrelObject = tObjTrans.Find("Barrel - Suppressed").gameObject;
            tObjTrans.Find("Barrel - Standard").gameObject.SetActive(false);
        }

        else
        {
            tankScript.barrelObject = tObjTrans.Find("Barrel - Standard").gameObject;
            tObjTrans.Find("Barrel - Suppressed").gameObject.SetActive(false);
        }

        // Whichever barrel was chosen is switched on and registered here, so both barrel branches
        // share this step.
        tankScript.barrelObject.SetActive(true);
        tankScript.partList.Add(tankScript.barrelObject);

        //Turret type
        if (turret == Initialization.TurretParts.closed)
        {
            tankScript.turretObject = tObjTrans.Find("Turret - Closed").gameObject;
            tObjTrans.Find("Turret - Open").gameObject.SetActive(false);
            tObjTrans.Find("Turret - None").gameObject.SetActive(false);
            tObjTrans.Find("Turret - Closed").gameObject.SetActive(true);

            // Closed and open turrets seat the barrel at the same raised position, 0.7 up and 0.4
            // forward.
            tankScript.barrelObject.transform.localPosition = new Vector3(0, 0.7f, 0.4f);
            tankScript.partList.Add(tankScript.turretObject);
        }

        else if (turret == Initialization.TurretParts.open)
        {
            tankScript.turretObject = tObjTrans.Find("Turret - Open").gameObject;
            tObjTrans.Find("Turret - Closed").gameObject.SetActive(false);
            tObjTrans.Find("Turret - None").gameObject.SetActive(false);
            tObjTrans.Find("Turret - Open").gameObject.SetActive(true);

            tankScript.barrelObject.transform.localPosition = new Vector3(0, 0.7f, 0.4f);
            tankScript.partList.Add(tankScript.turretObject);
        }

        else
        {
            // With no turret, the barrel sits lower and further forward, at 0.22 up and 1.5
            // forward.
            tankScript.turretObject = tObjTrans.Find("Turret - None").gameObject;
            tObjTrans.Find("Turret - Closed").gameObject.SetActive(false);
            tObjTrans.Find("Turret - Open").gameObject.SetActive(false);
            tObjTrans.Find("Turret - None").gameObject.SetActive(true);

            tankScript.barrelObject.transform.localPosition = new Vector3(0, 0.22f, 1.5f);
            tankScript.partList.Add(tankScript.turretObject);
        }
    }

    /// <summary>
    /// Adds up per-part modifiers, resets the tank's stats to the tonk prefab's base values, then
    /// applies the modifiers. Example: metal tracks, side skirts, heavy armor, closed turret and
    /// rifled barrel give a health factor of 1 + 0.1 + 0.05 + 0.15 = 1.3. The same parts add 170 +
    /// 80 + 510 + 200 + 100 = 1060 to totalMass.
    /// </summary>
    public static void SetStats(Initialization tank)
    {
        float healthModifier = 0;
        float armorModifier = 0;
        float dmgModifier = 0;
        float acModifier = 0;
        float rlModifier = 0;
        float trModifier = 0;
        float accelerationModifier = 0;
        float maxSpeedModifier = 0;
        float turnModifier = 0;

        //tracks
        if (tank.tracks == Initialization.TrackParts.rubber)
        {
            healthModifier += 0.0f;
            armorModifier += 0f;
            dmgModifier += 0f;
            acModifier += 0f;
            rlModifier += 0f;
            trModifier += 0f;
            accelerationModifier += 0f;
            maxSpeedModifier += 0;
            turnModifier += 0;
            // totalMass is added to rather than reset, so the result includes whatever the tank
            // held before this call, and calling it twice counts the parts twice.
            tank.totalMass += 170;
            
        }

        else if (tank.tracks == Initialization.TrackParts.metal)
        {
            healthModifier += 0.1f;
            armorModifier += 0.05f;
            dmgModifier += 0f;
            acModifier += 0f;
            rlModifier += 0f;
            trModifier += 0f;
            accelerationModifier += -0.15f;
            maxSpeedModifier += -0.15f;
            turnModifier += 0f;
            tank.totalMass += 170;
            
        }

        else
        {
            healthModifier += -0.05f;
            armorModifier += 0f;
            dmgModifier += 0f;
            acModifier += 0f;
            rlModifier += 0f;
            trModifier += 0f;
            accelerationModifier += 0.1f;
            maxSpeedModifier += 0.1f;
            turnModifier += 0;
            tank.totalMass += 100;
        }

        //Girders
        if (tank.girders == Initialization.GirderParts.girder)
        {
            healthModifier += 0f;
            armorModifier += 0f;
            dmgModifier += 0f;
            acModifier += 0f;
            rlModifier += 0f;
            trModifier += 0f;
            accelerationModifier += 0f;
            maxSpeedModifier += 0;
            turnModifier += 0;
            tank.totalMass += 80;
            
        }

        else if (tank.girders == Initialization.GirderParts.sideSkirts)
        {
            healthModifier += 0.05f;
            armorModifier += 0.15f;
            dmgModifier += 0f;
            acModifier += 0f;
            rlModifier += 0f;
            trModifier += 0f;
            accelerationModifier += -0.1f;
            maxSpeedModifier += -0.1f;
            // turnModifier, like acModifier, is a flat amount added to the stat rather than a
            // fraction, so side skirts subtract 15 from turnRate.
            turnModifier += -15;
            tank.totalMass += 80;
            
        }

        else
        {
            healthModifier += -0.05f;
            armorModifier += 0f;
            dmgModifier += 0f;
            acModifier += 0f;
            rlModifier += 0f;
            trModifier += 0f;
            accelerationModifier += 0.1f;
            maxSpeedModifier += 0.1f;
            turnModifier += 0;
            tank.totalMass = tank.totalMass;
        }

        //Armor Level
        if (tank.armorLevel == Initialization.ArmorParts.medium)
        {
            healthModifier += 0f;
            armorModifier += 0f;
            dmgModifier += 0f;
            acModifier += 0f;
            rlModifier += 0f;
            trModifier += 0f;
            accelerationModifier += 0f;
            maxSpeedModifier += 0;
            turnModifier += 0;
            tank.totalMass += 200;
           
        }

        else if (tank.armorLevel == Initialization.ArmorParts.heavy)
        {
            healthModifier += 0.15f;
            armorModifier += 0.20f;
            dmgModifier += 0f;
            acModifier += 0f;
            rlModifier += 0f;
            trModifier += 0f;
            accelerationModifier += -0.2f;
            maxSpeedModifier += -0.2f;
            turnModifier += 0;
            tank.totalMass += 510;
            
        }

        else
        {
            healthModifier += -0.2f;
            armorModifier += 0f;
            dmgModifier += 0f;
            acModifier += 0f;
            rlModifier += 0f;
            trModifier += 0f;
            accelerationModifier += 0.3f;
            maxSpeedModifier += 0.3f;
            turnModifier += 0;
            tank.totalMass = tank.totalMass;
        }

        //Turret Type
        if (tank.turret == Initialization.TurretParts.closed)
        {
            healthModifier += 0f;
            armorModifier += 0f;
            dmgModifier += 0f;
            acModifier += 0f;
            rlModifier += 0f;
            trModifier += 0f;
            accelerationModifier += 0f;
            maxSpeedModifier += 0;
            turnModifier += 0;
            tank.totalMass += 200;
            
        }

        else if (tank.turret == Initialization.TurretParts.none)
        {
            healthModifier += 0;
            armorModifier += 0f;
            dmgModifier += 0.05f;
            // Accuracy changes are flat points: no turret takes 10 off, an open turret 5, a smooth
            // barrel adds 5 and a suppressed barrel takes 5.
            acModifier += -10;
            rlModifier += 0f;
            trModifier += -0.5f;
            accelerationModifier += 0f;
            maxSpeedModifier += 0f;
            turnModifier += 0;
            tank.totalMass += 40;
            
        }

        else
        {
            healthModifier += -0.1f;
            armorModifier += 0f;
            dmgModifier += 0f;
            acModifier += -5;
            rlModifier += -0.1f;
            trModifier += 0.1f;
            accelerationModifier += 0f;
            maxSpeedModifier += 0f;
            turnModifier += 0;
            tank.totalMass += 150;
            
        }

        if (tank.barrel == Initialization.BarrelParts.rifled)
        {
            healthModifier += 0f;
            armorModifier += 0f;
            dmgModifier += 0f;
            acModifier += 0f;
            rlModifier += 0f;
            trModifier += 0f;
            accelerationModifier += 0f;
            maxSpeedModifier += 0;
            turnModifier += 0;
            tank.totalMass = tank.totalMass;
            
        }

        else if (tank.barrel == Initialization.BarrelParts.smooth)
        {
            healthModifier += 0f;
            armorModifier += 0f;
            dmgModifier += 0.1f;
            acModifier += 5;
            rlModifier += 0.1f;
            trModifier += 0f;
            accelerationModifier += 0f;
            maxSpeedModifier += 0f;
            turnModifier += 0;
            tank.totalMass = tank.totalMass;
            
        }

        else
        {
            healthModifier += 0f;
            armorModifier += 0f;
            dmgModifier += -0.1f;
            acModifier += -5;
            rlModifier += -0.1f;
            trModifier += 0f;
            accelerationModifier += 0f;
            maxSpeedModifier += 0f;
            turnModifier += 0;
        }

        // Turns the summed fractions into multipliers around 1. Armor, accuracy and turn stay
        // additive, so they get no base of 1.
        healthModifier += 1;
        armorModifier += 0;
        dmgModifier += 1;
        acModifier += 0;
        rlModifier += 1;
        trModifier += 1;
        accelerationModifier += 1;
        maxSpeedModifier += 1;
        turnModifier += 0;
        // Every tank gets 100 extra mass on top of its parts.
        tank.totalMass += 100;


        // Base values come from the tonk prefab stored on gc, so gc must be set first; every tank
        // is rebuilt from the same base, whatever prefab it was spawned from.
        Initialization tonkInit = gc.tonkPrefab.GetComponent<Initialization>();
        tank.healthMax = tonkInit.healthMax;
        tank.armorBlock = tonkInit.armorBlock;
        tank.damageMod = tonkInit.damageMod;
        tank.accuracy = tonkInit.accuracy;
        tank.reloadSpeed = tonkInit.reloadSpeed;
        tank.turretRotationRate = tonkInit.turretRotationRate;
        tank.acceleration = tonkInit.acceleration;
        tank.maxSpeed = tonkInit.maxSpeed;
        tank.turnRate = tonkInit.turnRate;

        // Health is rounded after scaling: a prefab with 100 health and factor 1.3 ends at 130.
        tank.healthMax = Mathf.RoundToInt(tank.healthMax * healthModifier);
        tank.armorBlock += armorModifier;
        tank.damageMod *= dmgModifier;
        tank.accuracy += acModifier;
        tank.reloadSpeed *= rlModifier;
        tank.turretRotationRate *= trModifier;
        // Acceleration gets twice its multiplier. Wheels, no girders and light armor sum to 0.5,
        // giving 1.5 × 2 = 3 times the prefab's acceleration.
        tank.acceleration *= accelerationModifier * 2;
        tank.maxSpeed *= maxSpeedModifier;
        tank.turnRate += turnModifier;

        // reloadTime starts equal to the scaled reloadSpeed.
        tank.reloadTime = tank.reloadSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is cleared before reloading, so one request causes exactly one rebuild.
        if (reloadInventories)
        {
            reloadInventories = false;
            ReloadWeaponLists();
        }
    }
}
