/*
 * Hides and locks the cursor at start and on regaining focus, and shows and frees it on losing
 * focus; both toggles are also public.
 */
using UnityEngine;

public class CursorLock2 : MonoBehaviour
{
    void Start()
    {
        lockCursor();
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            lockCursor();
        }
        else
        {
            unlockCursor();
        }
    }

    public void unlockCursor()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    public void lockCursor()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }
}
