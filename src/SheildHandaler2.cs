/*
 * Manages a player's shield: which shield type is chosen, where the shield sits around the player,
 * and the charge abilities on the right mouse button. Start moves the listed objects to layer 10
 * and selects the speed type, which sets the shield maximum on PlayerStats2. Update reads Fire3,
 * sleft and sright and passes them to CmdShieldPos, which moves the active shield between front,
 * left, right and back poses and keeps at most one of the three out flags true. Each pose method
 * also sets the LMG's visibility and bulletDev. While the front flag is set, LateUpdate adds
 * capture charges on every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SheildHandaler2 : MonoBehaviour {
	/// <summary>
	/// Front, left and right out flags; when all are false the shield is on the back, which is what
	/// IsOnBack reports.
	/// </summary>
	public bool shieldoutf;
	public bool shieldoutl;
	public bool shieldoutr;

	/// <summary>
	/// Local position and Euler angles for each pose; the front pose turns the shield 180 degrees
	/// about Y.
	/// </summary>
	public Vector3 forwardV = new Vector3(0f,0f,-0.30f);
	public Vector3 backV = new Vector3(0f,0f,-0.43f);

	public Vector3 leftV = new Vector3(-0.43f,0f,-0.20f);
	public Vector3 rightV = new Vector3(0.43f,0f,-0.20f);

	public bool canControl = true;

	public Vector3 forwardQ = new Vector3(0f,180f,0f);
	public Vector3 backQ = new Vector3(0f,0f,0f);
	
	public Vector3 leftQ = new Vector3(0f,90f,0f);
	public Vector3 rightQ = new Vector3(0f,-90f,0f);

	/// <summary>
	/// Blocks only the front toggle; left and right are not affected.
	/// </summary>
	public bool shieldfTrue = true;
	public CharacterController cc;

	public GameObject[] gosToWeaponLayer;
	public bool hasShield;
	[SerializeField]
	LMG_Shoot2 lmgScript;
	[SerializeField]
	PlayerStats2 playerStats;
	[SerializeField]
	WeaponSelect2 WeaponSelectScript;
	public GameObject[] shields;
	public string shieldName;
	public int shieldIndex;
	public GameObject placeAbleP;
	public GameObject placeAbleG;
	public NickController2 nickController;
	public GameObject placedGO;
	public int absorbCharge;
	public InputManager2 inputManager;
	public LayerMask mask;
	bool sameShot;
	public LineRenderer laser;
	public GameObject hitInd;

	public GameObject ShieldHit;
	public Text chargeText;
	public GameObject ChargeUI;

	void Start() {
		foreach (GameObject go in gosToWeaponLayer)
		{
			go.layer = 10;
		}
		shieldSelect (string.Empty, "speed");
	}
	void Update() {

		// Caps stored absorb charges at 6. Charges added by CmdAddAbsorbCharge can go above that
		// until this player's next Update.
		if (absorbCharge > 6) {
				absorbCharge = 6;
		}
		if (hasShield) {

						if (shieldName == "absorb") {
								chargeText.text = absorbCharge.ToString ();
						}
			
						// Pressing the direction that is already out sends the shield back.
						if (Input.GetButtonDown ("Fire3") && canControl && shieldfTrue) {
								CmdShieldPos (0);
						}
						if (Input.GetButtonDown ("sleft") && canControl) {
								CmdShieldPos (1);
						}

						if (Input.GetButtonDown ("sright") && canControl) {
								CmdShieldPos (2);
						}

				}

				// Right mouse is read even without a shield; the action depends only on
				// shieldName.
				if(Input.GetMouseButtonDown (1) && canControl) {
		
					if(shieldName == "capture") {
						CmdChargeUse();
						}
					if(shieldName == "speed") {
						nickController.SpeedChargeUse();
						}
					if(shieldName == "absorb") {
						CmdAbsorbChargeUse();
						}
					}
		

	}
		
	/// <summary>
	/// Each frame with the shield in front while capture is selected adds 2 charges, so at 60
	/// frames per second that is 120 per second.
	/// </summary>
	void LateUpdate() {
		if(shieldoutf)
			pickUpFlag ();

	}

	
	void CmdChargeUse() {
		playerStats.ChargeUse ();
	} 

	/// <summary>
	/// Hands all stored charges to the input manager together with the current weapon, then empties
	/// the store; nothing happens at 0.
	/// </summary>
	void CmdAbsorbChargeUse() {
	if(absorbCharge > 0) {
				inputManager.AbsorbCharge (WeaponSelectScript.CurrentWeapon , absorbCharge);
				absorbCharge = 0;
		}
	
	}

	/// <summary>
	/// Button 0 is front, 1 is left and 2 is right. The active direction returns the shield to the
	/// back, and any other direction switches to it directly: with left out, pressing 2 gives
	/// right.
	/// </summary>
	void CmdShieldPos (int button) {
		if (button == 0) {
				if (!shieldoutf) {
						shieldoutl = false;
						shieldoutr = false;
						shieldoutf = true;

						RpcShieldFront ();
				} else {
						shieldoutf = false;
						shieldoutl = false;
						shieldoutr = false;
						RpcShieldBack ();
				}
		
		}
		if (button == 1) {
				if (!shieldoutl) {
						shieldoutf = false;
						shieldoutr = false;
						shieldoutl = true;

						RpcShieldLeft ();
				} else {
						shieldoutf = false;
						shieldoutl = false;
						shieldoutr = false;
						RpcShieldBack ();
				}
		
		}
		if (button == 2) {
				if (!shieldoutr) {
						shieldoutf = false;
						shieldoutl = false;
						shieldoutr = true;

						RpcShieldRight ();
				} else {
						shieldoutf = false;
						shieldoutl = false;
						shieldoutr = false;
						RpcShieldBack ();
				}
				}
		}

	public void CmdShieldFront() {
		shieldoutl = false;
		shieldoutr = false;
		shieldoutf = true;
		RpcShieldFront ();
	}

	public void CmdShieldBack() {
		shieldoutf = false;
		shieldoutl = false;
		shieldoutr = false;
		RpcShieldBack ();
	}

	/// <summary>
	/// Finds the player by GameObject name and adds one charge to that player's handler, which its
	/// Update then clamps to 6.
	/// </summary>
	void CmdAddAbsorbCharge(string name) {
		GameObject plr = GameObject.Find (name);
		plr.GetComponent<SheildHandaler2>().absorbCharge += 1;
	}

	/// <summary>
	/// Draws the beam from hit2 to the hit point and hides it again after 0.2 s through laserTime.
	/// </summary>
	void LaserBeam(RaycastHit hit, Vector3 hit2) {
		laser.SetPosition (0, hit2);
		laser.SetPosition (1, hit.point);
		laser.enabled = true;
		StartCoroutine (laserTime ());
	}

	/// <summary>
	/// Passes this object's name to TakeDamage as the attacker id.
	/// </summary>
	public void CmdHitPlayer(string playerName, int damage) {
		GameObject plr = GameObject.Find (playerName);
		plr.GetComponent<PlayerStats2>().TakeDamage (damage, transform.name);
		
	}

	IEnumerator hitIndi(float s){
		
		yield return new WaitForSeconds (s);
		hitInd.SetActive(false);
	}

	IEnumerator laserTime() {
	
		yield return new WaitForSeconds (0.2f);
		laser.enabled = false;
		
	}

	/// <summary>
	/// The front pose hides the LMG and sets its spread to zero; the back pose shows the gun with
	/// zero spread; the side poses show it with 0.04 spread.
	/// </summary>
	public void RpcShieldFront() {
		if(WeaponSelectScript.CurrentWeapon == "lmg") {
			lmgScript.noGun();
			lmgScript.bulletDev = 0f;
		}
		shields [shieldIndex].transform.localPosition = forwardV;
		shields [shieldIndex].transform.localEulerAngles = forwardQ;
		Debug.Log ("WORK!!!");
	}
	public void RpcShieldBack() {
		if(WeaponSelectScript.CurrentWeapon == "lmg") {
			lmgScript.Gun ();
			lmgScript.bulletDev = 0f;
		}
		shields [shieldIndex].transform.localPosition = backV;
		shields [shieldIndex].transform.localEulerAngles = backQ;
	}

	public void RpcShieldRight() {
		if(WeaponSelectScript.CurrentWeapon == "lmg") {
			lmgScript.Gun ();
			lmgScript.bulletDev = .04f;
		}
		shields [shieldIndex].transform.localPosition = rightV;
		shields [shieldIndex].transform.localEulerAngles = rightQ;
	}
	public void RpcShieldLeft() {
		if(WeaponSelectScript.CurrentWeapon == "lmg") {
			lmgScript.Gun ();
			lmgScript.bulletDev = .04f;
		}
		shields [shieldIndex].transform.localPosition = leftV;
		shields [shieldIndex].transform.localEulerAngles = leftQ;
	}

	/// <summary>
	/// Applies a pose for the shield at shieldIndex; the gun is only hidden for the third-person
	/// view when isFront is set.
	/// </summary>
	public void OPShieldPos (Vector3 pos, Vector3 angles, bool isFront) {
		shields [shieldIndex].transform.localPosition = pos;
		shields [shieldIndex].transform.localEulerAngles = angles;
		if(isFront) {
			if(WeaponSelectScript.CurrentWeapon == "lmg") {
				lmgScript.noGunThird();
			}
		}
	}
	/// <summary>
	/// Sets the index but does not activate any shield object; sAlive does that.
	/// </summary>
	void RpcHasShield() {
		hasShield = true;
		shieldIndex = 0;
	}

	/// <summary>
	/// Hides only the current shield and returns it to the back pose, so a later sAlive shows it on
	/// the back.
	/// </summary>
	public void sDie() {
		hasShield = false;
		shieldoutf = false;
		shieldoutl = false;
		shieldoutr = false;
			shields [shieldIndex].SetActive (false);
			shields [shieldIndex].transform.localPosition = backV;
			shields [shieldIndex].transform.localEulerAngles = backQ;
		
		
		if(WeaponSelectScript.CurrentWeapon == "lmg") {
			lmgScript.Gun ();
		}
	}

	/// <summary>
	/// Turns off every shield and then turns on the current one; the charge UI is shown only for
	/// the four named types.
	/// </summary>
	public void sAlive() {
		hasShield = true;
			foreach (GameObject s in shields) {
				s.SetActive (false);
			}
			shields [shieldIndex].SetActive (true);
			if (shieldName == "capture" || shieldName == "speed" || shieldName == "absorb" || shieldName == "clone") {
				ChargeUI.SetActive (true);
			} else {
				ChargeUI.SetActive (false);
			}
	}

	/// <summary>
	/// Only capture, speed and absorb set trueName and the shield maximum; any other name, clone
	/// included, changes shieldName only.
	/// </summary>
	public void shieldSelect(string sType, string sName) {
		shieldName = sName;

		if (sName == "capture") {
			playerStats.trueName = "Capturer";
			playerStats.changeHealth(200);
		}
		if (sName == "speed") {
			playerStats.trueName = "Speedster";
			playerStats.changeHealth(200);
		}
		if (sName == "absorb") {
			playerStats.trueName = "Absorber";
			playerStats.changeHealth(300);

		}
	}
	public void pickUpFlag() {
		if (shieldName == "capture") {
			playerStats.charges += 2;
		}
	}
	/// <summary>
	/// An unrecognised sType leaves shieldIndex unchanged.
	/// </summary>
	public void changeShield(string sType) {
		if (sType == "shield1") {
			shieldIndex = 0;
		}
		if (sType == "shield2") {
			shieldIndex = 1;
		}
		if (sType == "shield3") {
			shieldIndex = 2;
		}
	}

	public bool IsOnBack () {
	
		if(!shieldoutf && !shieldoutl && !shieldoutr){
			return true;
		}
		return false;
	}
	}
