using UnityEngine;

public class Music : MonoBehaviour
{
    public AudioSource audioSource;
    /*
     * 0更新狗叫
     * 1失败声
     * 2开始麻类
     * 3选取声
     * 4最后ra 
     * 5最后一个波k
    */
    public AudioClip[] audioClips;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Dog()
    {
        audioSource.PlayOneShot(audioClips[0]);
    }

    /// <summary>
    /// Picks index 2 or 3 with even odds.
    /// </summary>
    public void Astart()
    {
        if (Random.Range(0.0f, 1.0f) < 0.5f)
        {
            audioSource.PlayOneShot(audioClips[2]);
        }
        else
        {
            audioSource.PlayOneShot(audioClips[3]);
        }
    }

    public void PlayHarder()
    {
        audioSource.PlayOneShot(audioClips[4]);
    }
    public void PlayOver()
    {
        audioSource.PlayOneShot(audioClips[1]);
    }
}
