/*
 * Checks how a match is set up and controlled: each scene's mode rules, the stats a saved loadout
 * gives the tank, the weapon lists and their tiers, how inventories are stocked and resupplied,
 * the two inventory input modes, and aiming with its cameras and sensitivity. Match runs the
 * optional first commands ahead of the first frame, so settings such as a loadout or sensitivity
 * are in place before the match scene loads. Values are read back through Session.Get as printed
 * text, or straight from components found by Roots.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// Rows lie under this path and slots under each row, reached with #N.
    /// </summary>
    const string Items = "Tonk/Inventory/Background/Item List";

    //A player who has been through the menu: the first tree's base weapon is researched
    static Session Match(string scene, string first = "")
    {
        Session s = new Session();
        s.Run(first + "\nframes 1\nscene " + scene + "\nframes 1");
        return s;
    }

    [Fact]
    public void EachModeHasItsRules()
    {
        Session s = Match("Firing Range");
        // Firing Range has no starting count: -1, the same value its inventories hold for every
        // weapon below.
        Assert.Equal("-1", s.Get("GameControl", "GameControl.startingWeapons"));
        s.Run("scene Tower Of Turrets\nframes 1");
        // Loading the next scene in the same session switches to Tower Of Turrets rules: 15
        // starting weapons, a resupply every 10 shots.
        Assert.Equal("TowerOfTurrets 15 10", string.Join(" ", new[] { "gameMode", "startingWeapons", "shotsPerResupply" }.Select(m => s.Get("GameControl", "GameControl." + m))));
    }

    [Fact]
    public void TheSavedLoadoutBuildsThePlayersTank()
    {
        //Turret none, barrel suppressed, armor heavy, tracks wheels, girders none
        Session s = Match("Firing Range", "set GameControl SaveInfo.loadout " + string.Join(" ", "001001001001001".Select(c => c == '1')) + "\nsend GameControl SaveInfo.SaveStats");
        GameObject tank = s.Roots("Tonk")[0];
        // Each group shows only the chosen option's object.
        Assert.False(tank.transform.Find("Wheels - Tracked").gameObject.activeSelf);
        Assert.True(tank.transform.Find("Wheels - Bare").gameObject.activeSelf);
        Assert.False(tank.transform.Find("Girder - L").gameObject.activeSelf);
        Assert.True(tank.transform.Find("Armor - Heavy").gameObject.activeSelf);
        Assert.False(tank.transform.Find("Barrel - Standard").gameObject.activeSelf);
        Assert.True(tank.transform.Find("Turret - None").gameObject.activeSelf);
        Assert.Equal("[none, suppressed, heavy, wheels, none]", "[" + string.Join(", ", new[] { "turret", "barrel", "armorLevel", "tracks", "girders" }.Select(p => s.Get("Tonk", "Initialization." + p))) + "]");

        //Health 500 * (1 - 0.05 - 0.05 + 0.15), armor block 0.5 + 0.2, and so on
        Initialization init = tank.GetComponent<Initialization>();
        Assert.Equal(525, init.healthMax);
        Assert.Equal(525, init.healthCurrent);
        Assert.Equal(0.7f, init.armorBlock, 4);
        Assert.Equal(0.95f, init.damageMod, 4);
        Assert.Equal(-5f, init.accuracy, 4);
        Assert.Equal(4.5f, init.reloadTime, 4);
        Assert.Equal(45f, init.turretRotationRate, 4);
        Assert.Equal(200f, init.acceleration, 4);
        Assert.Equal(30f, init.maxSpeed, 4);
        Assert.Equal(45f, init.turnRate, 4);
        // The five masses add to 1500.
        Assert.Equal(750 + 100 + 510 + 40 + 100, init.totalMass);
        Assert.StartsWith("Blue", tank.transform.Find("Turret - None").GetComponent<MeshRenderer>().sharedMaterial.name);

        //The gun shows its weapon once reloaded
        Assert.Equal("", s.Get("Tonk/weaponName", "TextMeshProUGUI.text"));
        // 4.6 s just passes the 4.5 s reloadTime that Shooting.NewWeapon waits before filling the
        // HUD with the chosen weapon's name, image and frame colour.
        s.Run("wait 4.6");
        Assert.Equal("Shell", s.Get("Tonk/weaponName", "TextMeshProUGUI.text"));
        Assert.Equal("RGBA(0.750, 0.750, 0.750, 1.000)", s.Get("Tonk/weaponFrame", "Image.color"));
    }

    [Fact]
    public void WeaponListsSortIntoTiersByName()
    {
        Session s = Match("Firing Range");
        Assert.Equal(32, GameControl.WeaponList.Length);
        // 9 + 8 + 7 + 4 + 4 = 32, so each weapon sits in exactly one tier.
        Assert.Equal(new[] { 9, 8, 7, 4, 4 }, new[] { GameControl.WeaponTier1, GameControl.WeaponTier2, GameControl.WeaponTier3, GameControl.WeaponTier4, GameControl.WeaponTier5 }.Select(t => t.Count));
        Assert.Equal("TowerShell", GameControl.AIWeaponList.Single().name);
        // Codes are looked up by the bracketed start of a weapon's name: [004-4] is index 15, a
        // tier 5 weapon.
        Assert.Equal(15, GameControl.FindWeaponNumber("[004-4]"));
        Assert.Equal(5, GameControl.FindWeaponTier(15));
        // An unknown code is reported in the output, not thrown out of the test.
        Assert.Contains("failed to find a weapon with the code: [009-1]", s.Run("send GameControl GameControl.FindWeaponNumber [009-1]"));

        //No tier: the frame is red
        Assert.Contains("couldn't find a weapon tier", s.Run("send GameControl GameControl.ColorWeaponFrame -1 Tonk/weaponFrame"));
        Assert.Equal("RGBA(1.000, 0.000, 0.000, 1.000)", s.Get("Tonk/weaponFrame", "Image.color"));

        // The tier lists are static and outlive scenes; clearing one and raising reloadInventories
        // rebuilds it on the next frame.
        GameControl.WeaponTier1.Clear();
        s.Run("set GameControl GameControl.reloadInventories true\nframes 1");
        Assert.Equal(9, GameControl.WeaponTier1.Count);
    }

    [Fact]
    public void InventoriesAreSuppliedByMode()
    {
        Session s = Match("Firing Range");
        // Every Firing Range count is -1, shown in the inventory as a blank count.
        Assert.All(s.Roots("Tonk")[0].GetComponent<Inventory>().WeaponCount, c => Assert.Equal(-1, c));

        s.Run("scene Tower Of Turrets\nframes 1\nsend GameControl GameControl.SpawnTower\nframes 1");
        Inventory inventory = s.Roots("Tonk")[0].GetComponent<Inventory>();
        //15 drawn, all of the one researched weapon
        Assert.Equal(15, inventory.WeaponCount[0]);
        Assert.Equal(15, inventory.WeaponCount.Sum());
        // The spawned tower's inventory holds a single -1 entry.
        Assert.Equal(new[] { -1 }, s.Roots("Tower")[0].GetComponent<Inventory>().WeaponCount);

        // Running out of shots resupplies 10 of the researched weapon, 15 + 10 = 25, and restarts
        // the countdown at 10.
        s.Run("set Tonk Initialization.shotsUntilResupply 0\nframes 1");
        Assert.Equal(25, inventory.WeaponCount[0]);
        Assert.Equal("10", s.Get("Tonk", "Initialization.shotsUntilResupply"));

        // With needResearch only researched weapons qualify, so all 5 go to index 0: 25 + 5 = 30.
        s.Run("set Tonk Inventory.numberOfWeapons 5\nset Tonk Inventory.needResearch true\nset Tonk Inventory.giveWeapons true\nframes 1");
        Assert.Equal(30, inventory.WeaponCount[0]);
        // Without needResearch the 5 may go to any weapon, so only the total is fixed: 30 + 5 =
        // 35.
        s.Run("set Tonk Inventory.needResearch false\nset Tonk Inventory.giveWeapons true\nframes 1");
        Assert.Equal(35, inventory.WeaponCount.Sum());
    }

    [Fact]
    public void HoldAndReleaseChoosesTheHoveredWeaponFromRowsByTier()
    {
        Session s = Match("Firing Range", "set Canvas/Sensitivity Slider.value 2\nsend Canvas UIControl.SetSensitivity Canvas/Sensitivity");
        // Right button held, then I: the inventory opens, aiming ends and the cursor is freed.
        s.Run("mouse 1\nframes 1\nkey I\nframes 2");
        Assert.Equal("True", s.Get("Tonk", "Inventory.open"));
        Assert.Equal("False", s.Get("Tonk", "CameraControl.isAiming"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        //Four rows of ten, highest tier first, three shown
        Transform list = s.Roots("Tonk")[0].transform.Find("Inventory").Find("Background").Find("Item List");
        // 32 weapons fill rows of 10, 10, 10 and 2.
        Assert.Equal(new[] { 10, 10, 10, 2 }, Enumerable.Range(0, 4).Select(i => list.GetChild(i).childCount));
        Assert.Equal("Shrapnel", s.Get(Items + "/#0/#0/Name", "TextMeshProUGUI.text"));
        // The first slot holds a top-tier weapon framed in that tier's colour; its count is blank,
        // as Firing Range counts are -1.
        Assert.Equal("RGBA(1.000, 0.900, 0.000, 1.000)", s.Get(Items + "/#0/#0/Frame", "Image.color"));
        Assert.Equal("", s.Get(Items + "/#0/#0/Count", "TextMeshProUGUI.text"));
        Assert.Equal("True True True False", string.Join(" ", Enumerable.Range(0, 4).Select(i => list.GetChild(i).gameObject.activeSelf)));
        s.Run("scroll -1\nframes 1\nscroll -1\nframes 1");
        // Two scrolls down leave rows 2 to 4 shown, the lowest three of four; one scroll up brings
        // scrollPos back to 0.
        Assert.Equal("False True True True", string.Join(" ", Enumerable.Range(0, 4).Select(i => list.GetChild(i).gameObject.activeSelf)));
        s.Run("scroll 1\nframes 1");
        Assert.Equal("0", s.Get("Tonk", "Inventory.scrollPos"));

        //Right-pressing a slot shows its info until the button comes up
        Assert.Contains("Right Clicked", s.Run("point \"" + Items + "/#0/#1/Button\" right\nframes 1"));
        Assert.Equal("Thermite", s.Get("Tonk/Inventory/Weapon Info/Name", "TextMeshProUGUI.text"));
        s.Run("mouseup 1\nframes 1");
        Assert.Equal("False", s.Get("Tonk/Inventory/Weapon Info", "GameObject.activeSelf"));

        s.Run("send \"" + Items + "/#0/#2\" InventoryWeapon.HoverOver\nrelease I\nframes 1");
        Assert.Equal("False", s.Get("Tonk", "Inventory.open"));
        Assert.Equal(GameControl.FindWeaponNumber("[007-4]"), s.Roots("Tonk")[0].GetComponent<Shooting>().weapon);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void PressAndClickTogglesTheInventoryAndAClickChooses()
    {
        Session s = Match("Tower Of Turrets", "send Canvas UIControl.PressAndClick");
        // Opening the inventory clears any charged shot power.
        s.Run("set Tonk Shooting.power 3\nkey I\nframes 2");
        Assert.Equal("True", s.Get("Tonk", "Inventory.open"));
        Assert.Equal("0", s.Get("Tonk", "Shooting.power"));
        // Tower Of Turrets counts show as x15, the starting stock.
        Assert.Equal("x15", s.Get(Items + "/#0/#0/Count", "TextMeshProUGUI.text"));
        s.Run("key I\nframes 1");
        Assert.Equal("False", s.Get("Tonk", "Inventory.open"));

        s.Run("set Tonk Inventory.numberOfWeapons 40\nset Tonk Inventory.needResearch false\nset Tonk Inventory.giveWeapons true\nframes 1\nkey I\nframes 1");
        s.Run("send \"" + Items + "/#0/#0\" InventoryWeapon.ClickOn\nframes 1");
        Assert.Equal("False", s.Get("Tonk", "Inventory.open"));
        // ClickOn picks the slot's own weaponNumber and closes the inventory without a key.
        Assert.Equal(s.Get(Items + "/#0/#0", "InventoryWeapon.weaponNumber"), s.Get("Tonk", "Shooting.weapon"));
    }

    [Fact]
    public void TheMouseTurnsTheViewAndTheRightButtonScopesAndZooms()
    {
        // Both sensitivities are set through their sliders before the match: 2 normal, 1 scoped.
        Session s = Match("Firing Range", "set Canvas/Sensitivity Slider.value 2\nsend Canvas UIControl.SetSensitivity Canvas/Sensitivity\nset \"Canvas/Scoped Sensitivity\" Slider.value 1\nsend Canvas UIControl.SetSensitivityScoped \"Canvas/Scoped Sensitivity\"");
        s.Run("move 10 5\nframes 1");
        // The moves 10 and 5, times the −2 that sensitivityCurrent reads later, wrap to 340 and
        // 350.
        Assert.Equal("(340.00, 350.00, 0.00)", s.Get("Tonk", "CameraControl.mouseRotation"));
        //The turret turns toward the aim at its rate
        Assert.NotEqual("(0.00, 0.00, 0.00)", s.Get("Tonk/Turret - Closed", "Transform.localEulerAngles"));

        s.Run("mouse 1\nframes 1");
        // Scoping hides the third-person camera and health HUD and shows the aim dot.
        Assert.Equal("True", s.Get("Tonk", "CameraControl.isAiming"));
        Assert.Equal("False", s.Get("Tonk/cameraThirdPerson", "GameObject.activeSelf"));
        Assert.Equal("True", s.Get("Tonk/aimDot", "GameObject.activeSelf"));
        Assert.Equal("False", s.Get("Tonk/healthHUD", "GameObject.activeSelf"));
        // Scrolling up while scoped zooms the aim camera to 45, and sensitivity becomes −1.6.
        s.Run("scroll 1\nframes 1");
        Assert.Equal("45", s.Get("Tonk/Turret - Closed/Barrel - Standard/cameraAim", "Camera.fieldOfView"));
        Assert.Equal("-1.6", s.Get("Tonk", "Initialization.sensitivityCurrent"));

        // A second press of button 1 leaves the scope and brings sensitivity back to −2.
        s.Run("mouse 1\nframes 1");
        Assert.Equal("False", s.Get("Tonk", "CameraControl.isAiming"));
        Assert.Equal("True", s.Get("Tonk/cameraThirdPerson", "GameObject.activeSelf"));
        Assert.Equal("-2", s.Get("Tonk", "Initialization.sensitivityCurrent"));

        //A crate behind the tank blocks the third-person camera, which comes forward of it
        s.Run("set \"Wooden Crate\" Transform.position 0 2.1 -4\nframes 1");
        Assert.True(s.Roots("Tonk")[0].GetComponent<Initialization>().cameraThirdPerson.transform.localPosition.z > -4);
    }
}
