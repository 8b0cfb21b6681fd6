/*
 * Makes a training dummy fire hitscan shots from laserOrigin. On frames when shootRay is set it
 * casts a jittered ray up to 1000 units against mask. A hit on the player body or on a shield
 * deals a fixed 5 damage, plays a sound and flashes the laser for 0.2 seconds. The timeTillShoot
 * countdown lets one ray go out per shotspeed seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class dummyShot : MonoBehaviour {

	private bool shootRay = true;

	public GameObject gunModel;
	public GameObject thirdGunModel;

	public int damage = 10;
	public float fireRate;
	public float reloadTime;
	public int maxAmmo;
	private int currentAmmo;
	private bool isReloading;
	public float bulletDev;
	private Ray debugRay;
	public LineRenderer laser;
	public Transform laserOrigin;
	private bool updateLaserOrigin;
	private float xDev;
	private float yDev;
	private float zDev;
	private float timeTillShoot = .01f;
	public float shotspeed = .08f;
	private bool sameShot;
	private bool waitToShootB;
	public int bonusDamage;
	public AudioSource aS;
	public LayerMask mask;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
			if (shootRay){
				RaycastHit hitInfo = new RaycastHit();

				// Each axis gets its own offset in ±(0.1 + bulletDev); with bulletDev 0 the
				// forward vector moves by up to 0.1 per axis, and Ray normalizes the result.
				xDev = UnityEngine.Random.Range(-0.1f - bulletDev, 0.1f + bulletDev);
				zDev = UnityEngine.Random.Range(-0.1f - bulletDev, 0.1f + bulletDev);
				yDev = UnityEngine.Random.Range(-0.1f - bulletDev, 0.1f + bulletDev);
				Vector3 direction = laserOrigin.forward + new Vector3 (xDev, zDev, yDev);

				Ray ray = new Ray (laserOrigin.position, direction);
				debugRay = ray;
				if(Physics.Raycast(ray, out hitInfo, 1000f, mask))
				{					
					Hit(hitInfo);
				}
			}
			// With shotspeed 0.08, after a shot shootRay turns false and the countdown runs each
			// frame; on the first frame it reaches zero it resets to 0.08 and sets shootRay, so
			// the next frame fires.
			if(timeTillShoot > 0){
				shootRay = false;
				timeTillShoot -= Time.deltaTime;
			} else {
				timeTillShoot = shotspeed;
				shootRay = true;
			}

	}
	void Hit(RaycastHit hit){
		// The player is found by collider name and shields by tag, in separate checks, and each
		// looks up PlayerStats2 on a parent.
		if(hit.collider.name == "BlueCarl"){
			hit.collider.GetComponentInParent<PlayerStats2>().TakeDamage(5, string.Empty);					//Call TakeDamage func on player
			aS.Play ();
			LaserBeam(hit);
		}
		if(hit.collider.tag == "shield"){												
			hit.collider.GetComponentInParent<PlayerStats2>().ShieldTakeDamage(5);					//Call ShieldTakeDamage func on player
			aS.Play ();
			LaserBeam(hit);
		}
	}
	void LaserBeam(RaycastHit hit){
		laser.SetPosition (0, laserOrigin.transform.position);
		laser.SetPosition (1, hit.point);
		laser.enabled = true;
		// Each hit starts another 0.2 s coroutine without stopping earlier ones, so an earlier one
		// can hide the laser sooner.
		StartCoroutine ("laserTime");
	}
	IEnumerator laserTime(){
		yield return new WaitForSeconds(0.2f);
		laser.enabled = false;
	}
}
