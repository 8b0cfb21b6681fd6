using UnityEngine;

// Manage the game
public class GameManager2 : MonoBehaviour
{
    //Return boolean if the pickup can be collected or not
    public bool PickupPickup(string name)
    {
        // Both branches return true, so every pickup name can be collected.
        if (name == "g1")
        {
            return true;
        }

        return true;
    }
}
