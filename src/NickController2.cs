/*
 * Drives a first-person player through a CharacterController. Each Update turns mouse input into
 * body yaw and camera pitch, turns keyboard axes into local forward and side speeds, and adds
 * gravity and jumps to verticalVelocity. It then rotates that vector to the body's facing and
 * moves the controller. Other scripts steer it through public fields: InputManager2 toggles
 * canControl, while LMG_Shoot2 sets the recoil amounts and recoilTime, sets applyRecoil to 2 and
 * raises speedCharges. Speed, slower, SpeedIncreaseOrDecrease and SpeedChargeUse share
 * changeSpeed, changeDuration and isSpeedChanged, so a later call replaces an earlier one, and
 * coroutines ease the field of view back afterwards.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Start fetches this component with GetComponent, so Unity adds a CharacterController alongside
/// this one.
/// </summary>
[RequireComponent(typeof(CharacterController))]

public class NickController2 : MonoBehaviour {
    /// <summary>
    /// Scales keyboard input only. A jump multiplies it by 0.75 and a knockback by 1.5, and while a
    /// speed change runs it is overwritten every frame.
    /// </summary>
    public float movementSpeed = 14f;

    /// <summary>
    /// Baseline that the speed-change branch adds changeSpeed to and restores when the change
    /// expires.
    /// </summary>
    public float originalMoveSpeed = 14f;
    /// <summary>
    /// Copied into movementSpeed on landing; this class never assigns it.
    /// </summary>
    public float movementSpeedSave;

    /// <summary>
    /// Accumulated camera pitch in degrees, kept within plus or minus upDownRange and applied as
    /// the camera's local X rotation.
    /// </summary>
    public float verticalRotation;
    /// <summary>
    /// Extra yaw added to the next look rotation and then reset to zero, so a value set here turns
    /// the body once.
    /// </summary>
    public float horizontalRotation;

    public float mouseSensitivity = 5f;
    /// <summary>
    /// With 60, pitch is clamped to the range -60 to 60 degrees.
    /// </summary>
    public float upDownRange = 60f;

    /// <summary>
    /// Applied to horizontal movement only when moving straight forward: full forward input at
    /// speed 14 with multiplier 10 gives 140 units per second.
    /// </summary>
    public float sprintMultiplier = 10f;
    /// <summary>
    /// Upward start velocity of a normal jump; the jump pad uses jumpForce + 12 and knockback uses
    /// 1.6 times it.
    /// </summary>
    public float jumpForce = 20f;

    /// <summary>
    /// Local-space speeds. Input rewrites them each frame while movement control is on; otherwise
    /// they keep their last value, as knockback relies on.
    /// </summary>
    [SerializeField]
    float forwardSpeed;
    [SerializeField]
    float sideSpeed;

    private CharacterController cc;

    /// <summary>
    /// Written by FixedUpdate's fall gravity and by Update's jump gravity, jumps and boosts.
    /// </summary>
    [SerializeField]
    float verticalVelocity;
    /// <summary>
    /// When true, the next grounded frame starts a jump and clears it.
    /// </summary>
    bool delayedJump = false;
    /// <summary>
    /// True from jump start until the controller is grounded again; it suspends FixedUpdate gravity
    /// and enables the jump-gravity step.
    /// </summary>
    [SerializeField]
    bool isJump = false;
    /// <summary>
    /// Set by a jump pad trigger and consumed on the next grounded frame.
    /// </summary>
    [SerializeField]
    bool isBoost = false;

    bool noAir = true;

    [SerializeField]
    float jumpGravityMultiplier;

    [SerializeField]
    float fallGravityMultiplier;

    public Animator playerAnim;

    /// <summary>
    /// Set from outside; false freezes look, movement input, jumping and recoil.
    /// </summary>
    public bool canControl = true;
    /// <summary>
    /// Latch so that losing control zeroes the speeds only once, not every frame.
    /// </summary>
    public bool canControlKnown = false;
    /// <summary>
    /// Cleared during knockback so that keyboard input cannot overwrite the knockback speeds.
    /// </summary>
    public bool canControlMovement = true;

    /// <summary>
    /// Recoil state: 0 means none, 2 means newly requested by the shooter, and 1 means in progress.
    /// </summary>
    public int applyRecoil = 0;

    /// <summary>
    /// Recoil rates in degrees per second, scaled by deltaTime while the recoil lasts.
    /// </summary>
    public float verticalRecoilAmount;
    public float horizontalRecoilAmount;

    /// <summary>
    /// How far below the controller's bottom ground may be for a jump to still start while not
    /// grounded.
    /// </summary>
    public float jumpRayMaxDist;
    public float recoilTime;

    private float timerRecoil;

    private bool currentlyKnockedUp;

    public float changeSpeed;
    private float changeDuration;
    /// <summary>
    /// Charges consumed by SpeedChargeUse; LMG_Shoot2 adds them up to 2.
    /// </summary>
    public int speedCharges;

    private bool isSpeedChanged;

    public Camera playerCam;
    /// <summary>
    /// Field-of-view easing flags, moving toward 100, 85 and 70 respectively at 40 degrees per
    /// second.
    /// </summary>
    bool increaseFOV;
    bool normalFOV;
    bool decreaseFOV;
    /// <summary>
    /// Blocks SpeedChargeUse until speedChargeCooldown clears it 6 seconds later.
    /// </summary>
    bool speedChargeCD;

    void Start()
    {
        cc = GetComponent<CharacterController>();
    }

    /// <summary>
    /// Gravity per physics step, not scaled by time, applied only outside a jump. In the air it
    /// accumulates; on the ground it resets to a single step, so the controller keeps pressing down
    /// and stays grounded.
    /// </summary>
    void FixedUpdate()
    {
        if (!isJump)
            if (!cc.isGrounded)
                verticalVelocity += Physics.gravity.y * fallGravityMultiplier;
        if (!isJump)
            if (cc.isGrounded)
                verticalVelocity = Physics.gravity.y * fallGravityMultiplier;
    }

    void Update()
    {
        // Without this, the last input speeds would keep moving the player after control is
        // removed, because the input branch stops updating them.
        if (canControl == false && canControlKnown == false)
        {
            canControlKnown = true;
            forwardSpeed = 0;
            sideSpeed = 0;
        }
        if (canControl == true && canControlKnown == true)
            canControlKnown = false;


        // Landing ends the jump and restores the speed that the jump reduced.
        if (isJump && cc.isGrounded)
        {
            isJump = false;
            movementSpeed = movementSpeedSave;
        }


        // Plain mouse look runs only while no recoil is pending or active, so it never runs in the
        // same frame as the recoil branch.
        if (canControl == true && applyRecoil == 0)
        {
            // Rotation for turning. Don't want radial rotation, so don't apply to the up and down input.
            float rotLeftRight = Input.GetAxisRaw("Mouse X") * mouseSensitivity;

            // Apply to the players transform
            transform.Rotate(0, rotLeftRight + horizontalRotation, 0);
            horizontalRotation = 0;
            // Background rotation -> Not radial
            verticalRotation -= Input.GetAxisRaw("Mouse Y") * mouseSensitivity;

            // Don't want to move off any tranforms.
            verticalRotation = Mathf.Clamp(verticalRotation, -upDownRange, upDownRange);

            // Apply vertical rotation
            playerCam.transform.localRotation = Quaternion.Euler(verticalRotation, 0, 0);
        }

        // A new request restarts the timer and falls straight into the recoil branch in this same
        // frame.
        if (applyRecoil == 2)
        {
            timerRecoil = 0;
            applyRecoil = 1;
        }

        // Mouse look plus recoil. With verticalRecoilAmount 30 and recoilTime 0.1, the view rises
        // about 3 degrees. If canControl is false, applyRecoil stays 1 until control returns.
        if (canControl == true && applyRecoil > 0 && applyRecoil < 2)
        {
            // Rotation for turning. Don't want radial rotation, so don't apply to the up and down input.
            float rotLeftRight = Input.GetAxisRaw("Mouse X") * mouseSensitivity;

            rotLeftRight += horizontalRecoilAmount * Time.deltaTime;

            // Apply to the players transform
            transform.Rotate(0, rotLeftRight + horizontalRotation, 0);
            horizontalRotation = 0;

            // Background rotation -> Not radial
            verticalRotation -= Input.GetAxisRaw("Mouse Y") * mouseSensitivity;

            // Subtracting raises the view, because a negative pitch looks up.
            verticalRotation -= verticalRecoilAmount * Time.deltaTime;

            // Don't want to move off any tranforms.
            verticalRotation = Mathf.Clamp(verticalRotation, -upDownRange, upDownRange);

            // Apply vertical rotation
            playerCam.transform.localRotation = Quaternion.Euler(verticalRotation, 0, 0);

            timerRecoil += Time.deltaTime;
            if (timerRecoil > recoilTime)
                applyRecoil = 0;
        }

        // Local var to hold the forward and right direction for the character to move
        if (canControl == true && canControlMovement == true)
        {
            // GetAxis is smoothed, so speeds ramp up toward movementSpeed rather than jumping to
            // it.
            forwardSpeed = Input.GetAxis("Vertical") * movementSpeed;
            sideSpeed = Input.GetAxis("Horizontal") * movementSpeed;
        }

        // Gravity
        if (cc.isGrounded || isJump)
        {
            // Time-scaled gravity added while grounded or jumping. During a jump it is the only
            // gravity, since FixedUpdate skips jumps.
            float jumpGravity = Physics.gravity.y * jumpGravityMultiplier;
            verticalVelocity += jumpGravity * Time.deltaTime;
        }

        // Jump logic
        if (Input.GetButtonDown("Jump"))
        {
            // A grounded jump cuts speed to 75%, for example 14 to 10.5; landing restores
            // movementSpeedSave.
            if (canControl == true && cc.isGrounded)
            {
                verticalVelocity = jumpForce;
                movementSpeed = movementSpeed * 0.75F;
                isJump = true;
            }
            else
            {
                // The fallback casts a ray down from the controller's bottom centre, so a jump
                // still starts when ground is within jumpRayMaxDist.
                Vector3 posToDraw = transform.position - new Vector3(0, cc.height / 2, 0);
                RaycastHit hit;
                if (Physics.Raycast(posToDraw, Vector3.down, out hit, jumpRayMaxDist))
                    if (canControl == true)
                    {
                        verticalVelocity = jumpForce;
                        movementSpeed = movementSpeed * 0.75F;
                        isJump = true;
                    }
            }
        }

        // Widens until the view reaches 100 and then snaps to exactly 100; from 85 this takes
        // about 0.375 seconds.
        if (increaseFOV)
        {
            if (playerCam.fieldOfView < 100)
            {
                playerCam.fieldOfView += 40 * Time.deltaTime;
            }
            else
            {
                increaseFOV = false;
                playerCam.fieldOfView = 100;
            }
        }

        // Moves toward 85 from either side, clamps any overshoot to 85, and clears the flag once
        // the view is exactly 85.
        if (normalFOV)
        {
            if (playerCam.fieldOfView != 85)
            {
                if (playerCam.fieldOfView < 85)
                {
                    playerCam.fieldOfView += 40 * Time.deltaTime;
                    if (playerCam.fieldOfView > 85)
                        playerCam.fieldOfView = 85;
                }
                if (playerCam.fieldOfView > 85)
                {
                    playerCam.fieldOfView -= 40 * Time.deltaTime;
                    if (playerCam.fieldOfView < 85)
                        playerCam.fieldOfView = 85;
                }
            }
            else
            {
                normalFOV = false;
            }
        }

        // Narrows until the view reaches 70 and then snaps to exactly 70.
        if (decreaseFOV)
        {
            if (playerCam.fieldOfView > 70)
            {
                playerCam.fieldOfView -= 40 * Time.deltaTime;
            }
            else
            {
                decreaseFOV = false;
                playerCam.fieldOfView = 70;
            }
        }

        // A jump pad boost fires on landing: with jumpForce 20 it launches at 32.
        if (cc.isGrounded && isBoost)
        {
            isBoost = false;
            verticalVelocity = jumpForce + 12;
            isJump = true;
        }
        if (delayedJump && cc.isGrounded)
        {
            verticalVelocity = jumpForce;
            delayedJump = false;
            isJump = true;
        }

        // Create our vec 3 to actually move the character controller
        Vector3 movement = new Vector3(sideSpeed, verticalVelocity, forwardSpeed);

        // Transform this to the players rotation so the forward and side speed are actually where the character is facing 
        movement = this.transform.rotation * movement;

        // Sprinting logic
        if (forwardSpeed > 0 && sideSpeed == 0)
        {
            // Only x and z are scaled, so gravity and jumps are unaffected by sprinting.
            movement = new Vector3(movement.x * sprintMultiplier, movement.y, movement.z * sprintMultiplier);
        }

        // Enable/disable test
        if (cc.enabled == true)
        {
            // This moves the character controller using physics considerations
            cc.Move(movement * Time.deltaTime);
        }

        // Check if we are grounded
        if (noAir != cc.isGrounded)
        {
            if (!cc.isGrounded && isJump)
            {
                noAir = cc.isGrounded;
            }
            else
                noAir = cc.isGrounded;
        }

        // Animation logic
        if (cc.isGrounded && playerAnim.isActiveAndEnabled)
        {
            // Run
            if (forwardSpeed > 0 || forwardSpeed < 0)
            {
                // The animator gets one of three states: running for any forward input,
                // side-stepping for side input only, or idle. In the air both flags are false.
                playerAnim.SetBool("isRunning", true);
                playerAnim.SetBool("isSidding", false);
            }
            // Side
            else if (sideSpeed > 0 || sideSpeed < 0)
            {
                playerAnim.SetBool("isRunning", false);
                playerAnim.SetBool("isSidding", true);
            }
            // Idle
            else
            {
                playerAnim.SetBool("isRunning", false);
                playerAnim.SetBool("isSidding", false);
            }
        }
        // In the air
        else if (playerAnim.isActiveAndEnabled)
        {
            playerAnim.SetBool("isRunning", false);
            playerAnim.SetBool("isSidding", false);
        }

        // While the duration lasts, speed is forced every frame, for example slower gives 14 - 4 =
        // 10 for 2 seconds, and then it returns to originalMoveSpeed. This overrides jump and
        // knockback multipliers during that window.
        if (isSpeedChanged)
        {
            if (changeDuration > 0)
            {
                changeDuration -= Time.deltaTime;
                movementSpeed = originalMoveSpeed + changeSpeed;
            }
            else
            {
                movementSpeed = originalMoveSpeed;
                isSpeedChanged = false;
            }
        }
    }

    // Changing the players speed
    public void SpeedIncreaseOrDecrease(float newSpeed, float dur)
    {
        // The view widens even when newSpeed is negative, and it eases back to 85 after 3 seconds.
        changeSpeed = newSpeed;
        changeDuration = dur;
        isSpeedChanged = true;

        increaseFOV = true;
        StartCoroutine(speedChangeTimer());
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "jumpPad")
        {
            isBoost = true;
        }
    }

    private IEnumerator jmp()
    {
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Counts the player as grounded when the controller is, or when ground lies within 0.2 below
    /// its bottom; in that case it first moves the controller down by the gap.
    /// </summary>
    private bool isGround()
    {
        if (cc.isGrounded)
        {
            return true;
        }

        Vector3 posToDraw = transform.position - new Vector3(0, cc.height / 2, 0);
        RaycastHit hit;
        if (Physics.Raycast(posToDraw, Vector3.down, out hit, 0.2f))
        {
            // Attempt to fix the jumps at the bottom of really close surfaces
            cc.Move(new Vector3(0, -hit.distance, 0));

            return true;
        }
        return false;
    }

    // Originally all in here with the rays and such, being in here was poor since it would know nothing about collecting/using the charge
    // Also, the shooter would have to single handedly dictate changing the speed of another person, which doesn't sound right
    // The slow and speed functions are fine, they apply change to the current players speed regardless of where they are coming from
    public void slower()
    {
        // Slows by 4 for 2 seconds and narrows the view, which slowerTimer starts easing back to
        // 85 once those 2 seconds pass.
        changeSpeed = -4.0f;
        changeDuration = 2f;
        decreaseFOV = true;
        isSpeedChanged=true;
        StartCoroutine(slowerTimer());
    }

    private IEnumerator slowerTimer()
    {
        yield return new WaitForSeconds(2);
        normalFOV = true;
    }


    public void Speed()
    {
        // Speeds up by 4 for 2 seconds and widens the view, which speedTimer eases back
        // afterwards.
        changeSpeed = 4.0f;
        changeDuration = 2f;
        increaseFOV = true;
        isSpeedChanged = true;
        StartCoroutine(speedTimer());
    }

    private IEnumerator speedTimer()
    {
        yield return new WaitForSeconds(2);
        normalFOV = true;
    }

    public void KnockBack(Vector3 shieldRot)
    {
        // Ignores further knockbacks until KnockedUp clears the guard 2 seconds later.
        if (!currentlyKnockedUp)
        {
            currentlyKnockedUp = true;
            StartCoroutine(KnockedUp(shieldRot));
        }
    }

    private IEnumerator KnockedUp(Vector3 shieldRot)
    {
        Debug.Log("Shield Rotation: " + shieldRot.y);
        Debug.Log("Player Rotation: " + this.gameObject.transform.rotation.eulerAngles.y);

        // Temporarily disable movement 
        canControlMovement = false;

        // Very verbose
        float moveAngle = (this.gameObject.transform.rotation.eulerAngles.y - shieldRot.y - 90) * Mathf.Deg2Rad;

        // Apply Velocity change from an angle using sin and cos
        forwardSpeed = 18 * Mathf.Sin(moveAngle);
        // The angle is player yaw minus shield yaw minus 90 degrees. At player yaw 90 and shield
        // yaw 0 the result is sideways 18; at player yaw 180 it is forward 18.
        sideSpeed = 18 * Mathf.Cos(moveAngle);

        // Jumps the player up
        verticalVelocity = jumpForce * 1.6f;
        // Raises input speed only; the knockback speeds above ignore movementSpeed.
        movementSpeed = movementSpeed * 1.5f;
        isJump = true;

        // The knockback velocity carries on for 1 second with no keyboard input.
        yield return new WaitForSeconds(1);
        
        // Renable
        canControlMovement = true;

        // Control has returned, but the guard holds for one more second.
        yield return new WaitForSeconds(1);
        currentlyKnockedUp = false;
    }

    public void SpeedChargeUse()
    {
        // Needs a charge, no active cooldown and ground under the player.
        if (speedCharges > 0 && speedChargeCD == false)
        {
            if (isGround() || cc.isGrounded)
            {
                speedChargeCD = true;
                speedCharges--;
                increaseFOV = true;
                // Speed becomes original + 7 for 1 second, for example 14 to 21, and the view
                // returns to 85 after that second.
                changeSpeed = 7.0f;
                changeDuration = 1f;
                isSpeedChanged = true;
                StartCoroutine(speedChargeCooldown());
                StartCoroutine(speedChargeTimer());
            }
        }
    }
    private IEnumerator speedChargeTimer()
    {
        yield return new WaitForSeconds(1);
        normalFOV = true;
    }

    private IEnumerator speedChangeTimer()
    {
        yield return new WaitForSeconds(3);
        normalFOV = true;
    }
    private IEnumerator speedChargeCooldown()
    {
        yield return new WaitForSeconds(6);
        // Cooldown lasts 6 seconds from use, so at most one charge is spent per 6 seconds.
        speedChargeCD = false;
    }
}
