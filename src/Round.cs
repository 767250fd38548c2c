/*
 * Runs the game: a countdown, rounds that scatter plates on a grid, scoring and failure. Each
 * round raises level and, after the first, banks the time left as score and adds a time bonus that
 * shrinks as level rises. It then picks distinct characters for the plates, with pancis[0] as the
 * correct one whose head icon the player sees, and places each plate on a random free grid point.
 * Touching the correct plate starts the next round, while a wrong plate or the timer reaching zero
 * ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Round : MonoBehaviour
{
    public Player player;
    public InputManager inputManager;
    public DataPanci dataPanci;
    public Music music;

    public UISetting uiSetting;
    //一个格子
    private GroundPivot[] points;
    public Panci[] pancis;

    //是单数
    public int lenthHalf;
    //是双数
    public int high;

    public GameObject ppp;


    /// <summary>
    /// One flag per selectable character, where index i stands for charaterMsgs[i + 1]; message
    /// slot 0 has no flag.
    /// </summary>
    private bool[] isLockedPanci;
    private int level;

    public int[] repeats;

    private float time_Record;
    private int time_int;

    private float score;
    private int score_int;

    private bool gamefinish;
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    private void Init()
    {
        level = 0;
        GeneratePoint();
        repeats = new int[10];
        foreach (Panci item in pancis)
        {
            item.gameObject.SetActive(false);
        }
        isLockedPanci = new bool[dataPanci.charaterMsgs.Length-1];
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    private void GeneratePoint()
    {
        // The grid has 2*lenthHalf columns and 2*high-1 rows, with index i*height + j. With
        // lenthHalf 3 and high 4 it has 42 points, x running from -2.5 to 2.5 and y from -2 to 1
        // in steps of 0.5.
        int width = 2 * lenthHalf;
        int height = high * 2 - 1;

        List<GroundPivot> points = new List<GroundPivot>();
        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                GroundPivot pivot = new GroundPivot();
                //高 = 度 * (j - 度)
                pivot.position = new Vector3(i - lenthHalf + 0.5f, 0.5f * (j - high), 0);
                points.Add(pivot);
            }
        }
        this.points = points.ToArray();
    }
    private void Test()
    {
        int length = 4;
        for (int i = 0; i < length; i++) {
            Instantiate(ppp, transform).transform.localPosition = GetRandomPoint();
        }
    }

    private int GetPointCount()
    {
        int count = 0;
        foreach (GroundPivot item in points)
        {
            if (!item.locked) {
                count++;
            }
        }
        return count;
    }

    private void ClearPoint()
    {
        foreach (GroundPivot item in points)
        {
            item.locked = false;
        }
    }
    private Vector3 GetRandomPoint()
    {
        int availablePointCount = GetPointCount();

        // Takes the randomCount-th unlocked point, then locks it and its neighbours. If no point
        // is free, Range(0,0) gives 0, the loop finds nothing and the result is the zero vector.
        int randomCount = UnityEngine.Random.Range(0, availablePointCount);
        Vector3 targetPoint = new Vector3();
        for (int i = 0,count = 0; i < points.Length; i++) {
            if (!points[i].locked) {
                if (count >= randomCount)
                {
                    targetPoint = points[i].position;
                    points[i].locked = true;
                    NeighborLock(i);
                    break;
                }
                else {
                    count++;
                }
            }
        }
        return targetPoint;
    }

    /// <summary>
    /// Locks the points around index mid so the next plate cannot land beside this one; indices
    /// outside the array are skipped.
    /// </summary>
    private void NeighborLock(int mid)
    {
        //UP + 1 ,DOWN - 1,LEFT - (高乘宽),RIGHT + (高乘宽),左上 -1-(高乘宽),左下 -1 + (高乘宽)，右上 +1-(高乘宽) ，右下 + 1+ (高乘宽)
        //左二 - 2，右二 + 2
        int[] results = { mid - (7), mid + (7), mid - 1, mid + 1, mid - 1 - (7), mid - 1 + (7), mid + 1 - (7), mid + 1 + (7),mid -2,mid + 2 };
        foreach (int item in results)
        {
            if (item >= 0 && item < points.Length) {
                points[item].locked = true;
            }
        }
    }

    private void NeighborPlayerLock(Vector3 pos)
    {
        float length = 2.5f;
        foreach (GroundPivot item in points)
        {
            if ((item.position - pos).magnitude < length) {
                item.locked = true;
            }
        }
    }

    
    public void GetPanci(bool correct)
    {
        if (!gamefinish) {
            if (correct) {
                NextRound();
            } else {
                Failure();
            }
        }
        
    }
    private void RoundUpdate()
    {
        level++;
        bool hard = level > 5;
        if (level == 6) {
            music.PlayHarder();
        }
        // Level 1 is the opening round called from StartGame, so nothing is scored there. From
        // level 2 on, the time left is added to score before the bonus: at level 3 with 4.7 s
        // left, score gains 4.7 and the timer becomes 6.7.
        if (level > 1) {
            music.Dog();
            score += time_Record;
            int sco = (int)score;
            if (score_int != sco) {
                score_int = sco;
                uiSetting.SetScore(score_int);
            }

            float bonus = 0.1f;
            // The bonus is 2 s for levels 2 to 5, 1.5 s for levels 6 to 10 and 1 s above that,
            // each shown through player.AddTime.
            if(level > 10)
            {
                bonus = 1f;
                player.AddTime("+1");
            }else if(level > 5)
            {
                bonus = 1.5f;
                player.AddTime("+1.5");
            } else
            {
                bonus = 2f;
                player.AddTime("+2");
            }
            time_Record += bonus;
        }
        foreach (Panci item in pancis)
        {
            item.gameObject.SetActive(false);
        }
        // All locks are cleared and then the last ten correct characters are locked, so none of
        // them appears on any plate this round.
        ClearPoint();
        ClearLockPanci();
        LevelLockPanci();

        // pancis[0] still sits where the player just touched it, so the area around the player is
        // kept free.
        NeighborPlayerLock(pancis[0].transform.localPosition);
        for (int i = 0; i < pancis.Length; i++) {
            if (i == 0) {
                // Each pick locks its character, so the plates in one round show different
                // characters; the answer in pancis[0] is recorded and shown as the head icon.
                int randomPanci = GetRandomPanci();
                StoreRepeat(randomPanci);
                pancis[0].Initialize(true, dataPanci.charaterMsgs[randomPanci].panciImg,hard);
                player.SetHead(dataPanci.charaterMsgs[randomPanci].headIcon);
            }
            else {
                int randomPanci = GetRandomPanci();
                pancis[i].Initialize(false, dataPanci.charaterMsgs[randomPanci].panciImg,hard);
            }
        }

        for (int i = 0; i < pancis.Length; i++) {
            SetPanciPos(pancis[i]);
            pancis[i].gameObject.SetActive(true);
        }
    }

    private void Failure()
    {
        gamefinish = true;
        player.StopMove();
        // This halts the countdown, so after a wrong pick the countdown cannot call Failure a
        // second time.
        StopAllCoroutines();
        uiSetting.DeactiveUI(score_int);
        music.PlayOver();
    }
    private void NextRound()
    {
        RoundUpdate();
    }
    /// <summary>
    /// 设置盘子位置
    /// </summary>
    /// <param name="p"></param>
    private void SetPanciPos(Panci p)
    {
        p.transform.localPosition = GetRandomPoint();
    }


    
    //获取没有锁的盘子ID
    private int GetRandomPanci()
    {
        // Finds the randomCount-th free flag, locks it and returns i + 1. With flags [locked,
        // free, free] and randomCount 1, flag 2 is chosen and id 3 is returned. When nothing is
        // free, it returns 0.
        int availableCount = 0;
        for (int i = 0; i < isLockedPanci.Length; i++) {
            if (!isLockedPanci[i]) {
                availableCount++;
            }
        }
        int chosenId = 0;
        if (availableCount > 0) {
            int randomCount = UnityEngine.Random.Range(0, availableCount);
            for (int i = 0, count = 0; i < isLockedPanci.Length; i++) {
                if (!isLockedPanci[i]) {
                    if (count >= randomCount) {
                        chosenId = i + 1;
                        isLockedPanci[i] = true;
                        break;
                    }
                    else {
                        count++;
                    }
                }
            }
        }
        
        return chosenId;
    }

    
    /// <summary>
    /// 清除
    /// </summary>
    private void ClearLockPanci()
    {
        for (int i = 0; i < isLockedPanci.Length; i++) {
            isLockedPanci[i] = false;
        }
    }

    /// <summary>
    /// 本次回合屏蔽
    /// </summary>
    private void LevelLockPanci()
    {
        for (int i = 0; i < repeats.Length; i++) {
            if (repeats[i] > 0) {
                isLockedPanci[repeats[i] - 1] = true;
            }
        }
    }
    /// <summary>
    /// 保存重复人物
    /// </summary>
    /// <param name="now"></param>
    private void StoreRepeat(int now)
    {
        //从1开始
        for (int i = 0; i < repeats.Length; i++) {
            // Shifts each entry one slot toward the front and writes now last, dropping the
            // oldest: [a, b, ..., j] becomes [b, ..., j, now].
            if (i + 1 < repeats.Length) {
                repeats[i] = repeats[i + 1];
            }
        }
        repeats[repeats.Length - 1] = now;

        Debug.Log(now);
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGame()
    {
        // StartCoroutine runs StartRecord up to its first yield, so time_Record is 10 and
        // gamefinish is false before RoundUpdate builds level 1.
        uiSetting.ActiveUI();
        StartCoroutine(StartRecord());
        RoundUpdate();
        player.CanMove();
        inputManager.ActiveMobileInput();
    }

    private IEnumerator StartRecord()
    {
        time_Record = 10;
        gamefinish = false;
        while (time_Record > 0) {
            yield return new WaitForEndOfFrame();
            time_Record -= Time.deltaTime;
            int sec = (int)time_Record;
            if (time_int != sec) {
                time_int = sec;
                uiSetting.SetTime(sec);
            }
        }
        Failure();
    }

}


public class GroundPivot
{
    public Vector3 position;
    //是否在使用
    public bool locked;
}
public enum Chararter
{
    None,
    三月七,
    停云,
    克拉拉,
    姬子,
    希儿,
    希露瓦,
    爷,
    白露,
    素裳,
    艾丝妲,
    虎克,
    银狼,
    青雀,
    黑塔
}
