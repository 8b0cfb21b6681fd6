/*
 * Turns on the flag object when a collision with an object named "BlueCarl" begins; setOff is its
 * counterpart.
 */
using UnityEngine;
using UnityEngine.Networking;

public class flagMan2 : MonoBehaviour {
	public GameObject flag;
	void OnCollisionEnter(Collision col){
		if(col.gameObject.name == "BlueCarl"){
			Debug.Log("WOKSSS");
			setOn();
		}
	}
	void setOn(){
		flag.SetActive(true);
	}
	void setOff(){
		flag.SetActive(false);
	}

}
