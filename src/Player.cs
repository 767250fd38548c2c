/*
 * Moves the dog with WASD or the InputManager flags, turns it to face its horizontal direction,
 * and shows the current target's head icon and the time-bonus text. Movement runs only between
 * CanMove and StopMove, which Round calls when a game starts and when it fails.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public Transform dog;
    public GameObject headImage;
    public Image headIcon;
    private bool right;
    public Rigidbody2D myrigid;

    public Animator dogAnime;

    public float speedY;
    public float speedX;
    private float axisX;
    private float axisY;
    private bool keyA;
    private bool keyD;
    private bool keyW;
    private bool keyS;
    private bool canMove;

    public TMP_Text _Text;
    public InputManager inputManager;
    // Start is called before the first frame update
    void Start()
    {
        canMove = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (canMove)
        {
            CheckState();
            Moving();
        }
    }
    private void Flipped()
    {
        // right is the facing flag, and true means the dog is rotated 180 degrees about y. Flipped
        // toggles it, so it is only called when the new direction disagrees with the current
        // facing.
        right = !right;
        if (right)
        {
            dog.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            dog.localEulerAngles = new Vector3(0, 0, 0);
        }
    }
    private void CheckState()
    {
        keyA = Input.GetKey(KeyCode.A);
        keyD = Input.GetKey(KeyCode.D);
        keyW = Input.GetKey(KeyCode.W);
        keyS = Input.GetKey(KeyCode.S);
        // In mobile mode the on-screen flags replace the keyboard entirely rather than adding to
        // it.
        if (inputManager.mobile)
        {
            keyA = inputManager.left;
            keyD = inputManager.right;
            keyW = inputManager.up;
            keyS = inputManager.down;
        }
    }
    private void Moving()
    {
        // When both opposite keys are held, no branch matches and the axis keeps its value from
        // the previous frame; with neither key held it drops to 0.
        if (keyA && !keyD)
        {
            axisX = -1;
        }
        else if (!keyA && keyD)
        {
            axisX = 1;
        }
        else if (!keyD && !keyA)
        {
            axisX = 0;
        }
        if (keyS && !keyW)
        {
            axisY = -1;
        }
        else if (!keyS && keyW)
        {
            axisY = 1;
        }
        else if (!keyS && !keyW)
        {
            axisY = 0;
        }
        if (axisX < 0 && right)
        {
            Flipped();
        }
        else if (axisX > 0 && !right)
        {
            Flipped();
        }
        Vector2 speed = new Vector2(axisX * speedX,axisY*speedY);
        myrigid.velocity = speed;
    }
    public void CanMove()
    {
        canMove = true;
    }
    public void StopMove()
    {
        canMove = false;
        myrigid.velocity = Vector2.zero;
    }

    public void SetHead(Sprite icon)
    {
        if (!headImage.activeInHierarchy)
        {
            headImage.SetActive(true);
        }
        headIcon.sprite = icon;
    }

    public void AddTime(string value)
    {
        _Text.text = value;
        // Restarting the "default" state at time 0 on layer 0 replays the popup even if it is
        // still running from the last bonus.
        _Text.GetComponent<Animator>().Play("default",0,0);
    }

    private IEnumerator SetSprite(Sprite sprite)
    {
        yield return new WaitForEndOfFrame();
        headIcon.sprite = sprite;
    }
}
