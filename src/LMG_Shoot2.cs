using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// This script handles the visual feedback for the gun
public class LMG_Shoot2 : MonoBehaviour
{
    // Gun models
    public GameObject gunModel;
    public GameObject thirdGunModel;

    private bool shootRay;

    // Determines how fast or slow shots can be fired in seconds between each shot.
    public float fireRate;

    // Determines how fast or slow shots can be fired by the mouse burst.
    public float burstFireRate;

    public float reloadTime;

    // Creates init ammo count and also init and current clips.
    public int maxAmmo;
    public int currentAmmo;

    // Determines length of recoil time.
    public float recoilTime = 0;
    public float[] vertRecoilEachShot;
    public float[] horizRecoilEachShot;

    // Crosshair.
    public GameObject crosshair;
    public GameObject hitInd;

    public Transform playerCam;
    public NickController2 nickController;
    public bool canShoot = true;
    public bool canReload = true;

    private bool isReloading;

    public bool noShoot = true;

    //Animator for gun switching
    public Animator shootAnim;

    //Layer mask to ignore our surroundings when raycasting
    public LayerMask mask;

    //Holds the shield for indications
    public GameObject ShieldHit;

    public int damage = 10;
    public float bulletDev;

    private Ray debugRay;

    public LineRenderer laser;

    public Transform laserOrigin;
    private bool updateLaserOrigin;

    //Holds a refrence to the shields to use for inidication and speeding and such
    public SheildHandaler2 ShieldHand;
    private float xDev;
    private float yDev;
    private float zDev;
    private bool sameShot;
    private bool waitToShootB = false;
    private float timeTillShoot = 0;

    // Holds data for the damage absorb from our shield
    public int bonusDamage = 0;

    public Slider ammoSlider;
    public Text ammoText;

    public AudioSource aS;
    public AudioSource aS2;

    public AudioClip[] shots;

    // Holds a refrence to the players stats to check player death and such
    public PlayerStats2 playerStats;
    void Start()
    {
        crosshair.SetActive(true);

        currentAmmo = maxAmmo;
    }

    void OnEnable()
    {
        currentAmmo = maxAmmo;
        isReloading = false;
    }

    // Fires every frame, looking for the applicable keys, accessing the animators for shooting
    void Update()
    {
        // An empty magazine starts a reload automatically, and isReloading keeps it from
        // restarting every frame.
        if (currentAmmo <= 0 && canReload && !isReloading)
        {
            aS2.Play();
            isReloading = true;
            shootAnim.ResetTrigger("lmgShoot");
            shootAnim.SetTrigger("lmgReload");
            StartCoroutine("waitToReload", reloadTime);
        }
        if (Input.GetMouseButton(0) && canShoot && noShoot)
        {
            if (currentAmmo > 0 && !isReloading)
            {
                // canShoot stays false until fireRate seconds pass in the waitToShootB countdown,
                // which limits firing rate while the button is held.
                canShoot = false;
                shootRay = true;
                shootAnim.SetTrigger("lmgShoot");
                timeTillShoot = fireRate;
                waitToShootB = true;
            }
            else if (currentAmmo == 0 && !isReloading)
            {
                shootAnim.Play("Default");
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (shootAnim.GetCurrentAnimatorStateInfo(0).IsName("LMG_Fire"))
            {
                shootAnim.Play("Default");
            }
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            if (currentAmmo < maxAmmo && !isReloading && canReload)
            {
                aS2.Play();
                isReloading = true;
                shootAnim.ResetTrigger("lmgShoot");
                shootAnim.SetTrigger("lmgReload");
                StartCoroutine("waitToReload", reloadTime);
            }
        }

        // Keeps shooting up and down if mouse button is held down. Also has restriction to only fire enough bullets within the clip you have.
        if (shootRay)
        {
            sameShot = true;
            // Counts shots already fired from this magazine before the decrement; with maxAmmo 30
            // and currentAmmo 28 it is 2, so the recoil arrays need at least maxAmmo entries.
            int shotIndex = maxAmmo - currentAmmo;
            currentAmmo--;


            RaycastHit rcHit;

            Transform camTransform = Camera.main.transform;

            // Each axis gets an independent spread of plus or minus (0.03 + bulletDev) added to
            // the camera forward vector.
            xDev = Random.Range(-0.03f - bulletDev, 0.03f + bulletDev);
            zDev = Random.Range(-0.03f - bulletDev, 0.03f + bulletDev);
            yDev = Random.Range(-0.03f - bulletDev, 0.03f + bulletDev);

            Vector3 camForward = (camTransform.forward + new Vector3(xDev, zDev, yDev));

            Ray ray = new Ray(camTransform.position, camForward);

            debugRay = ray;

            // The ray starts at the camera so aim matches the crosshair; the laser is drawn from
            // laserOrigin instead.
            if (Physics.Raycast(ray, out rcHit, 1000, mask))
            {
                Hit(rcHit);
                LaserBeam(rcHit);
            }


            nickController.recoilTime = recoilTime;
            nickController.verticalRecoilAmount = vertRecoilEachShot[shotIndex];
            nickController.horizontalRecoilAmount = horizRecoilEachShot[shotIndex];
            // Value 2 tells NickController2 to reset its recoil timer next frame before applying
            // recoil.
            nickController.applyRecoil = 2;
            shootRay = false;

            // Picks one of the first four clips, so shots must hold at least four entries.
            aS.clip = shots[Random.Range(0, 4)];
            aS.Play();
        }

        // Set to true anytime, used to debug the main shot, might only be used in editor
        Debug.DrawRay(this.debugRay.origin, this.debugRay.direction, Color.red, 1000);


        // Bad fix, keep checking to update the origin since our player is moving, though we still need the raycast to hit from our proper camera, thus two different origins are used
        if (updateLaserOrigin)
        {
            // The laser origin is rewritten every frame while the beam is visible so it follows
            // the moving gun; index 1 holds the hit point.
            laser.SetPosition(0, laserOrigin.position);
            laser.SetPosition(2, laserOrigin.position);
            laser.SetPosition(3, laserOrigin.position);
            laser.SetPosition(4, laserOrigin.position);
            laser.SetPosition(5, laserOrigin.position);
            laser.SetPosition(6, laserOrigin.position);
            laser.SetPosition(7, laserOrigin.position);
            laser.SetPosition(8, laserOrigin.position);
            laser.SetPosition(9, laserOrigin.position);
            laser.SetPosition(10, laserOrigin.position);
            laser.SetPosition(11, laserOrigin.position);
        }

        // Basically waiting till the next gun fire
        if (waitToShootB)
        {
            if (timeTillShoot > 0)
            {
                timeTillShoot -= Time.deltaTime;
            }
            else
            {
                waitToShootB = false;
                canShoot = true;
            }
        }

        // Just UI updates
        ammoSlider.value = (float)currentAmmo / maxAmmo;

        ammoText.text = currentAmmo.ToString();
    }

    // Upon hitting something, handles what colliders the ray hits and acts appropriately
    private void Hit(RaycastHit hit)
    {
        if (hit.collider.tag == "dummy")
        {
            hit.collider.GetComponentInParent<dummyKill>().death();
            playerStats.RpcShowKillInd();
            // Speed charges are capped at 2.
            if (nickController.speedCharges < 2)
                nickController.speedCharges++;
        }
        if (hit.collider.name == "BlueCarl")
        {
            this.hitInd.SetActive(true);

            // sameShot limits the speed-charge gain to one per shot.
            if (ShieldHand.shieldName == "speed" && nickController.speedCharges < 2 && sameShot)
            {
                sameShot = false;
                if (ShieldHand.shieldoutl || ShieldHand.shieldoutr)
                {
                    nickController.speedCharges++;
                }
            }

            StartCoroutine("hitIndi", 0.15f);

        }
        if (hit.collider.tag == "shield")
        {
            this.ShieldHit.SetActive(true);
            StartCoroutine("sHitIndi", 0.15f);

            if (ShieldHand.shieldName == "slower")
            {
                if (ShieldHand.shieldoutl || ShieldHand.shieldoutr)
                {
                    nickController.Speed();
                }
            }

            if (hit.collider.gameObject.name == "slower" && !hit.collider.GetComponentInParent<SheildHandaler2>().IsOnBack())
            {
                nickController.slower();
            }
            // An absorb charge is added only when the hit shield is not on the back and holds
            // fewer than 6 charges, at most once per shot.
            if (hit.collider.gameObject.name == "absorb" && hit.collider.GetComponentInParent<SheildHandaler2>().absorbCharge < 6 && sameShot)
            {
                sameShot = false;
                if (!hit.collider.GetComponentInParent<SheildHandaler2>().IsOnBack() && hit.collider.GetComponentInParent<SheildHandaler2>().absorbCharge < 6)
                {
                    CmdAddAbsorbCharge(hit.collider.GetComponentInParent<SheildHandaler2>().name);
                }
            }
        }
    }

    // Adds an absorb charge, which if the charge is at 5 once the player dies, the shooter gets a temporary increase in damage
    private void CmdAddAbsorbCharge(string name)
    {
        GameObject localPlayer = GameObject.Find(name);
        localPlayer.GetComponent<SheildHandaler2>().absorbCharge += 1;
    }

    // Used by the shooter's client only to have a temporary laser for a few seconds
    private void LaserBeam(RaycastHit hit)
    {
        updateLaserOrigin = true;
        laser.SetPosition(1, hit.point);
        laser.enabled = true;

        StartCoroutine(laserTime());
    }

    // All Waiters
    private IEnumerator waitToReload(float s)
    {
        //Animation occurs elsewhere
        yield return new WaitForSeconds(s);
        Reload();
    }

    private IEnumerator hitIndi(float s)
    {
        yield return new WaitForSeconds(s);
        hitInd.SetActive(false);
    }

    private IEnumerator sHitIndi(float s)
    {
        yield return new WaitForSeconds(s);
        ShieldHit.SetActive(false);
    }

    private IEnumerator laserTime()
    {
        yield return new WaitForSeconds(0.2f);
        laser.enabled = false;
        updateLaserOrigin = false;
    }

    // Reload
    private void Reload()
    {
        // If reloading was disabled during the wait, the magazine stays as it was but the reload
        // still ends.
        if (canReload)
            currentAmmo = maxAmmo;
        isReloading = false;
    }

    // Handle input
    public void noGun()
    {
        // noShoot is also cleared, so the firing check fails even if canShoot is set again
        // elsewhere.
        this.canShoot = false;
        this.canReload = false;
        noShoot = false;
        this.gunModel.SetActive(false);
    }
    public void Gun()
    {
        this.canShoot = true;
        this.canReload = true;
        noShoot = true;
        this.gunModel.SetActive(true);
    }
    public void noGunThird()
    {
        this.thirdGunModel.SetActive(false);
    }
    public void GunThird()
    {
        this.thirdGunModel.SetActive(true);
    }
}
