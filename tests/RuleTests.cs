/*
 * Checks the game rules by driving the test host, mostly one frame at a time. Each numeric line
 * advances that many frames at 60 per second, and a line such as "1 Mouse0" plays one frame with
 * that input held. Most tests start from Play.Deployed, so the player is already past spawn
 * immunity with a shield and the LMG. The asserts read scene state directly, and some tests change
 * fields first to skip slow set-ups.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void DeployIsRefusedBeforeTheTimerAndWithNoShield()
    {
        var host = Play.New();
        var s = host.scene;
        // One frame after team choice, the deploy timer is still running.
        host.Lines("click TeamSelectedCanDeploy", "1");
        Assert.True(s.timerText.enabled);
        Assert.False(s.deployButton.activeSelf);
        host.Lines("click SelectShieldSpeed", "click DeployButtonPress");
        Assert.True(s.loadoutCanvas.activeSelf);

        // A fresh host is needed because the first one already has a shield chosen. Here 300
        // frames (5 s) end the timer, but with no shield picked the deploy is still refused.
        host = Play.New();
        s = host.scene;
        host.Lines("click TeamSelectedCanDeploy", "300", "click DeployButtonPress");
        Assert.True(s.loadoutCanvas.activeSelf);
        Assert.False(s.nick.canControl);
    }

    [Fact]
    public void HealthAndShieldNeverDropBelowOneAndHealthRegeneratesOnlyAfterFourSeconds()
    {
        var host = Play.Deployed();
        var stats = host.scene.stats;
        stats.TakeDamage(1000, "");
        stats.ShieldTakeDamage(1000);
        Assert.Equal(1, stats.currentHealth);
        Assert.Equal(1, stats.currentShieldHealth);
        // 230 frames is about 3.8 s, too soon for regeneration. The next 30 frames bring the total
        // to about 4.3 s.
        host.Play("230");
        Assert.Equal(1, stats.currentHealth);
        host.Play("30");
        Assert.InRange(stats.currentHealth, 2, 3);
        // A new hit restarts the four-second wait.
        stats.TakeDamage(1, "");
        int hit = stats.currentHealth;
        host.Play("230");
        Assert.Equal(hit, stats.currentHealth);
    }

    [Fact]
    public void ShieldPickupsAddHalfCappedOnlyWhenNotFullAndOnlyGoldenOnesAreUsedUp()
    {
        var host = Play.Deployed();
        var stats = host.scene.stats;
        // Stepping on the golden pickup at full shield leaves it in place.
        host.Teleport(0, 1, 84);
        Assert.NotNull(GameObject.Find("g1"));
        stats.currentShieldHealth = 150;
        host.Teleport(-6, 1, 88);
        Assert.Equal(200, stats.currentShieldHealth);
        // At 50 the pickup adds half of 200 (100), giving 150. The first teleport moves away so
        // the next one re-enters the trigger.
        stats.currentShieldHealth = 50;
        host.Teleport(-6, 1, 80);
        host.Teleport(-6, 1, 88);
        Assert.Equal(150, stats.currentShieldHealth);
        Assert.NotNull(GameObject.Find("p1"));
        // 150 + 100 is capped at 200, and the golden pickup is then removed.
        host.Teleport(0, 1, 80);
        host.Teleport(0, 1, 84);
        Assert.Equal(200, stats.currentShieldHealth);
        Assert.Null(GameObject.Find("g1"));
    }

    [Fact]
    public void RoundControlHoldsTheControlsUntilReleased()
    {
        var host = Play.Deployed();
        var s = host.scene;
        // Round control denies movement even when ControlInput grants it, and pressing Escape
        // twice does not bring it back.
        s.inputManager.RoundControlInput(false, true, true, true, true);
        s.inputManager.ControlInput(true, true, true, true, true);
        host.Lines("1 Escape", "1", "1 Escape");
        Assert.False(s.nick.canControl || s.lmg.canShoot || s.shieldHand.canControl);
        s.inputManager.RoundControlInput(true, true, true, true, true);
        s.inputManager.ControlInput(false, false, false, true, false);
        Assert.False(s.nick.canControl);
        Assert.True(s.lmg.canShoot && s.shieldHand.canControl);
    }

    [Fact]
    public void AbsorbChargeRaisesTheLmgBonusOnlyWhileBelowFivePerCharge()
    {
        var host = Play.Deployed();
        var lmg = host.scene.lmg;
        // The asserts imply this rule: while the bonus is below 5 × charge, add 5 × charge. With
        // 2, 0 < 10 gives 10. A second 2 fails, since 10 is not below 10. With 3, 10 < 15 gives 10
        // + 15 = 25.
        host.scene.inputManager.AbsorbCharge("lmg", 2);
        Assert.Equal(10, lmg.bonusDamage);
        host.scene.inputManager.AbsorbCharge("lmg", 2);
        Assert.Equal(10, lmg.bonusDamage);
        host.scene.inputManager.AbsorbCharge("lmg", 3);
        Assert.Equal(25, lmg.bonusDamage);
        host.scene.inputManager.AbsorbCharge("pistol", 9);
        Assert.Equal(25, lmg.bonusDamage);
    }

    [Fact]
    public void CaptureChargeNeedsAChargeAndDecaysBackToTheSavedShield()
    {
        var host = Play.Deployed("SelectShieldCapture");
        var stats = host.scene.stats;
        // With no charge, Mouse1 leaves the shield at 200.
        host.Play("1 Mouse1");
        Assert.Equal(200, stats.currentShieldHealth);
        stats.charges = 1;
        host.Lines("1", "1 Mouse1");
        Assert.Equal(300, stats.currentShieldHealth);
        // 1600 frames, about 26.7 s, let the boost decay back to the shield value saved before it.
        host.Play("1600");
        Assert.Equal(200, stats.currentShieldHealth);
    }

    [Fact]
    public void SpeedChargeNeedsAChargeTheGroundAndTheCooldown()
    {
        var host = Play.Deployed();
        var nick = host.scene.nick;
        host.Lines("1 Mouse1", "1");
        Assert.Equal(14f, nick.movementSpeed);
        nick.speedCharges = 2;
        // Jumping first puts the player in the air, so Mouse1 spends no charge.
        host.Lines("1 Space", "1 Mouse1");
        Assert.Equal(2, nick.speedCharges);
        // After landing, one charge is used. The immediate second press is blocked by the
        // cooldown, and 360 frames (6 s) later another charge goes.
        host.Lines("60", "1 Mouse1", "1", "1 Mouse1");
        Assert.Equal(1, nick.speedCharges);
        host.Lines("360", "1 Mouse1");
        Assert.Equal(0, nick.speedCharges);
    }

    [Fact]
    public void EachHintShowsOnceAndTheQuitWaitsForTheFinishMessage()
    {
        var host = Play.New();
        var s = host.scene;
        host.Teleport(0, 1, 4);
        Assert.True(s.tutText.enabled);
        // 420 frames (7 s) hide the hint. Stepping back out and in again does not show it a second
        // time.
        host.Play("420");
        Assert.False(s.tutText.enabled);
        host.Teleport(0, 1, 0);
        host.Teleport(0, 1, 4);
        Assert.False(s.tutText.enabled);
        // This zone empties the LMG and moves the first enemy group's child to y = -29.
        host.Teleport(0, 1, 30);
        Assert.Equal(0, s.lmg.currentAmmo);
        Assert.Equal(-29f, s.enemyGroups[0].transform.GetChild(0).position.y);
        host.Teleport(0, 1, -5);
        Assert.Equal("You Finnished the Tutorial!", s.tutText.text);
        // The quit happens between 590 and 610 frames (about 10 s) after the message.
        host.Play("590");
        Assert.False(Application.quitRequested);
        host.Play("20");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void DoorStaysOpenWhileTheMatStillCountsSomeone()
    {
        var host = Play.Deployed();
        host.Teleport(0, 1, 92);
        // The extra count stands for another body still on the mat, so leaving does not close the
        // door.
        host.scene.doorMat.objectsInTrigger++;
        host.Teleport(0, 1, 97);
        host.Play("20");
        Assert.True(host.scene.door.GetBool("isOpen"));
    }

    [Fact]
    public void EmptyMagazineReloadsByItselfAndROnlyReloadsWhenNotFull()
    {
        var host = Play.Deployed();
        var lmg = host.scene.lmg;
        lmg.currentAmmo = 0;
        host.Play("1");
        Assert.Equal(1, lmg.aS2.playCount);
        host.Play("120");
        Assert.Equal(30, lmg.currentAmmo);
        // A full magazine ignores R. One shot makes R start a second reload.
        host.Lines("1 R", "1");
        Assert.Equal(1, lmg.aS2.playCount);
        host.Lines("1 Mouse0", "1 R");
        Assert.Equal(2, lmg.aS2.playCount);
        host.Play("120");
        Assert.Equal(30, lmg.currentAmmo);
    }

    [Fact]
    public void ShieldHitsOnAnotherHolderGiveAbsorbChargesAndSlowTheShooter()
    {
        var host = Play.Deployed();
        // A second shield holder is placed 5 units ahead so LMG shots hit its "absorb" face. Its
        // handler is disabled, so only its fields matter.
        var holder = new GameObject("RedCarl");
        var hand = holder.AddComponent<SheildHandaler2>();
        hand.enabled = false;
        hand.shieldoutl = true;
        var face = new GameObject("absorb") { tag = "shield" };
        face.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
        face.transform.SetParent(holder.transform);
        face.transform.position = new Vector3(0, 1.6f, 5);
        host.Lines("1 Mouse0");
        Assert.True(host.scene.shieldHit.activeSelf);
        // After 9 frames the hit marker is gone and the holder has gained one charge.
        host.Lines("9");
        Assert.Equal(1, hand.absorbCharge);
        Assert.False(host.scene.shieldHit.activeSelf);
        hand.shieldoutl = false;
        host.Lines("1 Mouse0", "10");
        Assert.Equal(1, hand.absorbCharge);
        hand.shieldoutl = true;
        // At 6 the charge does not grow.
        hand.absorbCharge = 6;
        host.Lines("1 Mouse0", "10");
        Assert.Equal(6, hand.absorbCharge);

        // Renaming the face to "slower" makes the hit cut the shooter's speed to 10.
        face.name = "slower";
        host.Lines("1 Mouse0", "1");
        Assert.Equal(10f, host.scene.nick.movementSpeed);
    }
}
