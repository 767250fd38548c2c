/*
 * A plate the player picks up: Round sets whether it is the right one through Initialize, and the
 * first Player trigger reports that choice to Round.GetPanci.
 */
using UnityEngine;

public class Panci : MonoBehaviour
{
    public Round round;
    public bool correct;
    public bool active;
    
    public SpriteRenderer spriteRenderer;
    public GameObject pamu;
    public void Initialize(bool right) {

        correct = right;
        active = false;
    }
    public void Initialize(bool right, Sprite sprite)
    {

        correct = right;
        active = false;
        spriteRenderer.sprite = sprite;
    }
    public void Initialize(bool right, Sprite sprite,bool showPamu)
    {
        correct = right;
        active = false;
        spriteRenderer.sprite = sprite;
        // showPamu shows or hides the pamu overlay, which Round turns on in hard rounds.
        pamu.SetActive(showPamu);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // active lets each plate report only once, until Initialize clears it again.
        if (collision.tag == "Player" && !active) {
            active = true;
            round.GetPanci(correct);
        }
    }
}
