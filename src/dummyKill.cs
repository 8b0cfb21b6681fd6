/*
 * Destroys its own GameObject when death is called, as the tutorial does with a picked-up flag.
 */
using UnityEngine;
using UnityEngine.Networking;

public class dummyKill : MonoBehaviour {
	public void death(){
		Destroy(gameObject);
	}
}
