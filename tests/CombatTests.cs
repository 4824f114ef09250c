/*
 * Plays short scripted matches and checks combat outcomes: armor splitting damage, damage over
 * time, crate rewards, enemy spawns, a target respawning, an airstrike, buff logs and research
 * kept in the save. Each test feeds Session.Run newline-separated commands such as set, send, add
 * and wait, then reads state back through Get, Roots or the text Run returns. Static game state
 * such as GameControl's weapon lists lives across sessions, while each test opens a new Session
 * and a restart is a Session built from the old one's prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// One frame before loading the scene and one after, so the match has had a frame to set itself
    /// up before a test checks it.
    /// </summary>
    static Session Match(string scene = "Firing Range")
    {
        Session s = new Session();
        s.Run("frames 1\nscene " + scene + "\nframes 1");
        return s;
    }

    [Fact]
    public void ArmorBlocksAShareWhileItLastsThenDamageEndsInDeath()
    {
        Session s = Match();
        //Block 0.5: 150 dealt, 75 taken, the armor worn by 150 to none
        s.Run("send GameControl GameControl.DealDamage Tonk 150\nframes 1");
        // Health started at 500: 500 − 75 = 425.
        Assert.Equal("425 0", s.Get("Tonk", "Initialization.healthCurrent") + " " + s.Get("Tonk", "Initialization.armor"));
        // Exactly one floating number appears for the hit, showing the 75 actually taken, not the
        // 150 dealt.
        GameObject number = s.Roots("Damage Number(Clone)").Single();
        Assert.Equal("75", number.GetComponent<TMPro.TextMeshPro>().text);
        Assert.Equal(15f, number.GetComponent<TMPro.TextMeshPro>().fontSize, 3);
        Assert.Equal(new Vector3(0, 3, 0), number.transform.position);

        // With no armor left the whole 424 lands, leaving 1 health and the tank alive; the next
        // point takes it to 0 and death.
        s.Run("send GameControl GameControl.DealDamage Tonk 424\nframes 1");
        Assert.Equal("1 False", s.Get("Tonk", "Initialization.healthCurrent") + " " + s.Get("Tonk", "Initialization.isDead"));
        s.Run("send GameControl GameControl.DealDamage Tonk 1\nframes 1");
        Assert.Equal("True", s.Get("Tonk", "Initialization.isDead"));

        //Numbers go once they have floated
        s.Run("wait 2.5");
        Assert.Empty(s.Roots("Damage Number(Clone)"));

        //Heavy armor blocks more: 0.7, so 30 of 100 taken
        s = new Session();
        // Each digit becomes a bool word, False False True and so on, for fifteen loadout flags;
        // this loadout gives 525 health, so the 30 taken leaves 525 − 30 = 495.
        s.Run("frames 1\nset GameControl SaveInfo.loadout " + string.Join(" ", "001001001001001".Select(c => c == '1')) + "\nscene Firing Range\nframes 1");
        s.Run("send GameControl GameControl.DealDamage Tonk 100\nframes 1");
        Assert.Equal("495", s.Get("Tonk", "Initialization.healthCurrent"));
    }

    [Fact]
    public void DamageOverTimeHitsItsCountThroughArmorOrNotThenGoes()
    {
        Session s = Match();
        // The first hit lands in the same frame: 10 that ignores armor, so 490 health and armor
        // still 100.
        s.Run("add Tonk/Burn DamageOverTimeTracker\nset Tonk/Burn DamageOverTimeTracker.delayHits 3\nset Tonk/Burn DamageOverTimeTracker.damageRate 10\nset Tonk/Burn DamageOverTimeTracker.damageDelay 0.5\nset Tonk/Burn DamageOverTimeTracker.ignoreArmor true\nframes 1");
        Assert.Equal("490 100", s.Get("Tonk", "Initialization.healthCurrent") + " " + s.Get("Tonk", "Initialization.armor"));
        // With a 0.5 s delay the two remaining hits land within 1.6 s, 490 − 20 = 470, after which
        // the tracker object is gone.
        s.Run("wait 1.6");
        Assert.Equal("470", s.Get("Tonk", "Initialization.healthCurrent"));
        Assert.Contains("no object Tonk/Burn", s.Run("get Tonk/Burn Transform.position"));

        //Through the armor: half taken, the armor worn
        s.Run("add Tonk/Acid DamageOverTimeTracker\nset Tonk/Acid DamageOverTimeTracker.delayHits 1\nset Tonk/Acid DamageOverTimeTracker.damageRate 20\nframes 1");
        // 20 halved gives 10 taken, 470 − 10 = 460, while the armor wears by the full 20 to 80.
        Assert.Equal("460 80", s.Get("Tonk", "Initialization.healthCurrent") + " " + s.Get("Tonk", "Initialization.armor"));
    }

    [Fact]
    public void RammingACrateFastEnoughBreaksItIntoRewards()
    {
        Session s = Match();
        //Too slow: 20% of a top speed of 30 is 6
        s.Run("set Tonk Transform.position 10 0.5 0\nset Tonk Initialization.velocityLast 5.9\nframes 3");
        Assert.Single(s.Roots("Wooden Crate"));

        bool repaired = false;
        // Crate rewards are random, so up to 30 fresh matches are rammed until one repairs the
        // armor; the test fails if none does.
        for (int i = 0; i < 30 && !repaired; i++)
        {
            s = Match();
            s.Run("set Tonk Transform.position 20 0.5 0\nset Tonk Initialization.velocityLast 20\nframes 2");
            Inventory inventory = s.Roots("Tonk")[0].GetComponent<Inventory>();
            int armor = int.Parse(s.Get("Tonk", "Initialization.armor"));
            int given = inventory.WeaponCount.Count(c => c == 0);
            int names = s.Roots("Damage Number(Clone)").Length;
            // The crate loses its collider at once on the hit and is removed only later, as the
            // 2.6 s wait shows.
            Assert.Null(s.Roots("Reinforced Crate")[0].GetComponent<BoxCollider>());
            // Each reward is either a floating + label or a rise in armor above its starting 100;
            // rewards counted this way number 1 to 3.
            Assert.InRange(names + (armor > 100 ? 1 : 0), 1, 3);
            Assert.All(s.Roots("Damage Number(Clone)"), n => Assert.StartsWith("+", n.GetComponent<TMPro.TextMeshPro>().text));
            repaired = armor > 100;
            // A repaired armor lies between 150 and 100 + 3 × 99 = 397.
            if (repaired) { Assert.InRange(armor, 150, 100 + 3 * 99); }
            s.Run("wait 2.6");
            Assert.Empty(s.Roots("Reinforced Crate"));
        }
        Assert.True(repaired);
    }

    [Fact]
    public void EnemiesSpawnOnTheTerrainInTheirTeamsColours()
    {
        Session s = Match();
        // The player's tank stays the first Tonk root, so index 1 below is the spawned enemy.
        s.Run("send GameControl GameControl.SpawnTonk\nsend GameControl GameControl.SpawnTower\nframes 1");
        Initialization enemy = s.Roots("Tonk")[1].GetComponent<Initialization>();
        Assert.False(enemy.isPlayer || enemy.isFriendly);
        // Spawned at height 1 and on the negative x side, between −240 and −10.
        Assert.Equal(1f, enemy.transform.position.y, 3);
        Assert.InRange(enemy.transform.position.x, -240, -10);
        // Every renderer, inactive ones included, carries a Red material on the enemy and a Blue
        // one on the player.
        Assert.All(enemy.GetComponentsInChildren<MeshRenderer>(true), r => Assert.StartsWith("Red", r.sharedMaterial.name));
        Assert.All(s.Roots("Tonk")[0].GetComponent<Initialization>().GetComponentsInChildren<MeshRenderer>(true), r => Assert.StartsWith("Blue", r.sharedMaterial.name));
        Assert.False(enemy.cameraThirdPerson.activeSelf);

        GameObject tower = s.Roots("Tower").Single();
        Assert.True(tower.GetComponent<AIHandler>().isAI);
        Assert.Equal("Red Mid", tower.transform.Find("Tower Barrel").GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.False(tower.GetComponent<Initialization>().muzzleFlash.activeSelf);
    }

    [Fact]
    public void AFallenTargetStandsAgainAfterItsDelay()
    {
        Session s = new Session();
        // Placed at (5, 1, 20) with armor 40, killed by zeroing health and armor, then left 2.9 s,
        // just short of its 3 s respawnDelay.
        s.Run("frames 1\nscene Firing Range\nset Target Transform.position 5 1 20\nset Target RangeTarget.armor 40\nframes 1\nset Target RangeTarget.armor 0\nset Target RangeTarget.health 0\nframes 1\nwait 2.9");
        Assert.Single(s.Roots("Target"));
        // 0.2 s more passes the delay: the target stands with full health, armor back to 40 though
        // it was zeroed, at its placed position.
        s.Run("wait 0.2");
        RangeTarget target = s.Roots("Target").Single().GetComponent<RangeTarget>();
        Assert.Equal(100, target.health);
        Assert.Equal(40, target.armor);
        Assert.Equal(3f, target.respawnDelay);
        Assert.Equal(new Vector3(5, 1, 20), target.transform.position);
    }

    [Fact]
    public void ACalledStrikeDropsItsVolleysFromAbove()
    {
        Session s = Match();
        // Spawned from Resources at (5, 0, 5); 1.9 s pass without a bomb and by 2.1 s the first is
        // there.
        s.Run("spawn Weapons/[008-4]-5-Airstrike 5 0 5\nwait 1.9");
        Assert.Empty(s.Roots("Bomb(Clone)"));
        s.Run("wait 0.2");
        GameObject bomb = s.Roots("Bomb(Clone)")[0];
        // Bombs start 50 up, falling straight down at 40, turned 90° about x, within 5 of the call
        // point on x.
        Assert.Equal(new Vector3(0, -40, 0), bomb.GetComponent<Rigidbody>().velocity);
        Assert.Equal(50f, bomb.transform.position.y, 3);
        Assert.InRange(bomb.transform.position.x, 0, 10);
        Assert.Equal(90f, bomb.transform.eulerAngles.x, 1);
        s.Run("wait 1");
        Assert.Equal(6, s.Roots("Bomb(Clone)").Length);

        //Or at once, on its shooting flag
        s.Run("set \"[008-4]-5-Airstrike(Clone)\" CallWeaponStrike.shooting true\nframes 1");
        Assert.Equal(7, s.Roots("Bomb(Clone)").Length);
    }

    [Fact]
    public void BuffsAndDebuffsLogTheirEffectAndItsEnd()
    {
        Session s = Match();
        // ApplyBuff gets Speed, 2 and 1 parsed to its parameter types; the log line is in the text
        // Run returns.
        Assert.Contains("Applied Speed at 2 strength for 1 seconds.", s.Run("send Tonk ModifierHandler.ApplyBuff Speed 2 1"));
        // The debuff goes in through fields and the applyDebuff flag, read on the next frame.
        Assert.Contains("Applied Stun at 0 strength for 0.5 seconds.", s.Run("set Tonk ModifierHandler.debuff Stun\nset Tonk ModifierHandler.debuffDuration 0.5\nset Tonk ModifierHandler.applyDebuff true\nframes 1"));
        string ended = s.Run("wait 1.1");
        // After 1.1 s both have ended, the 0.5 s Stun logging its end before the 1 s Speed.
        Assert.True(ended.IndexOf("Effect Stun at 0 ended") < ended.IndexOf("Effect Speed at 2 ended"));
    }

    [Fact]
    public void TheSaveOutlastsARestartAndAScene()
    {
        Session s = new Session();
        // Research is bought by pressing a button in the menu's first weapon tree, with 100 XP set
        // on that tree.
        s.Run("frames 1\nset GameControl SaveInfo.treeXP 100 0 0 0 0 0 0 0\npoint \"Canvas/Weapons/Viewport/Tree Parent/#0/[###-2]/Button\" left\nwait 1.2");
        // A new Session from the old one's prefs acts as a restart: only what was saved carries
        // over.
        s = new Session(s.prefs);
        s.Run("frames 1\nscene Tower Of Turrets\nframes 1");
        Assert.True(GameControl.gc.GetComponent<SaveInfo>().weaponResearch[1]);
        // The 100 tree XP has been spent, and Tower Of Turrets stocks 15 shots across the first
        // two weapons.
        Assert.Equal("[0, 0, 0, 0, 0, 0, 0, 0]", s.Get("GameControl", "SaveInfo.treeXP"));
        Assert.Equal(15, s.Roots("Tonk")[0].GetComponent<Inventory>().WeaponCount.Take(2).Sum());
    }
}
