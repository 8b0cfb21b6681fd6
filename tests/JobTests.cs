using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of shared/JOBS.md, played on the start's scene.</summary>
public class JobTests
{
    [Fact]
    public void SceneStartLocksTheCursorPlacesThePlayerAndPicksTheSpeedClass()
    {
        var host = Play.New();
        var s = host.scene;
        host.Teleport(5, 1, 5);
        Assert.Equal(TutorialScene.fspawnPos.z, s.player.transform.position.z);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.Equal(10, s.shields[0].transform.GetChild(0).gameObject.layer);
        Assert.Equal("Speedster", s.stats.trueName);
        Assert.Equal(200, s.stats.currentShieldHealth);
        host.Play("focus off");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        host.Play("focus on");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void LoadoutButtonsColourAndShowThePick()
    {
        var host = Play.New();
        var s = host.scene;
        // The 300 steps wait out the deploy timer; RuleTests shows the button is still hidden one
        // step after the team pick.
        host.Lines("click TeamSelectedCanDeploy", "300", "click SelectShotgun", "click SelectShieldAbsorb");
        Assert.Equal((Color)new Color32(61, 114, 63, 255), s.gunButtons[1].color);
        Assert.Equal((Color)new Color32(50, 50, 50, 255), s.gunButtons[2].color);
        Assert.Equal((Color)new Color32(61, 114, 63, 255), s.shieldButtons[3].color);
        Assert.True(s.shields[2].activeSelf);
        Assert.False(s.shields[0].activeSelf);
        var shield = s.shields[2].transform;
        Assert.Equal("absorb", shield.GetChild(0).name);
        Assert.Equal("green", shield.GetChild(1).GetComponent<MeshRenderer>().material.name);
        Assert.Equal("red", shield.GetChild(2).GetComponent<MeshRenderer>().material.name);
        Assert.Equal("Absorber", s.stats.trueName);
        Assert.Equal(300, s.stats.currentShieldHealth);
        Assert.Equal("lmg", s.weaponSelect.CurrentWeapon);
        // A disabled Behaviour put in slot 2 lets the test see that deploying with the shotgun
        // enables that slot's script.
        var shotgunScript = new GameObject("ShotgunScript").AddComponent<Behaviour>();
        shotgunScript.enabled = false;
        s.weaponSelect.GunScripts[2] = shotgunScript;
        host.Play("click DeployButtonPress");
        Assert.Equal("shotgun", s.weaponSelect.CurrentWeapon);
        Assert.True(s.fpGuns[1].activeSelf && shotgunScript.enabled);
        // Switching back to the lmg must disable the shotgun script again.
        host.Lines("click SelectLmg", "click DeployButtonPress");
        Assert.True(s.lmg.enabled);
        Assert.False(shotgunScript.enabled);
    }

    [Fact]
    public void DeploySpawnsThePlayerGivesControlAndPostsThePicks()
    {
        var output = new StringWriter();
        var console = Console.Out;
        Task.Run(() => StatsServer.Main(new[] { "8089" }));
        // Deploy posts the picks at once, so the server must already listen on 8089; the wait
        // gives up after 10000 ms.
        SpinWait.SpinUntil(() => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == 8089), 10000);
        // The server writes from another thread, hence the synchronized writer.
        Console.SetOut(TextWriter.Synchronized(output));
        Host host;
        try
        {
            host = Play.Deployed();
        }
        finally
        {
            // Restored in finally so that a throwing deploy does not leave the console captured
            // for later tests.
            Console.SetOut(console);
        }
        var s = host.scene;
        Assert.Contains("/ShieldData.php shieldPost=speed", output.ToString());
        Assert.Contains("/GunData.php gunPost=lmg", output.ToString());
        Assert.Equal(TutorialScene.spawnPos.z, s.player.transform.position.z);
        Assert.False(s.loadoutCanvas.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(s.nick.canControl && s.shieldHand.canControl && s.lmg.canShoot);
        Assert.Equal("Speedster", s.shieldNameUI.text);
        Assert.Equal(1, s.hud.alpha);
        Assert.False(s.mainCamera.activeSelf);
        Assert.Same(s.fpCam, Camera.main);
        Assert.True(s.fpGuns[2].activeSelf && s.lmg.enabled);
        Assert.True(s.shields[0].activeSelf && s.chargeUI.activeSelf);
        // Takes the word after the last "shield " in the status line.
        Assert.Equal("back", host.Status().Split("shield ")[^1].Split(' ')[0]);
    }

    [Fact]
    public void MovementWalksSprintsTurnsAndJumps()
    {
        var host = Play.Deployed();
        var t = host.scene.player.transform;
        host.Play("30 W");
        // The third argument is a precision in decimal places, not a tolerance.
        Assert.Equal(10.5f, t.position.z, 1);
        Assert.True(host.scene.nick.playerAnim.GetBool("isRunning"));
        host.Play("30 D");
        Assert.Equal(7f, t.position.x, 1);
        host.Play("1 MouseX=18 MouseY=100");
        Assert.Equal(90f, t.rotation.eulerAngles.y, 1);
        // 300 is -60 degrees, as euler angles wrap into 0 to 360.
        Assert.Equal(300f, host.scene.fpCam.transform.localEulerAngles.x, 1);
        host.Play("1 Space");
        var jumpY = t.position.y;
        Assert.True(jumpY > 1);
        // Speed drops to three quarters in the air: 14 * 0.75 = 10.5.
        Assert.Equal(14 * 0.75f, host.scene.nick.movementSpeed, 2);
        host.Play("60");
        Assert.Equal(1f, t.position.y, 2);
        Assert.Equal(14f, host.scene.nick.movementSpeed);
        host.Play("1 Space W");
        // Jumping while walking rises just as high after one step as a jump from standing.
        Assert.Equal(jumpY, t.position.y, 3);
        host.Play("60");
        var x = t.position.x;
        // With control off, ten steps of W must leave x unchanged.
        host.scene.nick.canControl = false;
        host.Play("10 W");
        Assert.Equal(x, t.position.x);
    }

    [Fact]
    public void FiringSpendsAmmoRecoilsAndShowsTheLaser()
    {
        var host = Play.Deployed();
        var s = host.scene;
        host.Play("1 Mouse0");
        Assert.Equal("29", s.ammoText.text);
        Assert.Equal(1, s.lmg.aS.playCount);
        Assert.True(s.laser.enabled);
        host.Play("6");
        Assert.True(s.nick.verticalRotation < 0);
        host.Play("12");
        Assert.False(s.laser.enabled);
        host.Play("30 Mouse0");
        // Thirty steps of holding fire spend only four more rounds, so shots are spaced out rather
        // than fired every step.
        Assert.Equal(25, s.lmg.currentAmmo);
        host.Play("1 R");
        // Only about a dozen steps pass after R, far fewer than the 120 RuleTests waits for a
        // reload, yet the next shot leaves 29; the deactivate and reactivate in between is what
        // this covers.
        s.player.SetActive(false);
        host.Play("1");
        s.player.SetActive(true);
        host.Lines("10", "1 Mouse0");
        Assert.Equal(29, s.lmg.currentAmmo);
    }

    [Fact]
    public void HitsKillDummiesAndShowIndicators()
    {
        var host = Play.Deployed();
        var s = host.scene;
        var dummy = GameObject.Find("Dummy");
        host.Play("1 Mouse0");
        Assert.NotSame(dummy, GameObject.Find("Dummy"));
        Assert.True(s.killText.enabled);
        Assert.Equal(1, s.nick.speedCharges);
        host.Play("90");
        Assert.False(s.killText.enabled);

        // A bare box in the line of fire, so the shot counts as a hit on a body rather than a
        // kill.
        var body = new GameObject("BlueCarl");
        body.AddComponent<BoxCollider>();
        body.transform.position = new Vector3(0, 1.6f, 5);
        s.shieldHand.shieldoutl = true;
        host.Play("1 Mouse0");
        Assert.True(s.hitInd.activeSelf);
        Assert.Equal(2, s.nick.speedCharges);
        host.Play("10");
        Assert.False(s.hitInd.activeSelf);
    }

    [Fact]
    public void ShieldKeysMoveTheShieldAndTheSameKeyPutsItBack()
    {
        var host = Play.Deployed();
        var s = host.scene;
        host.Play("1 LeftShift");
        Assert.True(s.shieldHand.shieldoutf);
        Assert.False(s.fpGuns[2].activeSelf);
        Assert.Equal(s.shieldHand.forwardV.z, s.shields[0].transform.localPosition.z);
        host.Lines("1", "1 Q");
        Assert.True(s.shieldHand.shieldoutl && s.fpGuns[2].activeSelf);
        Assert.Equal(0.04f, s.lmg.bulletDev);
        host.Lines("1", "1 E", "1", "1 E");
        Assert.True(s.shieldHand.IsOnBack());
        Assert.Equal(0f, s.lmg.bulletDev);
        s.tutorial.flagPickup();
        host.Lines("1", "1 LeftShift");
        Assert.True(s.shieldHand.IsOnBack());
        s.shieldHand.canControl = false;
        host.Lines("1", "1 Q");
        Assert.True(s.shieldHand.IsOnBack());
    }

    [Fact]
    public void RightMouseUsesTheClassAbility()
    {
        var host = Play.Deployed();
        var s = host.scene;
        s.nick.speedCharges = 1;
        host.Lines("1 Mouse1", "1");
        Assert.Equal(0, s.nick.speedCharges);
        // The ability lifts speed by half: 14 * 1.5 = 21.
        Assert.Equal(21f, s.nick.movementSpeed);
        Assert.Equal("0", s.chargeText.text);

        host = Play.Deployed("SelectShieldCapture");
        s = host.scene;
        s.stats.charges = 1;
        host.Play("1 Mouse1");
        Assert.Equal(300, s.stats.currentShieldHealth);
        host.Play("60");
        Assert.Equal(296, s.stats.currentShieldHealth);
        host.Play("1 LeftShift");
        Assert.Equal(2, s.stats.charges);
        host.Lines("1 Mouse1", "1500");
        Assert.Equal(200, s.stats.currentShieldHealth);

        host = Play.Deployed("SelectShieldAbsorb");
        s = host.scene;
        s.shieldHand.absorbCharge = 2;
        host.Play("1 Mouse1");
        Assert.Equal(10, s.lmg.bonusDamage);
        Assert.Equal(0, s.shieldHand.absorbCharge);
    }

    [Fact]
    public void SpeedEffectsChangeSpeedAndViewThenReturn()
    {
        var host = Play.Deployed();
        var nick = host.scene.nick;
        nick.Speed();
        host.Play("60");
        Assert.Equal(18f, nick.movementSpeed);
        Assert.Equal(100f, nick.playerCam.fieldOfView);
        host.Play("120");
        Assert.Equal(14f, nick.movementSpeed);
        Assert.Equal(85f, nick.playerCam.fieldOfView);
        nick.slower();
        host.Play("60");
        Assert.Equal(10f, nick.movementSpeed);
        Assert.Equal(70f, nick.playerCam.fieldOfView);
        nick.SpeedIncreaseOrDecrease(3, 1);
        host.Play("2");
        Assert.Equal(17f, nick.movementSpeed);

        // Even a zero knockback lifts the player and takes movement control away for under 60
        // steps.
        nick.KnockBack(Vector3.zero);
        Assert.False(nick.canControlMovement);
        host.Play("1");
        Assert.True(host.scene.player.transform.position.y > 1);
        host.Play("60");
        Assert.True(nick.canControlMovement);
    }

    [Fact]
    public void HealthAndShieldTakeDamageRegenerateAndPickUp()
    {
        var host = Play.Deployed();
        var s = host.scene;
        s.stats.TakeDamage(30, "");
        host.Play("1");
        Assert.Equal("70", s.healthText.text);
        Assert.True(s.damagedInd.activeSelf);
        host.Play("10");
        Assert.False(s.damagedInd.activeSelf);
        s.stats.ShieldTakeDamage(150);
        // Shield 200 - 150 = 50; the golden pickup g1 at z 84 adds half of 200, giving 150, and is
        // used up.
        host.Teleport(0, 1, 84);
        Assert.Equal(150, s.stats.currentShieldHealth);
        Assert.Null(GameObject.Find("g1"));
        s.stats.recallSetSpawn(s.deployButton.transform);
        host.Play("13");
        Assert.Equal(1, s.stats.currentHealth);
        s.stats.changeHealth(300);
        // changeHealth sets the shield value, here above the usual 200.
        Assert.Equal(300, s.stats.currentShieldHealth);
        s.stats.NewRoundSelectTeam();
        Assert.True(GameObject.Find("TeamSelectCanvas").activeSelf);
    }

    [Fact]
    public void FallingOnTheDieBoxSendsADeath()
    {
        var host = Play.Deployed();
        host.Teleport(0, -18, 0);
        host.Play("30");
        // The fall sends a death, and health never drops below 1.
        Assert.Equal(1, host.scene.stats.currentHealth);
    }

    [Fact]
    public void TurretShotsDamageTheBodyAndTheShield()
    {
        var host = Play.Deployed();
        var s = host.scene;
        s.turret.enabled = true;
        host.Teleport(0, 1, 40);
        host.Play("60");
        // Turret damage comes in steps of 5.
        Assert.Equal(0, (100 - s.stats.currentHealth) % 5);
        Assert.True(s.stats.currentHealth < 100);
        Assert.True(s.turret.aS.playCount > 0);
        host.Lines("1 LeftShift", "60");
        Assert.True(s.stats.currentShieldHealth < 200);
    }

    [Fact]
    public void TutorialPlayThroughEndsInTheFinishAndQuit()
    {
        var host = Play.New();
        var statuses = "";
        foreach (var line in Play.Tutorial.Split('\n'))
            if (host.Play(line)) statuses += host.Status() + "\n";
        foreach (var hint in new[] { "Look out!", "Right Mouse", "Left Shift", "Q key", "E key", "Golden Boxes", "Enemies Flag", "You Finnished" })
            Assert.Contains(hint, statuses);
        Assert.Contains("on: kill", statuses);
        Assert.Contains("door open", statuses);
        Assert.Contains("flag in hand", statuses);
        Assert.True(host.scene.standFlag.activeSelf);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void FlagStandShowsTheFlagWhenThePlayerTouchesIt()
    {
        var host = Play.Deployed();
        host.Teleport(0, 1, -5);
        host.Play("20 S");
        Assert.True(host.scene.standFlag.activeSelf);
    }

    [Fact]
    public void EscapeOpensAndClosesTheOptionsMenu()
    {
        var host = Play.Deployed();
        var s = host.scene;
        host.Play("1 Escape");
        Assert.True(s.optionsMenu.activeSelf);
        Assert.False(s.nick.canControl || s.lmg.canShoot || s.shieldHand.canControl);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        host.Lines("1", "1 Escape");
        Assert.False(s.optionsMenu.activeSelf);
        Assert.True(s.nick.canControl);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        host.Play("click QuitTheGame");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void DoorOpensOnItsMatAndClosesAfterStepping()
    {
        var host = Play.Deployed();
        var s = host.scene;
        host.Teleport(0, 1, 92);
        Assert.True(s.door.GetBool("isOpen"));
        host.Teleport(0, 1, 97);
        // Stepping off the mat at z 97 leaves the door open until the following steps close it.
        Assert.True(s.door.GetBool("isOpen"));
        host.Play("10");
        Assert.False(s.door.GetBool("isOpen"));
    }

    [Fact]
    public void LoadoutSyncReappliesGunAndShield()
    {
        var host = Play.Deployed();
        var s = host.scene;
        s.fpGuns[2].SetActive(false);
        s.shields[0].SetActive(false);
        s.weaponSelect.newPlayer();
        s.weaponSelect.CmdUpdateWeapon();
        Assert.True(s.opGuns[2].activeSelf && s.fpGuns[2].activeSelf && s.shields[0].activeSelf);
        s.shields[0].SetActive(false);
        s.weaponSelect.CmdUpdateShield();
        Assert.True(s.shields[0].activeSelf);
    }

    [Fact]
    public void CmdHitPlayerDamagesThePlayerByName()
    {
        var host = Play.Deployed();
        host.scene.shieldHand.CmdHitPlayer("BlueCarl", 30);
        Assert.Equal(70, host.scene.stats.currentHealth);
    }

    [Fact]
    public void EveryPickupCanBeCollected()
    {
        var host = Play.New();
        Assert.True(host.scene.gameManager.PickupPickup("g1"));
        Assert.True(host.scene.gameManager.PickupPickup("p1"));
    }
}
