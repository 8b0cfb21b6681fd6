using UnityEngine;

public class PlayerOutOfBounds : MonoBehaviour
{
    // Check to see if the player requires a death
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Matches a Die name or a die tag, and sends 1000 damage to force a death.
        if (hit.gameObject.name == "Die" || hit.gameObject.tag == "die")
        {
            GetComponent<PlayerStats2>().SendDamage(1000);
        }
    }
}
