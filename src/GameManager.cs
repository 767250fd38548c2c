/*
 * Drives the move from title to game: StartButton plays the camera and character animations, hides
 * the start button and plays a start sound, and StartGame hands off to Round.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public Player player;
    public Round round;
    public Animator camera1;
    public Animator person; 
    public UISetting setting;
    public Music music;
    public void StartGame()
    {
        round.StartGame();
    }

    public void StartButton()
    {
        camera1.Play("camera");
        person.Play("disapear");
        setting.Button_StartDisable();
        music.Astart();
    }

    public void GameQuit()
    {
        Application.Quit();
    }

    public void GameReset()
    {
        SceneManager.LoadScene(0);
    }
}
