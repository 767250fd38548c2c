/*
 * Shows the timer and score during play. On failure it shows the finish panel with the final score
 * and a card and name chosen by score band.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISetting : MonoBehaviour
{
    public TMP_Text _Text;
    public Button button_Start;

    public GameObject score;
    public TMP_Text _Score;

    public GameObject finishPanel;
    public string[] names;
    public Sprite[] sprites;
    public TMP_Text panelScore;

    public Image panelCard;
    public TMP_Text panelName;

    public GameObject reset_button;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ActiveUI()
    {
        _Text.gameObject.SetActive(true);
        score.SetActive(true);
    }

    public void DeactiveUI(int count)
    {
        _Text.gameObject.SetActive(false);
        score.SetActive(false);
        reset_button.SetActive(true);
        panelScore.text = count.ToString();
        // Scores above 89 use entry 0, 60 to 89 use entry 1, 30 to 59 use entry 2, and anything
        // lower uses entry 3; a score of 75 shows sprites[1] and names[1].
        if (count > 89)
        {
            panelCard.sprite = sprites[0];
            panelName.text = names[0];
        }else if (count > 59)
        {
            panelCard.sprite = sprites[1];
            panelName.text = names[1];
        } else if (count > 29)
        {
            panelCard.sprite = sprites[2];
            panelName.text = names[2];
        }
        else
        {
            panelCard.sprite = sprites[3];
            panelName.text = names[3];
        }
        finishPanel.SetActive(true);
    }

    public void SetTime(int t)
    {
        // Round calls this only when the whole-second value changes.
        _Text.text = t.ToString();
    }
    public void Button_StartDisable()
    {
        button_Start.gameObject.SetActive(false);
    }

    public void SetScore(int s)
    {
        _Score.text = s.ToString();
    }
}
