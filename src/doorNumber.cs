/*
 * Counts colliders inside this object's trigger, adding one on each enter and removing one on each
 * exit, and caches the linked door's name at start.
 */
using UnityEngine;

public class doorNumber : MonoBehaviour {
	public GameObject door;
	public string doorName;
	public int objectsInTrigger;

	// Use this for initialization
	void Start () {
		doorName = door.gameObject.name;
	}
	
	void OnTriggerEnter(Collider other){
			objectsInTrigger++;
	}
	void OnTriggerExit(Collider other){
			objectsInTrigger--;
	}
}
