/*
 * Opens and closes networked doors when the local player's trigger enters or leaves a collider
 * tagged "doorMat". On enter, a command goes to the server, which tells every client to set the
 * door Animator's "isOpen" flag to true. On exit, the server waits 0.15 seconds and sends the
 * close to clients only if the mat's objectsInTrigger count is zero. Doors and mats are looked up
 * by name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class doors : NetworkBehaviour {
    /// <summary>
    /// Each flag lets its trigger callback act only once per frame, and Update clears both.
    /// </summary>
    bool isColliding = false;
    bool isColliding2 = false;
    void OnTriggerEnter(Collider other) {
        if (isColliding)
            return;
        isColliding = true;
        if (other.gameObject.tag == "doorMat" && isLocalPlayer) {
            string doorID = other.gameObject.GetComponent<doorNumber>().doorName;
            CmdOpenDoor(doorID);
        }
    }

	//if the matt stops colliding with a collider   
	
    void OnTriggerExit(Collider other) {
        if (isColliding2)
            return;
        isColliding2 = true;
        if (other.gameObject.tag == "doorMat" && isLocalPlayer) {
            Debug.Log("Door Close!!");
            string doorID = other.gameObject.GetComponent<doorNumber>().doorName;
            CmdCloseDoor(doorID, other.gameObject.name);
        }
    }
    void Update() {
        isColliding = false;
        isColliding2 = false;
    }


    [Command]
    public void CmdOpenDoor(string doorName) {
        RpcOpenDoor(doorName);
    }
    [Command]
    public void CmdCloseDoor(string doorName, string matName) {
        StartCoroutine(doorClose(doorName, matName));
    }

    [ClientRpc]
    public void RpcOpenDoor(string doorName) {
        GameObject door = GameObject.Find(doorName);
        door.GetComponent<Animator>().SetBool("isOpen", true);
    }
    [ClientRpc]
    public void RpcCloseDoor(string doorName) {
        GameObject door = GameObject.Find(doorName);
        door.GetComponent<Animator>().SetBool("isOpen", false);
    }

    /// <summary>
    /// Runs on the server because CmdCloseDoor starts it, so the RPC goes out from there.
    /// </summary>
    IEnumerator doorClose(string doorName, string matName) {
        yield return new WaitForSeconds(.15f);
        GameObject mat = GameObject.Find(matName);
        // With a count above zero, no close is sent and the door stays open.
        if (mat.GetComponent<doorNumber>().objectsInTrigger == 0) {
            RpcCloseDoor(doorName);
        }
    }
}
