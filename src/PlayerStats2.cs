/*
 * Tracks a player's health and shield values, draws them on the HUD sliders and texts every frame,
 * and moves the player to spawn transforms. Damage arrives through TakeDamage and
 * ShieldTakeDamage, and both keep their value at 1 or above. Update compares health with the
 * previous frame's value to flash the damage indicator. A coroutine that restarts itself, begun in
 * Awake, gives back 1 health every 0.25 s once timer reaches 4 s; timer is reset by each accepted
 * hit. Shield is refilled by trigger pickups, set by changeHealth when a shield type is chosen,
 * and raised for a while by ChargeUse, whose decay chain drains it back to the saved value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerStats2 : MonoBehaviour {
	public Vector3 spawnPos;
	public Quaternion spawnRot;
	public Vector3 fspawnPos;
	public Quaternion fspawnRot;
	public GameObject DamagedInd;
	int maxHealth = 100;
	public int currentHealth;
	int oldHealth;
	public int deaths;
	public int kills;
	bool firstSpawn = true;
	public WeaponSelect2 weaponSelect;
	public int currentShieldHealth;
	public int maxShieldHealth = 200;
	public SheildHandaler2 shieldHand;
	bool canDie = true;
	public float timer;
	bool runTimer;
	/// <summary>
	/// Cleared together with lastPlayerToHit whenever a regeneration tick adds health.
	/// </summary>
	Dictionary<string,int> playersHitBy = new Dictionary<string,int>();
	public int placeAbleHealth;
	public GameObject placeAble;
	public string trueName = string.Empty;
	public int charges;
	public NickController2 nickController;
	int shieldHealthSave;
	bool decayOn;
	public MeshRenderer[] Graphics;
	public CharacterController cc;
	public Slider healthSlider;
	public Slider shieldSlider;
	public Text healthText;
	public Text shieldText;
	public CanvasGroup PlayerHud;
	public GameObject teamSelectCanvas;
	bool tSelect;
	public bool hasPickedTeam;
	public Text purplePlayerCount;
	public Text greenPlayerCount;
	string lastPlayerToHit = string.Empty;
	public Text chargeText;
	public Text KillText;
	public Text AssistText;
	public int clonerCharges = 1;
	public GameObject clonePSpawnObj;
	public GameObject cloneGSpawnObj;
	public GameObject SpawnedClone;


	void Update(){
		// Only a decrease shows the indicator, but any change, regeneration included, updates
		// oldHealth, so the flash fires once per drop.
		if(oldHealth != currentHealth){
			if(oldHealth>currentHealth){
				DamagedInd.SetActive(true);
				// Started by name so that the 0.15 s argument reaches DamagedIndi, which hides the
				// indicator again.
				StartCoroutine ("DamagedIndi", 0.15f);
			}
			oldHealth = currentHealth;
		}
		
		// Runs once, on the first frame, and places the player at the fspawn transform.
		if(firstSpawn){
			firstSpawn = false;
			FirstSpawn();
		}
		// The cast to float comes before the division; integer division would give 0 for any
		// health under 100. At 37 health the slider reads 0.37.
		healthSlider.value = (float)currentHealth / maxHealth;
		healthText.text = currentHealth.ToString ();

		// Without a shield the shield HUD is not updated and keeps its last values, which
		// RpcShieldDie sets to zero.
		if(shieldHand.hasShield){
			shieldSlider.value = (float)currentShieldHealth / maxShieldHealth;
			shieldText.text = currentShieldHealth.ToString ();
			if(shieldHand.shieldName == "capture") {
				chargeText.text = charges.ToString();
			}
			if(shieldHand.shieldName == "speed") {
				chargeText.text = nickController.speedCharges.ToString();
			}
		}
		// timer counts seconds since the last accepted hit and does not move until the first hit
		// sets runTimer.
		if(runTimer){
			timer += Time.deltaTime;
		}
	}
	public void NewRoundSelectTeam(){
		teamSelectCanvas.SetActive (true);
	}

	void OnTriggerEnter(Collider other){

				// A pickup adds half of maxShieldHealth, capped at the maximum, and only when the
				// shield is below full; with a maximum of 200 and a shield of 150, 150 + 100 is
				// over 200, so the shield is clamped to 200.
				if(other.gameObject.name == "g1" && currentShieldHealth < maxShieldHealth) {
								if (currentShieldHealth + (maxShieldHealth / 2) > maxShieldHealth) {
										currentShieldHealth = maxShieldHealth;
								} else {
										currentShieldHealth += maxShieldHealth / 2;
								}
						other.GetComponent<dummyKill>().death();
		}
				if(other.gameObject.name == "g2" && currentShieldHealth < maxShieldHealth) {
								if (currentShieldHealth + (maxShieldHealth / 2) > maxShieldHealth) {
										currentShieldHealth = maxShieldHealth;
								} else {
										currentShieldHealth += maxShieldHealth / 2;
								}
						other.GetComponent<dummyKill>().death();
		}
		// p1 and p2 give the same refill, but dummyKill.death is not called on them.
		if(other.gameObject.name == "p1" && currentShieldHealth < maxShieldHealth ) {
				if (currentShieldHealth + (maxShieldHealth / 2) > maxShieldHealth) {
					currentShieldHealth = maxShieldHealth;
				} 
				else {
					currentShieldHealth += maxShieldHealth / 2;
				}
		}
		if(other.gameObject.name == "p2" && currentShieldHealth < maxShieldHealth ) {
				if (currentShieldHealth + (maxShieldHealth / 2) > maxShieldHealth) {
					currentShieldHealth = maxShieldHealth;
				} 
				else {
					currentShieldHealth += maxShieldHealth / 2;
				}
		}
	}

	/// <summary>
	/// Each pass waits 0.25 s and then starts a new copy of itself. From 4 s after a hit, health
	/// rises 4 per second, so going from 50 to 100 takes about 12.5 s.
	/// </summary>
	IEnumerator healthRegen(){
		yield return new WaitForSeconds (0.25f);
		if(currentHealth < maxHealth && timer >= 4f){
			currentHealth += 1;
			playersHitBy.Clear();
			lastPlayerToHit = string.Empty;
		}
		StartCoroutine (healthRegen ());
	}

	void Awake () {	
		SetDefaults ();
	}

	public void SetDefaults () {
		currentHealth = maxHealth;
		StartCoroutine (healthRegen ());
	}
	/// <summary>
	/// While canDie is false the hit is ignored. Health never reaches 0: a 1000 hit on 100 health
	/// leaves 1.
	/// </summary>
	public void TakeDamage(int _amount, string playerID){
		if(canDie){
			currentHealth -= _amount;
			timer = 0f;
			runTimer = true;
		}
		if(currentHealth <= 0){
			currentHealth = 1;
		}
	}

	public void RpcShowKillInd(){
		StartCoroutine (killInd ());
	}

	void RpcShowAssistInd(){
		StartCoroutine (assistInd ());
	}
	
	IEnumerator killInd(){
		KillText.enabled = true;
		yield return new WaitForSeconds (1.5f);
		KillText.enabled = false;
	}
	IEnumerator assistInd(){
		AssistText.enabled = true;
		yield return new WaitForSeconds (1.5f);
		AssistText.enabled = false;
	}

	/// <summary>
	/// Shield is clamped at 0 and then raised to 1, so 30 damage on 20 shield leaves 1.
	/// </summary>
	public void ShieldTakeDamage(int _amount){
		if(canDie){
			if(currentShieldHealth - _amount < 0){
				currentShieldHealth = 0;
			}
			else{
				currentShieldHealth -= _amount;
			}
		}
		if(currentShieldHealth <= 0){
			currentShieldHealth = 1;
		}
	}

	void RpcShieldDie(){
		shieldHand.sDie ();
		weaponSelect.ResetBulletDev ();
		shieldText.text = "0";
		shieldSlider.value = 0;
		
	}

	/// <summary>
	/// Casts 10000 units down against layer 8 only and returns true only when the hit object is
	/// named Ground.
	/// </summary>
	bool testGround(Vector3 pos){
		RaycastHit hit;
		if (Physics.Raycast (pos, Vector3.down, out hit, 10000f, 1 << 8)) {
			if(hit.collider.gameObject.name == "Ground"){
				return true;
			}
			else{
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Goes through CmdSendDamage to TakeDamage with an empty id, so canDie and the floor of 1
	/// still apply.
	/// </summary>
	public void SendDamage(int dmg){
		CmdSendDamage (dmg);
	}
	void CmdSendDamage(int dmg){
		TakeDamage(dmg,string.Empty);
	}

	/// <summary>
	/// Ignores both arguments and moves to the first-spawn transform, then clears speed charges,
	/// hides the HUD through its alpha and drops the shield.
	/// </summary>
	void RpcDie (Vector3 playerPos, bool needsPos) {
			gameObject.transform.position = fspawnPos;
			gameObject.transform.rotation = fspawnRot;
			weaponSelect.ResetBulletDev ();

		nickController.speedCharges = 0;
		PlayerHud.alpha = 0f;

		shieldHand.sDie ();
	}

	void CmdCanDie(){
		canDie = true;
	}

	void FirstSpawn () {
			// Set position
			
			
			gameObject.transform.position = fspawnPos;
			gameObject.transform.rotation = fspawnRot;

	}
	/// <summary>
	/// Uses the spawn transform stored by recallSetSpawn, not the first-spawn one.
	/// </summary>
	public void Spawn () {
			// Set position


			gameObject.transform.position = spawnPos;
			gameObject.transform.rotation = spawnRot;

	}

	IEnumerator DamagedIndi(float s){
		
		yield return new WaitForSeconds (s);
		DamagedInd.SetActive(false);
	}

	/// <summary>
	/// Posts the server name as a form and posts again at once until the reply text contains
	/// "good".
	/// </summary>
	IEnumerator IncreasePlayerCount(){
		string serverName = "2v2 CTF - US East 01";
		string PADDURL = "http://players.example/PlayerCount.php";
		WWWForm formPADD = new WWWForm ();
		formPADD.AddField ("serverPost", serverName);
		WWW inPC = new WWW (PADDURL, formPADD);
		yield return inPC;
		if (!inPC.text.Contains ("good")) {
			StartCoroutine (IncreasePlayerCount ());
		}
	}

	void RpcTeamSelected(string team){
		teamSelectCanvas.SetActive (false); 
	}

	/// <summary>
	/// Stores the spawn target, then recall deals 1000 damage after 0.2 s; TakeDamage floors that
	/// at 1, and the hit is skipped during immunity.
	/// </summary>
	public void recallSetSpawn(Transform spwn){
		spawnPos = spwn.position; 
		spawnRot = spwn.rotation;
		StartCoroutine ("recall");
	
	}

	IEnumerator recall() {
		yield return new WaitForSeconds (0.2f);
		TakeDamage (1000, string.Empty);
	}

    /// <summary>
    /// A second call inside the 2 s window starts a second timer, and whichever timer finishes
    /// first turns damage back on.
    /// </summary>
    public void SpawnImmune()
    {
		canDie = false;
		StartCoroutine ("spawnI");
    }

    IEnumerator spawnI()
    {
        yield return new WaitForSeconds(2f);
		canDie = true;
    }



    /// <summary>
    /// Sets the shield maximum and fills the shield to it; shield selection calls this with 200 or
    /// 300.
    /// </summary>
    public void changeHealth(int health)
    {
		maxShieldHealth = health;
		currentShieldHealth = maxShieldHealth;
    }

	/// <summary>
	/// Each charge adds 100 shield above the saved value, even past maxShieldHealth; decay then
	/// removes it 1 point every 0.25 s, so a full 100 takes about 25 s. A charge used while a decay
	/// runs keeps the saved value of the first.
	/// </summary>
	public void ChargeUse() {
	
		if(charges > 0) {
			charges--;
			if(!decayOn)
				shieldHealthSave = currentShieldHealth;
			currentShieldHealth += 100;
			decayOn = true;
			StartCoroutine (shieldHealthDecay (shieldHealthSave));
		}
	}

	IEnumerator shieldHealthDecay(int shieldHSave) {
	
		yield return new WaitForSeconds (0.25f);
		// decayOn is shared, so a second charge starts a second chain with the same saved value;
		// both drain together until it is reached, which doubles the decay rate.
		if (currentShieldHealth > shieldHSave && decayOn) {
						currentShieldHealth -= 1;
						StartCoroutine (shieldHealthDecay (shieldHSave));
				} else {
			// Reaching the saved value, or finding decayOn false, ends the chain and clears the
			// flag.
			decayOn = false;
				}
	}
	/// <summary>
	/// Only the counters are reset; health and shield are left unchanged.
	/// </summary>
	public void ResetStats() {
	
		kills = 0;
		deaths = 0;
	}
}
