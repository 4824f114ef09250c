/*
 * Builds a scene's objects in code. Every scene gets a GameControl object carrying SaveInfo, the
 * named materials and prefabs, and a Canvas with UIControl. "Main Menu" then gets the menu camera,
 * settings controls and weapon tree, and any other name gets terrain, a tank, a target and three
 * crates. Prefabs are built as ordinary objects and then taken out of the scene by Engine.Prefab,
 * so only their copies wake and update. The blue materials go into static fields first because
 * Tonk and Tower paint parts from them, and fields the scripts may keep private are filled by
 * reflection through SetField.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

//Builds the game's scenes in code: only the objects, components, names and values that the scripts look up
public static class Scenes
{
    static Material blueLight, blueMid, blueDark;

    public static void Build(string scene)
    {
        GameControl control = Obj("GameControl").AddComponent<GameControl>();
        // Added after GameControl because Engine.Wake calls Awake in the order components were
        // added, and SaveInfo.Awake reads GameControl.WeaponList.
        control.gameObject.AddComponent<SaveInfo>();
        // Kept in the static fields too, which Tonk and Tower read, so these must be set before
        // the prefabs below are built.
        control.blueLightC = blueLight = new Material { name = "Blue Light" };
        control.blueMidC = blueMid = new Material { name = "Blue Mid" };
        control.blueDarkC = blueDark = new Material { name = "Blue Dark" };
        control.redLightC = new Material { name = "Red Light" };
        control.redMidC = new Material { name = "Red Mid" };
        control.redDarkC = new Material { name = "Red Dark" };
        control.highlightC = new Material { name = "Highlight" };
        control.deadC = new Material { name = "Dead" };
        control.tonkPrefab = Engine.Prefab(Tonk());
        control.towerPrefab = Engine.Prefab(Tower());
        control.targetPrefab = Engine.Prefab(Target());
        control.woodenCratePrefab = Engine.Prefab(Crate(CrateHandler.CrateType.Wooden));
        control.reinforcedCratePrefab = Engine.Prefab(Crate(CrateHandler.CrateType.Reinforced));
        control.enchantedCratePrefab = Engine.Prefab(Crate(CrateHandler.CrateType.Enchanted));
        control.healthDispenserPrefab = Engine.Prefab(Obj("Health Dispenser"));
        control.healthDispenserPrefab.AddComponent<DispenserHandler>().healthMax = 300;

        GameObject canvas = Obj("Canvas");
        UIControl ui = canvas.AddComponent<UIControl>();
        // Only this exact name gets the menu; every other scene name gets the test range below.
        if (scene == "Main Menu")
        {
            Menu(ui);
            return;
        }

        // Unlike the prefabs, these stay in the scene: the tank 1 above the origin, the target 20
        // along z, and crates 10 apart along x at height 0.5.
        Obj("Terrain").AddComponent<TerrainCollider>();
        Tonk().transform.position = new Vector3(0, 1, 0);
        Target().transform.position = new Vector3(0, 1, 20);
        Crate(CrateHandler.CrateType.Wooden).transform.position = new Vector3(10, 0.5f, 0);
        Crate(CrateHandler.CrateType.Reinforced).transform.position = new Vector3(20, 0.5f, 0);
        Crate(CrateHandler.CrateType.Enchanted).transform.position = new Vector3(30, 0.5f, 0);
    }

    /// <summary>
    /// Sets activeSelf directly rather than through SetActive, so an object built inactive here
    /// never triggers Engine.Wake.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform, false);
        go.activeSelf = active;
        return go;
    }

    static T Add<T>(GameObject parent, string name) where T : Component => Obj(name, parent).AddComponent<T>();

    /// <summary>
    /// A wrong field name makes GetField return null, and the call then throws
    /// NullReferenceException.
    /// </summary>
    static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    static GameObject Tonk()
    {
        GameObject tank = Obj("Tonk");
        Initialization init = tank.AddComponent<Initialization>();
        init.armorBlock = 0.5f;
        tank.AddComponent<CameraControl>();
        Inventory inventory = tank.AddComponent<Inventory>();
        tank.AddComponent<Shooting>();
        tank.AddComponent<Deaths>().damageNumber = DamageNumber();
        tank.AddComponent<TankColorSwap>();
        tank.AddComponent<ModifierHandler>();
        tank.AddComponent<BoxCollider>().size = new Vector3(3, 2, 5);

        //Every part that GameControl.SetLoadout finds, in the blue shades
        Material[] shades = { blueLight, blueMid, blueDark };
        // Shared by every Parts call, so shades cycle light, mid, dark across the whole tank: the
        // 16 tracked-wheel parts leave it at 16, so "Wheels - Bare L1" gets 16 % 3 = 1, blue mid.
        int shade = 0;
        void Parts(GameObject parent, params string[] names)
        {
            foreach (string name in names)
            {
                Add<MeshRenderer>(parent, name).material = shades[shade++ % 3];
            }
        }
        // Names like "Wheels - L1" are built from the short codes, with the two track pieces added
        // last.
        Parts(Obj("Wheels - Tracked", tank), "L1 L2 L3 L4 L5 LB LF R1 R2 R3 R4 R5 RB RF".Split(' ').Select(w => "Wheels - " + w).Concat(new[] { "Wheels - Tracks L", "Wheels - Tracks R" }).ToArray());
        Parts(Obj("Wheels - Bare", tank), "L1 L2 L3 L4 L5 R1 R2 R3 R4 R5".Split(' ').Select(w => "Wheels - Bare " + w).ToArray());
        Parts(tank, "Girder - L", "Girder - R", "Girder - Side Skirt L", "Girder - Side Skirt R");
        Parts(Obj("Armor - Medium", tank), "Armor - Back", "Armor - Front", "Armor - Left", "Armor - Right");
        Parts(Obj("Armor - Heavy", tank), "Armor - Top Full", "Armor - Top F", "Armor - Top B", "Armor - Front Corner L", "Armor - Front Corner R",
            "Armor - Lower Glacis Back", "Armor - Lower Glacis Front", "Armor - Top Corner L", "Armor - Top Corner R");
        Parts(tank, "Barrel - Standard", "Barrel - Suppressed", "Turret - Closed", "Turret - Open", "Turret - None");

        //An object for every GameObject field of Initialization but the parts it is given
        foreach (FieldInfo f in typeof(Initialization).GetFields().Where(f => f.FieldType == typeof(GameObject) && f.Name != "barrelObject" && f.Name != "turretObject"))
        {
            // GetFields() with no flags returns only public fields; each match gets a child of the
            // tank named after the field, and this must run before the camera and weapon fields
            // below are used.
            f.SetValue(init, Obj(f.Name, tank));
        }
        init.cameraThirdPerson.AddComponent<Camera>();
        // The third-person camera sits 3 up and 8 behind the tank, in the tank's local space.
        init.cameraThirdPerson.transform.localPosition = new Vector3(0, 3, -8);
        init.cameraAim.AddComponent<Camera>();
        init.weaponName.AddComponent<TextMeshProUGUI>();
        init.weaponImage.AddComponent<Image>();
        init.weaponFrame.AddComponent<Image>();

        // Built inactive, so the inventory screen gets no Start or Update until something
        // activates it.
        inventory.inventoryScreen = Obj("Inventory", tank, false);
        inventory.inventoryList = Obj("Item List", Obj("Background", inventory.inventoryScreen)).transform;
        WeaponInfoPanel(inventory.inventoryScreen);

        // Fields of the slot and of the Inventory are set through SetField, which reaches them
        // whether public or not.
        GameObject slot = Engine.Prefab(Obj("Weapon Slot"));
        InventoryWeapon weapon = slot.AddComponent<InventoryWeapon>();
        Obj("Button", slot);
        Add<Image>(slot, "Frame");
        SetField(weapon, "weaponNameObject", Add<TextMeshProUGUI>(slot, "Name"));
        SetField(weapon, "weaponImageObject", Add<Image>(slot, "Image"));
        SetField(weapon, "weaponCountObject", Add<TextMeshProUGUI>(slot, "Count"));
        SetField(inventory, "inventoryWeaponPrefab", slot);
        SetField(inventory, "inventoryDividerPrefab", Engine.Prefab(Obj("Divider")));
        return tank;
    }

    static GameObject DamageNumber()
    {
        // Inactive before it becomes a prefab, so each copy starts inactive and wakes only when
        // Deaths.DeathCheck calls SetActive(true), after setting damage and tank.
        GameObject number = Engine.Prefab(Obj("Damage Number", null, false));
        number.AddComponent<TextMeshPro>();
        number.AddComponent<Rigidbody>();
        number.AddComponent<SphereCollider>().enabled = false;
        number.AddComponent<DamageNumber>();
        return number;
    }

    static void WeaponInfoPanel(GameObject parent)
    {
        // Built inactive; the same panel shape serves the tank's inventory screen and the menu's
        // weapons area.
        WeaponInfo info = Obj("Weapon Info", parent, false).AddComponent<WeaponInfo>();
        info.weapon = -1;
        info.weaponImage = Add<Image>(info.gameObject, "Image");
        info.weaponName = Add<TextMeshProUGUI>(info.gameObject, "Name");
        info.weaponStats = Add<TextMeshProUGUI>(info.gameObject, "Stats");
        info.weaponDescription = Add<TextMeshProUGUI>(info.gameObject, "Description");
        info.xpCost = Add<TextMeshProUGUI>(info.gameObject, "Cost");
        info.weaponFrame = Add<Image>(info.gameObject, "Frame");
        info.border = Add<Image>(info.gameObject, "Border");
    }

    static GameObject Tower()
    {
        GameObject tower = Obj("Tower");
        // A tower gets a muzzleFlash child and one painted part, its barrel in blue mid.
        tower.AddComponent<Initialization>().muzzleFlash = Obj("muzzleFlash", tower);
        tower.AddComponent<AIHandler>();
        tower.AddComponent<Inventory>();
        tower.AddComponent<Deaths>().damageNumber = DamageNumber();
        tower.AddComponent<TankColorSwap>();
        Add<MeshRenderer>(tower, "Tower Barrel").material = blueMid;
        return tower;
    }

    static GameObject Target()
    {
        RangeTarget target = Obj("Target").AddComponent<RangeTarget>();
        // RangeTarget.Start records these as its starting values, which it later passes with the
        // delay of 3 to GameControl.ReplaceTarget.
        target.health = 100;
        target.respawnDelay = 3;
        return target.gameObject;
    }

    static GameObject Crate(CrateHandler.CrateType type)
    {
        // The enum value gives the name, so Wooden becomes "Wooden Crate".
        GameObject crate = Obj(type + " Crate");
        crate.AddComponent<CrateHandler>().crateType = type;
        crate.AddComponent<BoxCollider>();
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<MeshRenderer>();
        crate.AddComponent<ParticleSystem>();
        return crate;
    }

    static void Menu(UIControl ui)
    {
        GameObject canvas = ui.gameObject;
        ui.menuCamera = Obj("Menu Camera").transform;
        ui.menuCamera.gameObject.AddComponent<Camera>();
        GameObject positions = Obj("Camera Positions");
        // One child per MenuPosition from 0 through exiting, each 10 further along x and turned 30
        // degrees more: value 2 sits at (20, 0, 0), turned 60 degrees.
        for (int i = 0; i <= (int)UIControl.MenuPosition.exiting; i++)
        {
            Transform position = Obj(((UIControl.MenuPosition)i).ToString(), positions).transform;
            position.localPosition = new Vector3(10 * i, 0, 0);
            position.localRotation = Quaternion.Euler(0, 30 * i, 0);
            ui.cameraPositions.Add(position);
        }

        ui.audioMixer = new AudioMixer();
        ui.resolutionDropdown = Add<TMP_Dropdown>(canvas, "Resolution");
        ui.graphicsDropdown = Add<TMP_Dropdown>(canvas, "Quality");
        ui.graphicsDropdown.AddOptions(new System.Collections.Generic.List<string> { "Low", "Medium", "High" });
        // Volume runs from -80 to 0 and starts at 0, its top, matching the 100% label; the
        // sensitivity sliders start clamped up to 0.1.
        ui.volumeSlider = Slider(canvas, "Volume", -80, 0);
        ui.volumeNumber = Add<TextMeshProUGUI>(ui.volumeSlider.gameObject, "Number");
        ui.sensitivitySlider = Slider(canvas, "Sensitivity", 0.1f, 10);
        ui.sensitivityNumber = Add<TextMeshProUGUI>(ui.sensitivitySlider.gameObject, "Number");
        ui.sensitivityScopedSlider = Slider(canvas, "Scoped Sensitivity", 0.1f, 10);
        ui.sensitivityScopedNumber = Add<TextMeshProUGUI>(ui.sensitivityScopedSlider.gameObject, "Number");
        //The labels as the designer typed them, for the sliders' starting values
        ui.volumeNumber.text = "100%";
        ui.sensitivityNumber.text = "0.1";
        ui.sensitivityScopedNumber.text = "0.1 / 0.1";
        //The settings menu's inspector joins each slider and dropdown to its handler
        ui.volumeSlider.onValueChanged.AddListener(v => ui.SetVolume());
        ui.sensitivitySlider.onValueChanged.AddListener(v => ui.SetSensitivity(ui.sensitivitySlider));
        ui.sensitivityScopedSlider.onValueChanged.AddListener(v => ui.SetSensitivityScoped(ui.sensitivityScopedSlider));
        ui.graphicsDropdown.onValueChanged.AddListener(v => ui.SetQuality());
        ui.resolutionDropdown.onValueChanged.AddListener(v => ui.SetResolution());

        GameObject weapons = Obj("Weapons", canvas);
        ui.treeParent = Obj("Tree Parent", Obj("Viewport", weapons));
        WeaponInfoPanel(weapons);
        WeaponScrolling scrolling = canvas.AddComponent<WeaponScrolling>();
        scrolling.leftArrow = Obj("Left Arrow", weapons);
        scrolling.rightArrow = Obj("Right Arrow", weapons);
        scrolling.treeParent = ui.treeParent;

        GameObject tree = Engine.Prefab(Obj("Weapon Tree"));
        WeaponTree weaponTree = tree.AddComponent<WeaponTree>();
        weaponTree.treeName = Add<TextMeshProUGUI>(tree, "Name");
        weaponTree.treeXP = Add<TextMeshProUGUI>(tree, "Tree XP");
        weaponTree.lockLevel = Add<TextMeshProUGUI>(Obj("Panel", Obj("Lock", tree)), "Level");
        // Four slots named "[###-1]" to "[###-4]", each holding a button, frame, blank image and
        // xp label, added to weaponButtons in that order.
        for (int place = 1; place <= 4; place++)
        {
            GameObject slot = Obj("[###-" + place + "]", tree);
            Obj("Button", slot).AddComponent<WeaponButtons>();
            Add<Image>(slot, "Frame");
            Add<Image>(slot, "Image").sprite = new Sprite { name = "Blank" };
            Add<TextMeshProUGUI>(slot, "xp");
            weaponTree.weaponButtons.Add(slot);
        }
        ui.weaponTree = tree;
    }

    static Slider Slider(GameObject parent, string name, float min, float max)
    {
        // The range is set before the value, so the clamp uses this slider's limits.
        Slider slider = Add<Slider>(parent, name);
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = 0; //Unity keeps a new slider's 0 within its range
        return slider;
    }
}
