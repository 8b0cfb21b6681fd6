/*
 * Runs the tutorial prompts. OnTriggerEnter maps named trigger volumes to handlers that show a
 * message on tutText for a set time, and Update hides the text when that time runs out. Each
 * numbered prompt fires only once, guarded by its trig flag, and some also empty the LMG ammo or
 * move an entry of moving. Touching the flag clears shieldHand.shieldfTrue, shows the carried flag
 * and destroys the pickup, and reaching "base" shows a final message and quits ten seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class tuturialScript : MonoBehaviour {
	public Text tutText;
	public GameObject[] moving;
	public LMG_Shoot2 lmg;
	public SheildHandaler2 shieldHand;
		private bool trig1 = true;
		private bool trig2 = true;
		private bool trig3 = true;
		private bool trig4 = true;
		private bool trig5 = true;
		private bool trig6 = true;
		private bool trig7 = true;
		private bool trig8 = true;
		private bool trig9 = true;
		private bool trig10 = true;
		public bool newText;
		private float timer;
		public GameObject flaginHand;
		private bool end;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// newText gates the countdown; a new prompt overwrites timer, so one that arrives while
		// another shows runs for its own full time.
		if(newText){
			if(timer > 0){
				timer -= Time.deltaTime;
			} else{
				newText = false;
				tutText.enabled = false;
				// Only finnish sets end, so only the final message quits when its timer expires.
				if (end){
					Application.Quit();
				}
			}
		}
	}
	void OnTriggerEnter(Collider col){
		// Separate name checks; a collider matching none is ignored.
		if(col.name == "Trigger1"){
			Trigger1();
		}
		if(col.name == "Trigger2"){
			Trigger2();
		}
		if(col.name == "Trigger3"){
			Trigger3();
		}
		if(col.name == "Trigger4"){
			Trigger4();
		}
		if(col.name == "Trigger5"){
			Trigger5();
		}
		if(col.name == "Trigger6"){
			Trigger6();
		}
		if(col.name == "Trigger7"){
			Trigger7();
		}
		if(col.name == "flag"){
			flagPickup();
			// The flag collider needs a dummyKill component, which destroys it.
			col.GetComponent<dummyKill>().death();
		}
		if(col.name == "base"){
			// finnish has no once-only flag, so re-entering the base restarts the 10-second
			// countdown.
			finnish();
		}
	}
	public void finnish(){
		tutText.enabled = true;
		newText = true;
		tutText.text = "You Finnished the Tutorial!";
		timer = 10;
		end = true;
	}
	public void flagPickup(){
		shieldHand.shieldfTrue = false;
		flaginHand.SetActive(true);

	}
	public void Trigger1(){
		if(trig1){
			tutText.enabled = true;
			newText = true;
			tutText.text = "Look out! Use Left Mouse button to shoot!";
			timer = 7;
			trig1 = false;
		}
	}
	public void Trigger2(){
		if(trig2){
			tutText.enabled = true;
			newText = true;
			tutText.text = "Good job! You now have a shield charge! Use Right Mouse to gain a speed boost!";
			timer = 7;
			trig2 = false;
		}
	}
	public void Trigger3(){
		if(trig3){
			tutText.enabled = true;
			// Empties the LMG ammo to match the out-of-ammo message.
			lmg.currentAmmo = 0;
			// Uses moving[0] here and moving[1] in Trigger4, so moving needs at least two entries.
			moving[0].transform.position = new Vector3(0,-30,0);
			newText = true;
			tutText.text = "There are too many enemies and your out of ammo! Use the Left Shift key to put your shield infront!";
			timer = 7;
			trig3 = false;
		}
	}
	public void Trigger4(){
		if(trig4){
			tutText.enabled = true;
			moving[1].transform.position = new Vector3(0,-30,0);
			newText = true;
			lmg.currentAmmo = 0;
			tutText.text = "There are enemies to your left! Use the Q key to put your shield on your Left!";
			timer = 7;
			trig4 = false;
		}
	}
	public void Trigger5(){
		if(trig5){
			tutText.enabled = true;
			newText = true;
			tutText.text = "Good job! also use the E key to put your shield on your right!\nUse the Force Pad to jump over the wall!";
			timer = 7;
			trig5 = false;
		}
	}
	public void Trigger6(){
		if(trig6){
			tutText.enabled = true;
			newText = true;
			tutText.text = "Pick up the Golden Boxes to Heal or Revive half of your Shield!";
			timer = 7;
			trig6 = false;
		}
	}
	public void Trigger7(){
		if(trig7){
			tutText.enabled = true;
			newText = true;
			tutText.text = "Pick up the Enemies Flag and return it to your base/flag!";
			timer = 7;
			trig7 = false;
		}
	}
}
