/*
 * Holds direction flags for on-screen buttons: each Down method sets a flag on press and each Up
 * method clears it on release. Player reads these flags instead of the keyboard when mobile is
 * true, which is also the only case in which ActiveMobileInput shows the buttons.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public bool mobile;
    public GameObject buttons;

    public bool left;
    public bool right;
    public bool up;
    public bool down;

    public void ActiveMobileInput()
    {
        if(mobile)
            buttons.SetActive(true);
    }
    public void LeftDown()
    {
        left = true;
    }

    public void LeftUp()
    {
        left = false;
    }
    public void RightDown()
    {
        right = true;
    }

    public void RightUp()
    {
        right = false;
    }
    public void UpDown()
    {
        up = true;
    }

    public void UpUp()
    {
        up = false;
    }
    public void DownDown()
    {
        down = true;
    }

    public void DownUp()
    {
        down = false;
    }
}
