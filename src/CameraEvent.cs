/*
 * Forwards Finish to GameManager.StartGame, which starts the round.
 */
using UnityEngine;

public class CameraEvent : MonoBehaviour
{
    public GameManager gameManager;

    public void Finish()
    {
        gameManager.StartGame();
    }
}
