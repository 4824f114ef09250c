/*
 * Drives the main menu end to end through a Session, which feeds scripted engine commands to a
 * host and reads back object state or printed output. Each test starts a fresh Session with an
 * empty save, acts through commands such as send, set, point, wait and frames, and asserts on what
 * get and screen report. Settings, key bindings and research are checked to persist by opening a
 * second Session on the first one's save file. Because the engine's state is static, assertions
 * can also read GameControl, SceneManager and PlayerPrefs directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test depends on the Session constructor reloading the engine and scene, so nothing from an
/// earlier test carries over.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// The container of the weapon tree instances; paths below pick one tree with a #n segment and
    /// one weapon slot with [###-n].
    /// </summary>
    const string Trees = "Canvas/Weapons/Viewport/Tree Parent";

    [Fact]
    public void MenuGlidesToAPositionInAboutASecondAndIgnoresAnUnknownOne()
    {
        Session s = new Session();
        // An unknown position name prints an error and leaves the menu camera at the origin, even
        // after five more frames.
        Assert.Contains("Error: SetMenuPosition couldn't set string nowhere", s.Run("frames 1\nsend Canvas UIControl.SetMenuPosition nowhere\nframes 5"));
        Assert.Equal("(0.00, 0.00, 0.00)", s.Get("Menu Camera", "Transform.position"));

        // Thirty frames after asking for the settings position, the camera is halfway, at x 25; by
        // 62 frames it has reached x 50 and logged success.
        s.Run("send Canvas UIControl.SetMenuPosition settings\nframes 30");
        Assert.Equal("(25.00, 0.00, 0.00)", s.Get("Menu Camera", "Transform.position"));
        Assert.Contains("Sucessfully set position to settings", s.Run("frames 32"));
        Assert.Equal("(50.00, 0.00, 0.00)", s.Get("Menu Camera", "Transform.position"));
    }

    [Fact]
    public void SettingsAreSavedAndShownAgainOnTheNextStart()
    {
        Session s = new Session();
        // The verbatim string gives one command per line, and Session.Run trims each line's
        // indentation before passing it to the host.
        string shown = s.Run(@"frames 1
            set Canvas/Volume Slider.value -40
            set Canvas/Sensitivity Slider.value 2.345
            set ""Canvas/Scoped Sensitivity"" Slider.value 5
            set Canvas/Quality TMP_Dropdown.value 2
            set Canvas/Resolution TMP_Dropdown.value 0
            send Canvas UIControl.PressAndClick
            screen");
        Assert.Contains("Canvas/Volume/Number: 50%", shown);
        // The typed 2.345 is shown rounded to two places, and the scoped slider's value of 5 is
        // capped at that maximum.
        Assert.Contains("Canvas/Sensitivity/Number: 2.35", shown);
        //The scoped slider's maximum follows the sensitivity
        Assert.Contains("Canvas/Scoped Sensitivity: 2.35", shown);
        // The scoped label shows value / maximum.
        Assert.Contains("Canvas/Scoped Sensitivity/Number: 2.35 / 2.35", shown);
        Assert.Equal("Press and Click", PlayerPrefs.GetString("Inventory Preference"));
        s.Run("send Canvas UIControl.HoldAndRelease");
        Assert.Equal("Hold and Release", PlayerPrefs.GetString("Inventory Preference"));

        //Lowering the sensitivity below the scoped one brings the scoped one down to it
        s.Run("set Canvas/Sensitivity Slider.value 1.2");
        Assert.Equal("1.2", s.Get("Canvas/Scoped Sensitivity", "Slider.value"));
        Assert.Equal("1.2 / 1.2", s.Get("Canvas/Scoped Sensitivity/Number", "TextMeshProUGUI.text"));
        // Lowering the scoped value also writes it to PlayerPrefs at once, with no explicit save
        // step.
        Assert.Equal(1.2f, PlayerPrefs.GetFloat("sensitivityScoped"));

        // A new Session on the same prefs file restarts the engine against the saved values, which
        // is how reloading on start is checked.
        shown = new Session(s.prefs).Run("frames 1\nscreen");
        Assert.Contains("Canvas/Resolution: 0 1280 x 720", shown);
        Assert.Contains("Canvas/Quality: 2 High", shown);
        Assert.Contains("Canvas/Volume: -40", shown);
        Assert.Contains("Canvas/Volume/Number: 50%", shown);
        Assert.Contains("Canvas/Sensitivity/Number: 1.2", shown);
        Assert.Contains("Canvas/Scoped Sensitivity/Number: 1.2 / 1.2", shown);
    }

    [Fact]
    public void KeyBindingsDefaultAndOutlastARestart()
    {
        Session s = new Session();
        // The seven binding fields are read in this order, and a fresh save gives W S A D I Space
        // F.
        Assert.Equal("W S A D I Space F", string.Join(" ", new[] { "forward", "backward", "left", "right", "inventory", "handBrake", "toggleFlashlight" }.Select(k => s.Get("GameControl", "GameControl." + k))));
        s.Run("set GameControl GameControl.inventory K\nsend GameControl GameControl.ApplyControls");
        // ApplyControls stores the binding, since a restarted session reads K back.
        Assert.Equal("K", new Session(s.prefs).Get("GameControl", "GameControl.inventory"));
    }

    [Fact]
    public void PlayingLoadsTheModeAndLeavingBanksTheMatch()
    {
        Session s = new Session();
        s.Run("frames 1\nsend Canvas UIControl.FiringRange\nframes 2");
        // Two frames after the send are enough for the scene switch and for the mode to be
        // recorded.
        Assert.Equal("Firing Range", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("FiringRange", s.Get("GameControl", "GameControl.gameMode"));
        // On entering the range, the Tonk root's Initialization is the newest entry in the static
        // GameControl.tankList.
        Assert.Equal(s.Roots("Tonk")[0].GetComponent<Initialization>(), GameControl.tankList.Last());

        s.Run("set GameControl SaveInfo.xpEarned 50\nset GameControl SaveInfo.sinesEarned 7\nsend Canvas UIControl.MainMenu\nframes 1");
        Assert.Equal("MainMenu", s.Get("GameControl", "GameControl.gameMode"));
        // Returning to the menu clears the tank list and adds the earned 50 XP and 7 sines to the
        // totals.
        Assert.Empty(GameControl.tankList);
        Assert.Equal("50", s.Get("GameControl", "SaveInfo.totalXP"));
        Assert.Equal("7", s.Get("GameControl", "SaveInfo.sines"));
        //Never saved: a second trip banks nothing more
        Assert.Equal("0", s.Get("GameControl", "SaveInfo.xpEarned"));

        s.Run("send Canvas UIControl.TowerOfTurrets\nframes 1");
        Assert.Equal("Tower Of Turrets", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        s.Run("send Canvas UIControl.ExitGame");
        // ExitGame only raises Application.quitting, which each Session constructor resets to
        // false.
        Assert.True(Application.quitting);
    }

    [Fact]
    public void EachTreeShowsItsOwnBaseWeaponAndUnlocksByItsLevel()
    {
        Session s = new Session();
        string shown = s.Run("frames 1\nscreen");
        // Eight tree instances are created under the container.
        Assert.Equal(8, s.Roots("Canvas")[0].transform.Find("Weapons").Find("Viewport").Find("Tree Parent").childCount);
        Assert.Contains(Trees + "/Weapon Tree(Clone)/Name: Cluster", shown);
        Assert.Contains(Trees + "/Weapon Tree(Clone)/[###-4]/xp: 500 | 50§", shown);
        Assert.Contains(Trees + "/Weapon Tree(Clone)/[###-2]/Frame: RGBA(0.215, 0.400, 0.128, 1.000)", shown);
        Assert.Equal("LVL 4", s.Get(Trees + "/#3/Lock/Panel/Level", "TextMeshProUGUI.text"));
        Assert.Equal("True", s.Get(Trees + "/#3/Lock", "GameObject.activeSelf"));
        Assert.Equal("False", s.Get(Trees + "/#0/Lock", "GameObject.activeSelf"));
        // A weapon's research index is four times its tree's place plus its slot minus one, so
        // each tree's base weapon is at 0, 4, 8 or 12. With a fresh save only the first one is
        // researched.
        Assert.Equal(new[] { true, false, false, false }, new[] { 0, 4, 8, 12 }.Select(i => GameControl.gc.GetComponent<SaveInfo>().weaponResearch[i]));

        //Level 4 unlocks the fourth tree and researches its base weapon
        s.Run("set GameControl SaveInfo.level 4\nsend \"" + Trees + "/#3\" WeaponTree.UpdateWeapons");
        Assert.Equal("False", s.Get(Trees + "/#3/Lock", "GameObject.activeSelf"));
        // Tree #3 slot 1 maps to 3 × 4 + 1 − 1 = 12.
        Assert.True(GameControl.gc.GetComponent<SaveInfo>().weaponResearch[12]);
    }

    [Fact]
    public void HoldingAWeaponResearchesItWithTheTreesXPAndSinesAndSavesIt()
    {
        Session s = new Session();
        string slot = Trees + "/#0/[###-4]/Button";
        // treeXP holds one XP pool per tree, eight in all, so only tree #0 has XP to spend.
        s.Run("frames 1\nset GameControl SaveInfo.treeXP 900 0 0 0 0 0 0 0\nset GameControl SaveInfo.sines 60");
        //The prerequisite, place 3, is not researched
        s.Run("point \"" + Trees + "/#0/[###-4]/Button\" left\nwait 1.2\nmouseup 0\nframes 1");
        // Holding past the delay still spends nothing, because slot 3 is not yet researched.
        Assert.Equal("[900, 0, 0, 0, 0, 0, 0, 0]", s.Get("GameControl", "SaveInfo.treeXP"));

        s.Run("point \"" + Trees + "/#0/[###-2]/Button\" left\nwait 1.2\nmouseup 0\nframes 1");
        // Researching slot 2 of tree #0 costs 100 of that tree's XP, 900 → 800.
        Assert.Equal("800", s.Get("GameControl", "SaveInfo.treeXP").Split(',')[0].Trim('['));
        // Once a slot is researched, its cost label changes to an arrow.
        Assert.Equal("|\nV", s.Get(Trees + "/#0/[###-2]/xp", "TextMeshProUGUI.text"));
        // The research is written straight to the prefs file, not only held in memory.
        Assert.Contains("weaponResearch\t11", System.IO.File.ReadAllText(s.prefs));

        //Released early: nothing is spent or researched
        s.Run("point \"" + Trees + "/#0/[###-3]/Button\" left\nwait 0.5\nmouseup 0\nframes 1");
        Assert.Equal("800", s.Get("GameControl", "SaveInfo.treeXP").Split(',')[0].Trim('['));
        Assert.False(GameControl.gc.GetComponent<SaveInfo>().weaponResearch[2]);

        s.Run("point \"" + Trees + "/#0/[###-3]/Button\" left\nwait 1.2\nmouseup 0\nframes 1");
        s.Run("point \"" + slot + "\" left\nwait 1.2\nmouseup 0\nframes 1");
        // Slot 3 and then slot 4 bring 800 down to 50. Slot 4 costs 500 XP and 50§, so slot 3 cost
        // 250 XP, and the sines go 60 → 10.
        Assert.Equal("50", s.Get("GameControl", "SaveInfo.treeXP").Split(',')[0].Trim('['));
        Assert.Equal("10", s.Get("GameControl", "SaveInfo.sines"));
        Assert.True(GameControl.gc.GetComponent<SaveInfo>().weaponResearch[3]);

        //Too little XP for the next tree's second weapon leaves it unresearched
        s.Run("set GameControl SaveInfo.level 2\nsend \"" + Trees + "/#1\" WeaponTree.UpdateWeapons\npoint \"" + Trees + "/#1/[###-2]/Button\" left\nwait 1.2\nmouseup 0\nframes 1");
        Assert.False(GameControl.gc.GetComponent<SaveInfo>().weaponResearch[5]);
    }

    [Fact]
    public void WeaponInfoShowsDamageProjectilesAndCostThroughSplitsAndStrikes()
    {
        Session s = new Session();
        string info = "Canvas/Weapons/Weapon Info";
        // A right-button press opens the info panel for that slot, and releasing it with mouseup 1
        // hides the panel again.
        s.Run("frames 1\npoint \"" + Trees + "/#3/[###-1]/Button\" right\nframes 1");
        Assert.Equal("Cluster", s.Get(info + "/Name", "TextMeshProUGUI.text"));
        // Five projectiles counts the shell plus its four bomblets.
        Assert.Equal("Average Damage: 104\nDamage Range: 90-115\nTotal Projectiles: 5", s.Get(info + "/Stats", "TextMeshProUGUI.text"));
        Assert.Equal("Splits into four bomblets when it explodes.", s.Get(info + "/Description", "TextMeshProUGUI.text"));
        s.Run("mouseup 1\nframes 1");
        Assert.Equal("False", s.Get(info, "GameObject.activeSelf"));

        s.Run("point \"" + Trees + "/#7/[###-4]/Button\" right\nframes 1");
        // Tree #7 slot 4 shows its total of seven projectiles and the same 500 XP and 50§ cost as
        // its label.
        Assert.Equal("Average Damage: 420\nDamage Range: 360-480\nTotal Projectiles: 7", s.Get(info + "/Stats", "TextMeshProUGUI.text"));
        Assert.Equal("500xp 50§", s.Get(info + "/Cost", "TextMeshProUGUI.text"));

        //The inspector's debug flag; the maximum is damage plus the whole range
        s.Run("set \"" + info + "\" WeaponInfo.newWeapon 0\nset \"" + info + "\" WeaponInfo.updateStats true\nframes 1");
        Assert.Equal("Average Damage: 45\nDamage Range: 40-50\nTotal Projectiles: 1", s.Get(info + "/Stats", "TextMeshProUGUI.text"));
        // The weapon at index 0 shows a cost of 0 XP and no sines.
        Assert.Equal("0xp", s.Get(info + "/Cost", "TextMeshProUGUI.text"));
    }

    [Fact]
    public void TreesScrollWithinTheTreesThereAre()
    {
        Session s = new Session();
        string parent = Trees;
        s.Run("frames 1\nsend Canvas WeaponScrolling.ScrollRight\nframes 10");
        // Ten frames of scrolling right move the trees by 48, which is 4.8 a frame.
        Assert.Equal("(-48.00, 0.00, 0.00)", s.Get(parent, "Transform.localPosition"));
        s.Run("frames 400");
        // However long it keeps going, scrolling stops at −960.
        Assert.Equal("(-960.00, 0.00, 0.00)", s.Get(parent, "Transform.localPosition"));
        s.Run("send Canvas WeaponScrolling.StopScrolling\nscroll -1\nframes 1");
        // Once StopScrolling is sent, one notch of the wheel moves back by 19.2, from −960 to
        // −940.8.
        Assert.Equal("(-940.80, 0.00, 0.00)", s.Get(parent, "Transform.localPosition"));
        s.Run("send Canvas WeaponScrolling.ScrollLeft\nframes 400");
        // Scrolling left stops at 0 and goes no further.
        Assert.Equal("(0.00, 0.00, 0.00)", s.Get(parent, "Transform.localPosition"));
    }
}
