// The host's part: builds the tutorial level's objects in code and sets the fields that the
// scripts read, as the engine's loader would from the scene file.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds every object of the tutorial level; all wiring happens once in the constructor, and the
/// readonly fields let the host read the HUD state for Status and find button methods through
/// playerScripts.
/// </summary>
public class TutorialScene
{
    // The course runs along +z; the player starts facing it.
    public static readonly Vector3 fspawnPos = new Vector3(0, 1, -2);
    /// <summary>
    /// Respawn point handed to stats.spawnPos, two units ahead of fspawnPos, where the player is
    /// first placed. The first trigger box at z 4 spans z 3.5 to 4.5, so from the start the player
    /// walks 5.5 units to reach it.
    /// </summary>
    public static readonly Vector3 spawnPos = new Vector3(0, 1, 0);

    public readonly GameObject player;
    public readonly NickController2 nick;
    public readonly LMG_Shoot2 lmg;
    public readonly PlayerStats2 stats;
    public readonly SheildHandaler2 shieldHand;
    public readonly WeaponSelect2 weaponSelect;
    public readonly InputManager2 inputManager;
    public readonly tuturialScript tutorial;
    /// <summary>
    /// Host.Click searches these in array order and invokes the first public parameterless method
    /// with the clicked name, so if two scripts share a method name, the one earlier here is the
    /// one the button calls.
    /// </summary>
    public readonly MonoBehaviour[] playerScripts;
    public readonly Camera fpCam, karlCam;
    public readonly GameObject mainCamera, loadoutCanvas, deployButton, optionsMenu, flagInHand, chargeUI;
    public readonly GameObject hitInd, shieldHit, damagedInd, crosshair;
    public readonly GameObject[] shields, fpGuns, opGuns;
    public readonly Text tutText, killText, healthText, shieldText, ammoText, chargeText, timerText, shieldNameUI;
    public readonly Image[] gunButtons, shieldButtons;
    public readonly CanvasGroup hud;
    public readonly LineRenderer laser;
    public readonly GameObject[] enemyGroups;
    public readonly dummyShot turret;
    public readonly Animator door;
    public readonly doorNumber doorMat;
    public readonly GameObject standFlag;
    public readonly GameManager2 gameManager;

    /// <summary>
    /// Steps depend on earlier ones: scripts are added before any field is wired, shieldHand exists
    /// before the shields read its backV, and maxAmmo is set before the recoil arrays are sized
    /// from it.
    /// </summary>
    public TutorialScene()
    {
        mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
        mainCamera.AddComponent<Camera>();
        mainCamera.transform.position = new Vector3(0, 10, -12);

        // The player, named as dummyShot and flagMan2 look for it.
        player = new GameObject("BlueCarl");
        // Placed at the first spawn before any script is added, so every script sees this position
        // from the first frame.
        player.transform.position = fspawnPos;
        nick = player.AddComponent<NickController2>();
        lmg = player.AddComponent<LMG_Shoot2>();
        stats = player.AddComponent<PlayerStats2>();
        shieldHand = player.AddComponent<SheildHandaler2>();
        weaponSelect = player.AddComponent<WeaponSelect2>();
        inputManager = player.AddComponent<InputManager2>();
        var cursorLock = player.AddComponent<CursorLock2>();
        player.AddComponent<PlayerOutOfBounds>();
        tutorial = player.AddComponent<tuturialScript>();
        player.AddComponent<PlayerSetup2>();
        player.AddComponent<doors>().isLocalPlayer = true;
        playerScripts = new MonoBehaviour[] { weaponSelect, inputManager, stats, shieldHand, lmg, nick, tutorial, cursorLock };
        var cc = player.GetComponent<CharacterController>();

        // The first-person camera sits 0.6 above the player's origin; it parents the first-person
        // gun models and the laser origin.
        var camObject = Child("FPCam", player, new Vector3(0, 0.6f, 0));
        camObject.tag = "MainCamera";
        fpCam = camObject.AddComponent<Camera>();
        fpCam.enabled = false;
        // Host.Status prints this field of view on each line; fpCam and karlCam both start
        // disabled.
        fpCam.fieldOfView = 85;
        karlCam = Child("KarlCam", player, new Vector3(0, 1.5f, -4)).AddComponent<Camera>();
        karlCam.enabled = false;
        var model = Child("KarlModel", player, Vector3.zero);
        // Both sets hold pistol, shotgun, lmg and smg in that order, all hidden; index 2 is the
        // lmg model given to the gun script below, and fpGuns also fill gosToWeaponLayer.
        fpGuns = Guns(camObject);
        opGuns = Guns(model);
        var laserOrigin = Child("laserOrigin", camObject, new Vector3(0.3f, -0.2f, 0.8f)).transform;
        laser = Child("laser", player, Vector3.zero).AddComponent<LineRenderer>();
        // Twelve points for the player's laser, against two for the turret's; both lasers start
        // disabled.
        laser.positionCount = 12;
        laser.enabled = false;
        var colors = new[] { new Material("red"), new Material("green"), new Material("blue"), new Material("yellow"), new Material("purple") };

        // Three shields; child 0 is the collider, standing clear of the body's box.
        shields = new GameObject[3];
        for (int i = 0; i < shields.Length; i++)
        {
            // Each shield starts at shieldHand.backV, read from the script just added, so that
            // field's initial value decides where shields rest.
            shields[i] = Child("shield" + (i + 1), player, shieldHand.backV);
            // Created first so it is child 0, which gosToWeaponLayer picks with GetChild(0); trim
            // and rim must stay after it. A local z of -1.3 with depth 0.8 puts the box from z
            // -1.7 to -0.9 relative to the shield.
            var collider = Box(Child("shieldFace", shields[i], new Vector3(0, 0, -1.3f)), new Vector3(0.8f, 1.8f, 0.8f), false);
            collider.tag = "shield";
            Child("trim", shields[i], Vector3.zero).AddComponent<MeshRenderer>();
            Child("rim", shields[i], Vector3.zero).AddComponent<MeshRenderer>();
            // Shields start inactive; Status reports which side a shield is out on from
            // shieldHand's flags, not from these objects.
            shields[i].SetActive(false);
        }

        // The HUD, the loadout canvas and the menus.
        var hudObject = Child("PlayerHud", player, Vector3.zero);
        hud = hudObject.AddComponent<CanvasGroup>();
        // Alpha 0 keeps the HUD invisible; stats and weaponSelect both receive this group as
        // PlayerHud.
        hud.alpha = 0;
        // Labels made with shown false start disabled: Status prints the tutorial text only while
        // tutText is enabled and lists kill only while killText is.
        tutText = Label("TutorialText", hudObject, false);
        killText = Label("KillText", hudObject, false);
        healthText = Label("HealthText", hudObject, true);
        shieldText = Label("ShieldText", hudObject, true);
        ammoText = Label("AmmoText", hudObject, true);
        chargeUI = Child("ChargeUI", hudObject, Vector3.zero);
        // ChargeUI starts inactive even though chargeText inside it is enabled; Status prints
        // chargeText.text either way.
        chargeUI.SetActive(false);
        chargeText = Label("ChargeText", chargeUI, true);
        shieldNameUI = Label("ShieldName", hudObject, true);
        // Status lists hit, shield hit and damage from the activeSelf of these indicators, and the
        // flag state from flagInHand, so each starts inactive.
        crosshair = Hidden("Crosshair", hudObject);
        hitInd = Hidden("HitIndicator", hudObject);
        shieldHit = Hidden("ShieldHitIndicator", hudObject);
        damagedInd = Hidden("DamagedIndicator", hudObject);
        flagInHand = Hidden("FlagInHand", hudObject);
        loadoutCanvas = Child("WeaponSelectCanvas", player, Vector3.zero);
        timerText = Label("TimerText", loadoutCanvas, false);
        deployButton = Child("DeployButton", loadoutCanvas, Vector3.zero);
        // The order of names fixes the indexes used below: gunButtons 0 to 3 and shieldButtons 0
        // to 8 map to the matching weaponSelect button fields.
        gunButtons = Buttons(loadoutCanvas, "Pistol", "Shotgun", "LMG", "SMG");
        shieldButtons = Buttons(loadoutCanvas, "Slow", "Speed", "Knock", "Absorb", "Reflect", "Capture", "Place", "Life", "Clone");
        var teamCanvas = Hidden("TeamSelectCanvas", player);
        // Status reports the menu as open only while optionsMenu is active.
        optionsMenu = Hidden("OptionsMenu", player);

        // Before deploy control is off, as RpcDeploy turns it on; the gun script waits for the pick.
        nick.canControl = false;
        nick.playerCam = fpCam;
        nick.playerAnim = model.AddComponent<Animator>();
        nick.jumpRayMaxDist = 0.5f;
        nick.recoilTime = 0.1f;
        // The default sprintMultiplier of 10 carries the player through a trigger box in one frame.
        nick.sprintMultiplier = 1.5f;
        // Copies movementSpeed as it stands after AddComponent, so any change to movementSpeed
        // must come before this line to be saved too.
        nick.movementSpeedSave = nick.movementSpeed;
        // Set looks the field up by name among non-public instance fields; a misspelt or renamed
        // field makes GetField return null, and the SetValue call then throws a
        // NullReferenceException, ending construction.
        Set(nick, "jumpGravityMultiplier", 6f);
        Set(nick, "fallGravityMultiplier", 0.05f);

        lmg.enabled = false;
        lmg.canShoot = false;
        lmg.canReload = false;
        lmg.gunModel = fpGuns[2];
        lmg.thirdGunModel = opGuns[2];
        lmg.fireRate = 0.1f;
        lmg.burstFireRate = 0.1f;
        lmg.reloadTime = 2;
        lmg.maxAmmo = 30;
        lmg.recoilTime = 0.1f;
        // Both recoil arrays hold one entry per round, so they follow maxAmmo: each shot gets 10
        // vertical recoil and 0 horizontal, the array default.
        lmg.vertRecoilEachShot = new float[lmg.maxAmmo];
        lmg.horizRecoilEachShot = new float[lmg.maxAmmo];
        for (int i = 0; i < lmg.maxAmmo; i++) lmg.vertRecoilEachShot[i] = 10;
        lmg.crosshair = crosshair;
        lmg.hitInd = hitInd;
        lmg.playerCam = camObject.transform;
        lmg.nickController = nick;
        lmg.shootAnim = camObject.AddComponent<Animator>();
        // Every layer but 10: 1 << 10 is 1024, so the mask is -1025, all bits set except bit 10.
        lmg.mask = ~(1 << 10);
        lmg.ShieldHit = shieldHit;
        lmg.laser = laser;
        lmg.laserOrigin = laserOrigin;
        lmg.ShieldHand = shieldHand;
        lmg.ammoSlider = Child("AmmoSlider", hudObject, Vector3.zero).AddComponent<Slider>();
        lmg.ammoText = ammoText;
        lmg.aS = Child("GunSound", player, Vector3.zero).AddComponent<AudioSource>();
        lmg.aS2 = Child("ReloadSound", player, Vector3.zero).AddComponent<AudioSource>();
        lmg.shots = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
        lmg.playerStats = stats;

        stats.spawnPos = spawnPos;
        stats.spawnRot = Quaternion.identity;
        stats.fspawnPos = fspawnPos;
        stats.fspawnRot = Quaternion.identity;
        stats.DamagedInd = damagedInd;
        stats.weaponSelect = weaponSelect;
        stats.shieldHand = shieldHand;
        stats.nickController = nick;
        stats.cc = cc;
        stats.healthSlider = Child("HealthSlider", hudObject, Vector3.zero).AddComponent<Slider>();
        stats.shieldSlider = Child("ShieldSlider", hudObject, Vector3.zero).AddComponent<Slider>();
        stats.healthText = healthText;
        stats.shieldText = shieldText;
        stats.PlayerHud = hud;
        stats.teamSelectCanvas = teamCanvas;
        stats.chargeText = chargeText;
        stats.KillText = killText;
        stats.AssistText = Label("AssistText", hudObject, false);

        shieldHand.canControl = false;
        shieldHand.cc = cc;
        // Seven objects: the three shield colliders (child 0 of each shield), then the four
        // first-person gun models.
        shieldHand.gosToWeaponLayer = new[] { shields[0].transform.GetChild(0).gameObject, shields[1].transform.GetChild(0).gameObject,
            shields[2].transform.GetChild(0).gameObject, fpGuns[0], fpGuns[1], fpGuns[2], fpGuns[3] };
        // These three fields are private, so they go through Set rather than direct assignment.
        Set(shieldHand, "lmgScript", lmg);
        Set(shieldHand, "playerStats", stats);
        Set(shieldHand, "WeaponSelectScript", weaponSelect);
        shieldHand.shields = shields;
        shieldHand.nickController = nick;
        shieldHand.inputManager = inputManager;
        shieldHand.laser = laser;
        shieldHand.hitInd = hitInd;
        shieldHand.ShieldHit = shieldHit;
        shieldHand.chargeText = chargeText;
        shieldHand.ChargeUI = chargeUI;

        weaponSelect.WeaponSelectCanvas = loadoutCanvas;
        weaponSelect.OPWeapons = opGuns;
        weaponSelect.FPWeapons = fpGuns;
        // The project has one gun script, so it fills every slot (0 is the fallback).
        weaponSelect.GunScripts = new Behaviour[] { lmg, lmg, lmg, lmg, lmg };
        weaponSelect.FPCam = fpCam;
        weaponSelect.DeployButton = deployButton;
        weaponSelect.timerText = timerText;
        weaponSelect.ShieldHand = shieldHand;
        weaponSelect.Shields = shields;
        weaponSelect.Colors = colors;
        weaponSelect.utilityShields = new[] { "speed", "slower", "clone" };
        weaponSelect.offensiveShields = new[] { "knock", "absorb", "reflect" };
        weaponSelect.defensiveShields = new[] { "capture", "place", "life" };
        weaponSelect.playerCam = camObject;
        weaponSelect.PlayerHud = hud;
        weaponSelect.Tooltips = new[] { Child("Tooltip1", loadoutCanvas, Vector3.zero), Child("Tooltip2", loadoutCanvas, Vector3.zero) };
        weaponSelect.inputManager = inputManager;
        weaponSelect.PistolButton = gunButtons[0];
        weaponSelect.ShotgunButton = gunButtons[1];
        weaponSelect.LMGButton = gunButtons[2];
        weaponSelect.SMGButton = gunButtons[3];
        weaponSelect.SlowButton = shieldButtons[0];
        weaponSelect.SpeedButton = shieldButtons[1];
        weaponSelect.KnockButton = shieldButtons[2];
        weaponSelect.AbsorbButton = shieldButtons[3];
        weaponSelect.ReflectButton = shieldButtons[4];
        weaponSelect.CaptureButton = shieldButtons[5];
        weaponSelect.PlaceButton = shieldButtons[6];
        weaponSelect.LifeButton = shieldButtons[7];
        weaponSelect.CloneButton = shieldButtons[8];
        weaponSelect.KarlCam = karlCam;
        weaponSelect.ShieldNameUI = shieldNameUI;

        inputManager.nickController = nick;
        inputManager.shieldHand = shieldHand;
        inputManager.weaponSelect = weaponSelect;
        inputManager.lmgShoot = lmg;
        inputManager.OptionsMenu = optionsMenu;

        // The course, met in this order on one walk along +z.
        var ground = Box(new GameObject("Ground"), new Vector3(40, 1, 150), false);
        ground.transform.position = new Vector3(0, -0.5f, 50);
        ground.layer = 8;
        // Solid box 20 units below the ground and larger on every side (x -100 to 100, z -100 to
        // 200), so anything that falls off the ground lands on it.
        Box(new GameObject("Die"), new Vector3(200, 1, 300), false).transform.position = new Vector3(0, -20, 50);
        // Seven trigger walls named Trigger1 to Trigger7 in z order; each is 40 wide, 4 high and
        // only 1 deep, spanning y 0 to 4 from its centre at 2.
        float[] triggerZ = { 4, 20, 30, 40, 50, 80, 100 };
        for (int i = 0; i < triggerZ.Length; i++)
            Box(new GameObject("Trigger" + (i + 1)), new Vector3(40, 4, 1), true).transform.position = new Vector3(0, 2, triggerZ[i]);
        // Two loose dummies at z 12, between Trigger1 and Trigger2, in no group.
        Dummy(null, new Vector3(0, 1, 12));
        Dummy(null, new Vector3(3, 1, 12));
        enemyGroups = new[] { new GameObject("Enemies1"), new GameObject("Enemies2") };
        // i of -1, 0 and 1 gives group 0 dummies at x -3, 0, 3 and z 36 (between Trigger3 and
        // Trigger4), and group 1 dummies at x -8 and z 43, 45, 47 (between Trigger4 and Trigger5);
        // both groups go to tutorial.moving.
        for (int i = -1; i <= 1; i++)
        {
            Dummy(enemyGroups[0], new Vector3(3 * i, 1, 36));
            Dummy(enemyGroups[1], new Vector3(-8, 1, 45 + 2 * i));
        }
        tutorial.tutText = tutText;
        tutorial.moving = enemyGroups;
        tutorial.lmg = lmg;
        tutorial.shieldHand = shieldHand;
        tutorial.flaginHand = flagInHand;

        // The training turret stands in the middle of the course and shoots back along it.
        var turretObject = new GameObject("Turret");
        // At z 47 with a 180 degree turn about y, so it faces -z, back toward the start.
        turretObject.transform.position = new Vector3(0, 1.5f, 47);
        turretObject.transform.rotation = Quaternion.Euler(0, 180, 0);
        turret = turretObject.AddComponent<dummyShot>();
        turret.laserOrigin = Child("TurretLaserOrigin", turretObject, new Vector3(0, 0, 0.5f)).transform;
        turret.laser = Child("TurretLaser", turretObject, Vector3.zero).AddComponent<LineRenderer>();
        turret.laser.positionCount = 2;
        turret.laser.enabled = false;
        turret.aS = turretObject.AddComponent<AudioSource>();
        // ~0 sets every bit, so unlike the player's gun mask, the turret's leaves out no layer.
        turret.mask = ~0;

        // Trigger pad at z 56, the first object after Trigger5 at z 50; its box reaches from y 0
        // to 1.
        var pad = Box(new GameObject("JumpPad"), new Vector3(4, 1, 2), true);
        pad.tag = "jumpPad";
        pad.transform.position = new Vector3(0, 0.5f, 56);
        // g1 and g2 at z 84 get a dummyKill, while p1 and p2 at z 88 do not; all four are 1 x 2 x
        // 1 triggers just past Trigger6 at z 80.
        Pickup("g1", new Vector3(0, 1, 84)).AddComponent<dummyKill>();
        Pickup("g2", new Vector3(6, 1, 84)).AddComponent<dummyKill>();
        Pickup("p1", new Vector3(-6, 1, 88));
        Pickup("p2", new Vector3(6, 1, 88));

        // The door object sits at z 95, and its Animator is what Status asks for the isOpen bool;
        // the mat 3 units before it is tagged doorMat, and its doorNumber points at this object.
        var doorObject = new GameObject("Door1");
        doorObject.transform.position = new Vector3(0, 2, 95);
        door = doorObject.AddComponent<Animator>();
        var mat = Box(new GameObject("DoorMat1"), new Vector3(4, 1, 2), true);
        mat.tag = "doorMat";
        mat.transform.position = new Vector3(0, 0.25f, 92);
        doorMat = mat.AddComponent<doorNumber>();
        doorMat.door = doorObject;

        // The flag pickup at z 107 lies past the last trigger at z 100, at the far end of the
        // course.
        Pickup("flag", new Vector3(0, 1, 107)).AddComponent<dummyKill>();

        // Home: the base in front of the flag stand, behind the first spawn.
        Box(new GameObject("base"), new Vector3(4, 2, 2), true).transform.position = new Vector3(0, 1, -5);
        var stand = Box(new GameObject("FlagStand"), new Vector3(2, 1.5f, 2), false);
        stand.transform.position = new Vector3(0, 0.75f, -8);
        standFlag = Hidden("StandFlag", stand);
        stand.AddComponent<flagMan2>().flag = standFlag;

        // Created last, after every other object exists.
        gameManager = new GameObject("GameManager").AddComponent<GameManager2>();
    }

    /// <summary>
    /// Parents first, then sets localPosition, so the offset is measured from the parent.
    /// </summary>
    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Returns the GameObject it was given, so callers can chain a tag or a position onto it.
    /// </summary>
    static GameObject Box(GameObject go, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// Parents before placing, so position stays a world position even inside a group; a null group
    /// leaves the dummy at the root.
    /// </summary>
    static GameObject Dummy(GameObject group, Vector3 position)
    {
        var dummy = Box(new GameObject("Dummy"), new Vector3(1, 2, 1), false);
        dummy.tag = "dummy";
        if (group != null) dummy.transform.SetParent(group.transform);
        dummy.transform.position = position;
        dummy.AddComponent<dummyKill>();
        return dummy;
    }

    /// <summary>
    /// A 1 x 2 x 1 trigger at a world position, with no parent and no script; callers add one where
    /// needed.
    /// </summary>
    static GameObject Pickup(string name, Vector3 position)
    {
        var go = Box(new GameObject(name), new Vector3(1, 2, 1), true);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// With shown false the Text starts disabled, which is how Status tells hidden labels apart.
    /// </summary>
    static Text Label(string name, GameObject parent, bool shown)
    {
        var text = Child(name, parent, Vector3.zero).AddComponent<Text>();
        text.enabled = shown;
        return text;
    }

    /// <summary>
    /// Deactivated right after creation; only this object's own active flag is set.
    /// </summary>
    static GameObject Hidden(string name, GameObject parent)
    {
        var go = Child(name, parent, Vector3.zero);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// One Image per name, on a child named name plus Button; the array order is the order of
    /// names.
    /// </summary>
    static Image[] Buttons(GameObject parent, params string[] names) =>
        System.Array.ConvertAll(names, n => Child(n + "Button", parent, Vector3.zero).AddComponent<Image>());

    static GameObject[] Guns(GameObject parent) =>
        new[] { Hidden("pistol", parent), Hidden("shotgun", parent), Hidden("lmg", parent), Hidden("smg", parent) };

    /// <summary>A private [SerializeField] field, set by reflection as the engine's loader does.</summary>
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
}
