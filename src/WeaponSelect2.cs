/*
 * Drives the pre-spawn loadout menu: button handlers tint the chosen gun or shield button and
 * record the pick, and the deploy path applies it to the player. A gun pick only sets spawnWeapon,
 * while a shield pick goes straight through ShieldSelect, which shows the matching shield model,
 * stores its name, type and class and passes it to ShieldHand. TeamSelectedCanDeploy starts a
 * five-second coroutine that sets canDeploy, and DeployButtonPress does nothing until then or
 * while no shield name is set. RpcDeploy then spawns the player, swaps cameras and input, and
 * CmdHasDeployed turns spawnWeapon into the active first-person model and gun script and posts the
 * gun and shield names as form fields to two stats URLs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;

public class WeaponSelect2 : MonoBehaviour {

	public GameObject WeaponSelectCanvas;
	public GameObject[] OPWeapons;
	public GameObject[] FPWeapons;
	public Behaviour[] GunScripts;
	/// <summary>
	/// Index into GunScripts of the script currently enabled; it starts at 0, so the first
	/// RpcWeaponSelected compares against entry 0.
	/// </summary>
	private int GunScriptIndex;
	public Camera FPCam;
	/// <summary>
	/// Found by name in Start and deactivated in RpcDeploy when the first-person camera takes over.
	/// </summary>
	private GameObject mainCam;
	private bool weaponSelectOpen;

	// spawn stuff
	public bool canDeploy = false;
	/// <summary>
	/// Set to 5 by RpcStartTimer and reset to 0 in RpcDeploy.
	/// </summary>
	public float timer = 0;
	public GameObject DeployButton;
	public Text timerText;
	private int tim;

	//shield stuff
	public SheildHandaler2 ShieldHand;
	/// <summary>
	/// Shield models, matched by GameObject name against the type string ("shield1", "shield2",
	/// "shield3") in RpcShieldSelected.
	/// </summary>
	public GameObject[] Shields;
	/// <summary>
	/// Indexed both by a shield's position in its class list and by the fixed class slots 0, 2 and
	/// 4, so it needs at least five entries and at least as many as the longest class list.
	/// </summary>
	public Material[] Colors;
	/// <summary>
	/// Ordered shield names per class; the index of a name picks its Colors entry.
	/// </summary>
	public string[] utilityShields;
	public string[] offensiveShields;
	public string[] defensiveShields;

	/// <summary>
	/// Weapon actually applied at deploy; CmdHasDeployed copies it from spawnWeapon.
	/// </summary>
	public string CurrentWeapon = "lmg";
	/// <summary>
	/// Stays empty until a shield button is pressed, and CmdAskToDeploy refuses to deploy while it
	/// is empty.
	/// </summary>
	public string CurrentShieldName = string.Empty;
	public string CurrentShieldType = string.Empty;
	public string CurrentShieldClass = string.Empty;
	/// <summary>
	/// Pending gun pick from the menu; it defaults to "lmg", so a player who never presses a gun
	/// button spawns with it.
	/// </summary>
	private string spawnWeapon = "lmg";
	public GameObject playerCam;
	public CanvasGroup PlayerHud; 
	public GameObject[] Tooltips;
	public InputManager2 inputManager;
	public bool canControl = true;
	//gun stuff
	public Image PistolButton;
	public Image ShotgunButton;
	public Image LMGButton;
	public Image SMGButton;

	//shield stuff
	public Image SlowButton;
	public Image SpeedButton;
	public Image KnockButton;
	public Image AbsorbButton;
	public Image ReflectButton;
	public Image CaptureButton;
	public Image PlaceButton;
	public Image LifeButton;
	public Image CloneButton;
	public Camera KarlCam;
	public Text ShieldNameUI;

	private string ShieldDataURL = "http://game-stats.example/ShieldData.php";
	private string GunDataURL = "http://game-stats.example/GunData.php";

	/// <summary>
	/// Tint for unselected buttons; buttonColor2 marks the selected one.
	/// </summary>
	Color buttonColor = new Color32(50, 50, 50, 255);
	Color buttonColor2 = new Color32(61, 114, 63, 255);

	// Use this for initialization
	void Start () {
		// Relies on a scene object named exactly "Main Camera".
		mainCam = GameObject.Find("Main Camera");
	}


	public void TeamSelectedCanDeploy(){
		// Called once a team is chosen; deploying becomes possible five seconds later.
		StartDeployTimer();
	}

	public void ResetBulletDev(){
		// Only the LMG's LMG_Shoot2 spread is reset; other guns keep theirs.
		if(CurrentWeapon == "lmg")
		{
			 GetComponent <LMG_Shoot2>().bulletDev = 0;
		}
	}
	// Update is called once per frame
	void Update () {
	}

//--------------GUN----UI
	public void SelectPistol(){
			PistolButton.color = buttonColor2;
			ShotgunButton.color = buttonColor;
			SMGButton.color = buttonColor;
			LMGButton.color = buttonColor;
			// Only records the pick; the gun model and script are not switched until deploy.
			CmdWeaponSelected("pistol");
	}

	public void SelectShotgun(){
			PistolButton.color = buttonColor;
			ShotgunButton.color = buttonColor2;
			SMGButton.color = buttonColor;
			LMGButton.color = buttonColor;
			CmdWeaponSelected("shotgun");
	}

	public void SelectLmg(){
			PistolButton.color = buttonColor;
			ShotgunButton.color = buttonColor;
			SMGButton.color = buttonColor;
			LMGButton.color = buttonColor2;
			CmdWeaponSelected("lmg");
	}

	public void SelectSmg(){
			PistolButton.color = buttonColor;
			ShotgunButton.color = buttonColor;
			SMGButton.color = buttonColor2;
			LMGButton.color = buttonColor;
			CmdWeaponSelected("smg");
	}

//---------------SHIELD------UI

	public void SelectShieldCapture(){
		// Each shield handler highlights its own button, greys the other eight and calls
		// ShieldSelect at once, so the shield preview changes before deploy.
		CaptureButton.color = buttonColor2;
		SlowButton.color = buttonColor;
		KnockButton.color = buttonColor;
		PlaceButton.color = buttonColor;
		SpeedButton.color = buttonColor;
		AbsorbButton.color = buttonColor;
		ReflectButton.color = buttonColor;
		LifeButton.color = buttonColor;
		CloneButton.color = buttonColor;
		// Arguments here are type, name, class; RpcShieldSelected takes the name first.
		CmdShieldSelected("shield2", "capture", "defensive");
	}

	public void SelectShieldSlow(){
		CaptureButton.color = buttonColor;
		SlowButton.color = buttonColor2;
		KnockButton.color = buttonColor;
		PlaceButton.color = buttonColor;
		SpeedButton.color = buttonColor;
		AbsorbButton.color = buttonColor;
		ReflectButton.color = buttonColor;
		LifeButton.color = buttonColor;
		CloneButton.color = buttonColor;
		CmdShieldSelected("shield1", "slower", "utility");
	}

	public void SelectShieldKnockback(){
		CaptureButton.color = buttonColor;
		SlowButton.color = buttonColor;
		KnockButton.color = buttonColor2;
		PlaceButton.color = buttonColor;
		SpeedButton.color = buttonColor;
		AbsorbButton.color = buttonColor;
		ReflectButton.color = buttonColor;
		LifeButton.color = buttonColor;
		CloneButton.color = buttonColor;
		CmdShieldSelected("shield3", "knock", "offensive");
	}
	public void SelectShieldPlace(){
		CaptureButton.color = buttonColor;
		SlowButton.color = buttonColor;
		KnockButton.color = buttonColor;
		PlaceButton.color = buttonColor2;
		SpeedButton.color = buttonColor;
		AbsorbButton.color = buttonColor;
		ReflectButton.color = buttonColor;
		LifeButton.color = buttonColor;
		CloneButton.color = buttonColor;
		CmdShieldSelected("shield3", "place", "defensive");
	}

	public void SelectShieldSpeed(){
		CaptureButton.color = buttonColor;
		SlowButton.color = buttonColor;
		KnockButton.color = buttonColor;
		PlaceButton.color = buttonColor;
		SpeedButton.color = buttonColor2;
		AbsorbButton.color = buttonColor;
		ReflectButton.color = buttonColor;
		LifeButton.color = buttonColor;
		CloneButton.color = buttonColor;
		CmdShieldSelected("shield1", "speed", "utility");
	}

	public void SelectShieldAbsorb(){
		CaptureButton.color = buttonColor;
		SlowButton.color = buttonColor;
		KnockButton.color = buttonColor;
		PlaceButton.color = buttonColor;
		SpeedButton.color = buttonColor;
		AbsorbButton.color = buttonColor2;
		ReflectButton.color = buttonColor;
		LifeButton.color = buttonColor;
		CloneButton.color = buttonColor;
		CmdShieldSelected("shield3", "absorb", "offensive");
	}

	public void SelectShieldReflect(){
		CaptureButton.color = buttonColor;
		SlowButton.color = buttonColor;
		KnockButton.color = buttonColor;
		PlaceButton.color = buttonColor;
		SpeedButton.color = buttonColor;
		AbsorbButton.color = buttonColor;
		ReflectButton.color = buttonColor2;
		LifeButton.color = buttonColor;
		CloneButton.color = buttonColor;
		CmdShieldSelected("shield1", "reflect", "offensive");
	}

	public void SelectShieldLife(){
		CaptureButton.color = buttonColor;
		SlowButton.color = buttonColor;
		KnockButton.color = buttonColor;
		PlaceButton.color = buttonColor;
		SpeedButton.color = buttonColor;
		AbsorbButton.color = buttonColor;
		ReflectButton.color = buttonColor;
		LifeButton.color = buttonColor2;
		CloneButton.color = buttonColor;
		CmdShieldSelected("shield2", "life", "defensive");
	}

	public void SelectShieldClone(){
		CaptureButton.color = buttonColor;
		SlowButton.color = buttonColor;
		KnockButton.color = buttonColor;
		PlaceButton.color = buttonColor;
		SpeedButton.color = buttonColor;
		AbsorbButton.color = buttonColor;
		ReflectButton.color = buttonColor;
		LifeButton.color = buttonColor;
		CloneButton.color = buttonColor2;
		CmdShieldSelected("shield2", "clone", "utility");
	}

	public void SelectShieldDummy(){
		// Goes through ShieldSelect with class "dummy", which matches none of the colour branches
		// in RpcShieldSelected; CmdHasDeployed replaces a "dummy" shield with the place shield at
		// deploy.
		ShieldSelect("shield1", "dummy", "dummy");
	}

	//---------------------DEPLOY-----------------------------
	
	public void DeployButtonPress(){
		// Deploy needs the timer finished, a gun pick and a shield name; otherwise the press is
		// ignored.
		CmdAskToDeploy();
	}

	void CmdAskToDeploy() {
		// The menu handlers always set a non-empty spawnWeapon, so through them only the timer and
		// the shield test can block.
		if(canDeploy && spawnWeapon != string.Empty && CurrentShieldName != string.Empty) {
			RpcDeploy();
		}
	}

	public void RpcDeploy() {
		// Switches from menu to play: spawns, hides the menu canvas, locks the cursor, turns on
		// movement and all five input channels, swaps the main camera for the first-person one and
		// shows the HUD.
		KarlCam.enabled = true;
		GetComponent<PlayerStats2>().Spawn();
		WeaponSelectCanvas.SetActive (false);
		GetComponent <CursorLock2>().lockCursor();
		GetComponent<NickController2>().canControl = true;
		inputManager.ControlInput(true, true, true, true, true);
		ShieldNameUI.text = GetComponent<PlayerStats2>().trueName;
		mainCam.SetActive(false);
		FPCam.enabled = true;
		weaponSelectOpen = false;
		PlayerHud.alpha = 1;
		timer = 0;
		// Activates the chosen weapon and shield and reports the picks before the spawn rotation
		// is applied.
		CmdHasDeployed();
		// Body and camera both take spawnRot from PlayerStats2.
		this.gameObject.transform.rotation = GetComponent<PlayerStats2>().spawnRot;
		playerCam.transform.localRotation = GetComponent<PlayerStats2>().spawnRot;
		DisableTooltips();
	}

	public void CmdHasDeployed()  {
		// Any spawnWeapon other than the four gun names clears CurrentWeapon and sends
		// RpcWeaponSelected to the fallback script at index 0.
		if(spawnWeapon == "pistol") {
			CurrentWeapon = "pistol";
			RpcWeaponSelected("pistol");
		}
		else if(spawnWeapon == "shotgun") {
			CurrentWeapon = "shotgun";
			RpcWeaponSelected("shotgun");
		}
		else if(spawnWeapon == "lmg") {
			CurrentWeapon = "lmg";
			RpcWeaponSelected("lmg");
		}
		else if(spawnWeapon == "smg") {
			CurrentWeapon = "smg";
			RpcWeaponSelected("smg");
		}
		else {
			CurrentWeapon = string.Empty;
			RpcWeaponSelected(string.Empty);
		}

		// A dummy pick is swapped here for the shield3 place shield, so the dummy class never
		// reaches play.
		if(CurrentShieldName == "dummy") {
			ShieldSelect("shield3", "place", "defensive");
		}

		RpcShieldAlive();

		// The stats post sends "slower" for a "slow" name; the slow button already stores
		// "slower", so this matters only when "slow" arrives another way.
		string shieldPost = CurrentShieldName;
		if(CurrentShieldName == "slow") {
			shieldPost = "slower";
		}
		GetComponent<PlayerStats2>().SpawnImmune();
					// Two POSTs through WWW with WWWForm; neither response is read, and the gun
					// post sends CurrentWeapon, which may be empty.
					WWWForm shieldform = new WWWForm();
					shieldform.AddField("shieldPost", shieldPost);
					WWW shieldw = new WWW (ShieldDataURL, shieldform);

					WWWForm gunform = new WWWForm();
					gunform.AddField("gunPost", CurrentWeapon);
					WWW gunw = new WWW (GunDataURL, gunform);
	}

	public void RpcShieldAlive() {
		ShieldHand.sAlive();
	}

	//Commands on select
	public void CmdWeaponSelected(string wName){
		// Stores the pick only; CmdHasDeployed applies it.
		spawnWeapon = wName;
	}

	public void CmdShieldSelected(string sType, string sName, string sClass) {
		ShieldSelect(sType, sName, sClass);
	}

	private void ShieldSelect(string sType, string sName, string sClass) {
		// The shield model is shown before the stored fields change, then ShieldHand receives the
		// type and name.
		RpcShieldSelected(sName, sType, sClass);
		CurrentShieldType = sType;
		CurrentShieldName = sName;
		CurrentShieldClass = sClass;
		ShieldHand.shieldSelect(sType, sName);
	}

	public void newPlayer() {	//Update a player script on join
		// Brings the third-person model (OPWeapons) and the shield model in line with the stored
		// picks.
		RpcWeaponUpdate(CurrentWeapon);
		RpcShieldSelected(CurrentShieldName, CurrentShieldType, CurrentShieldClass);
	}

	public void CmdUpdateWeapon() {
		// Reapplies the stored weapon to the first-person models and gun scripts.
		RpcWeaponSelected(CurrentWeapon);
	}

	public void CmdUpdateShield() {
		RpcShieldSelected(CurrentShieldName, CurrentShieldType, CurrentShieldClass);
	}

	//-------------UPDATE GUNS------------
	public void RpcWeaponSelected(string wName) {
		// Captured before the switch so the old script can be disabled after the new one is on.
		// Going from lmg to pistol: entry 3 is saved, entry 1 is enabled, then entry 3 is
		// disabled; picking the same gun twice leaves its script enabled.
		Behaviour oldScript = GunScripts[GunScriptIndex];
		foreach(GameObject weapon in FPWeapons) {
			// The model whose name equals wName is turned on and every other active one off, so an
			// unmatched name leaves all of them off.
			if(weapon.name == wName) {
				weapon.SetActive(true);
			}
//----------If there's a Weapon active make sure it's inactive if we're trying to Select Something else
			else if(weapon.activeInHierarchy) {
				weapon.SetActive(false);
			}
		}
		// GunScripts must hold at least five entries: index 0 is the fallback and 1 to 4 map to
		// the guns. The script of the earlier pick is disabled unless it is the same one.
		if(wName == "pistol") {
			GunScriptIndex = 1;
			GunScripts[GunScriptIndex].enabled = true;
		}
		else if(wName == "shotgun") {
			GunScriptIndex = 2;
			GunScripts[GunScriptIndex].enabled = true;
		}
		else if(wName == "lmg") {
			GunScriptIndex = 3;
			GunScripts[GunScriptIndex].enabled = true;
		}
		else if(wName == "smg") {
			GunScriptIndex = 4;
			GunScripts[GunScriptIndex].enabled = true;
		}
		else {
			GunScriptIndex = 0;
			GunScripts[GunScriptIndex].enabled = true;
		}
		if(oldScript != GunScripts[GunScriptIndex]) {
			oldScript.enabled = false;
		}
	}

	public void RpcWeaponUpdate(string wName){
		// Same name matching as RpcWeaponSelected, for the third-person models and without
		// touching gun scripts.
		foreach(GameObject weapon in OPWeapons){
			if(weapon.name == wName){
				weapon.SetActive(true);
			}	else if(weapon.activeInHierarchy == true){
				weapon.SetActive(false);
			}	
		}

	}
//------------UPDATE SHIELD-----------------
	public void RpcShieldSelected(string sName, string sType, string sClass) {
		Debug.Log("Select that shield!!!! sName: " + sName + " sType: " + sType + " sClass: " + sClass);
		foreach(GameObject shield in Shields) {
			// The model is chosen by type, and its first child is renamed to the shield name.
			if(shield.name == sType) {
				shield.SetActive(true);

				shield.transform.GetChild(0).gameObject.name = sName;

				ShieldHand.changeShield(sType);
				if(sClass == "utility") {
					// Child 1 takes the colour at the name's index in its class list, and child 2
					// the class colour: 2 for utility, 0 for offensive, 4 for defensive. If
					// "clone" sat at index 1 of utilityShields, child 1 would get Colors[1] and
					// child 2 Colors[2].
					for(int i = 0; i < utilityShields.Length; i++) {
						// A name missing from the list leaves child 1's material unchanged.
						if(utilityShields[i] == sName) {
							shield.transform.GetChild(1).GetComponent<MeshRenderer>().material = Colors[i];
						}
					}
					shield.transform.GetChild(2).GetComponent<MeshRenderer>().material = Colors[2];
				}
				if(sClass == "offensive") {
					for(int i = 0; i < offensiveShields.Length; i++) {
						if(offensiveShields[i] == sName) {
							shield.transform.GetChild(1).GetComponent<MeshRenderer>().material = Colors[i];
						}
					}
					shield.transform.GetChild(2).GetComponent<MeshRenderer>().material = Colors[0];
				}
				if(sClass == "defensive") {
					for(int i = 0; i < defensiveShields.Length; i++) {
						if(defensiveShields[i] == sName) {
							shield.transform.GetChild(1).GetComponent<MeshRenderer>().material = Colors[i];
						}
					}
					shield.transform.GetChild(2).GetComponent<MeshRenderer>().material = Colors[4];
				}
			}
			else if(shield.activeInHierarchy) {
				shield.SetActive(false);
			}
		}		
	}

	//------------- DEPLOY BUTTON TO FIGHT -------------
	public void StartDeployTimer(){
		// The coroutine unlocks deploy after five seconds, while RpcStartTimer at once shows the
		// timer text and hides the deploy button.
		StartCoroutine(deployTimer());
		RpcStartTimer(5);
	}

	IEnumerator deployTimer(){
		yield return new WaitForSeconds(5); 
		canDeploy = true;
	}

	void RpcStartTimer(float t){
		timer = t;
		timerText.enabled = true;
		DeployButton.SetActive(false);
	}

	/// <summary>
	/// Hides every tooltip once play starts.
	/// </summary>
	void DisableTooltips() {
		foreach(GameObject obj in Tooltips) {
			obj.SetActive(false);
		}
	}
}
