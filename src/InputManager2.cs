using UnityEngine;

/// <summary>
/// Routes Escape to the options menu and switches control flags on the weapon, shield and movement
/// scripts.
/// </summary>
public class InputManager2 : MonoBehaviour
{
    //Accessing all the control scripts
    public NickController2 nickController;
    public SheildHandaler2 shieldHand;
    public WeaponSelect2 weaponSelect;
    public LMG_Shoot2 lmgShoot;

    public GameObject OptionsMenu;
    private bool roundControl = false;


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (OptionsMenu.activeInHierarchy)
            {
                MenuAway();
            }
            else
            {
                MenuHi();
            }
        }
    }

    //Removes Option Menu
    public void MenuAway()
    {
        OptionsMenu.SetActive(false);
        // Opening passes false and closing passes true with the same flags, so the menu toggles
        // exactly the controls it took away.
        ControlInput(true, true, true, true, true);
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    //Displays the Option Menu
    public void MenuHi()
    {
        OptionsMenu.SetActive(true);
        ControlInput(false, true, true, true, true);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    //Quits app
    public void QuitTheGame()
    {
        Application.Quit();
    }

    //Controlling input for weapon, shield and movement, only the flagged ones are changed, unless round control holds the input
    public void ControlInput(bool canTheyControl, bool weapon, bool shield, bool movement, bool selectWeapon)
    {
        // While a round or scoreboard hold is active, menu calls leave the flags untouched, so
        // closing the menu cannot restore control mid-hold.
        if (!roundControl)
        {
            if (weapon)
            {
                lmgShoot.canReload = canTheyControl;
                lmgShoot.canShoot = canTheyControl;
            }
            if (shield)
            {
                shieldHand.canControl = canTheyControl;
            }
            if (movement)
            {
                nickController.canControl = canTheyControl;
            }
            if (selectWeapon)
            {
                weaponSelect.canControl = canTheyControl;
            }
        }
    }

    //Controls input when the bool for round control is false, which crops the input from going off. Only used in scoreboard and round updates in game
    public void RoundControlInput(bool canTheyControl, bool weapon, bool shield, bool movement, bool selectWeapon)
    {
        // Sets the hold before applying flags, so later ControlInput calls are ignored until this
        // is called with true.
        if (!canTheyControl)
        {
            roundControl = true;
        }
        else
        {
            roundControl = false;
        }
        if (weapon)
        {
            lmgShoot.canReload = canTheyControl;
            lmgShoot.canShoot = canTheyControl;
        }
        if (shield)
        {
            shieldHand.canControl = canTheyControl;
        }
        if (movement)
        {
            nickController.canControl = canTheyControl;
        }
        if (selectWeapon)
        {
            weaponSelect.canControl = canTheyControl;
        }
    }

    // Used to add a absorb charge to the player attacking
    public void AbsorbCharge(string currentWeapon, int chargeNum)
    {
        // Each charge is worth 5 bonus damage; bonus 0 with 2 charges becomes 10, but a bonus
        // already at 10 or more is not raised.
        int addNum = 5 * chargeNum;

        if (currentWeapon == "lmg")
        {
            if (lmgShoot.bonusDamage < addNum)
                lmgShoot.bonusDamage += addNum;
        }
    }
}
