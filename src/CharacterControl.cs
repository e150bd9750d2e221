/*
 * Drives the player character's bow animation with the LaGong and SongShou clips, as a small state
 * machine run by named coroutines. LaGongDengDai starts the draw, NextStep releases, and
 * CancelBack or OnClickCancel play the draw backwards. The CanShot and CanShou flags decide which
 * call may act at a given moment. Once a release or cancel animation finishes,
 * GameManager.IsShoting is cleared and Time.timeScale goes back to 1. The static instance is the
 * most recently awakened component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/*控制角色动画*/
public class CharacterControl : MonoBehaviour
{
    /// <summary>
    /// Local position captured in Start; SetObjState restores it for any index other than 1.
    /// </summary>
    Vector3 thispos;
    static CharacterControl instance;
    Animation ani;
    float totalTime;
    float minTaget;
    bool CanShot;
    bool CanShou;
    bool canPlayaudio = true;

    public static CharacterControl Instance
    {
        get { return instance; }
    }
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        ani = transform.GetComponent<Animation>();//获取角色动画
        totalTime = ani.clip.length;//获取动画长度
        CanShot = true;
        CanShou = true;
        thispos = transform.localPosition;
    }
    public void LaGongDengDai()
    {
        // StartPlayAni clears CanShot, so repeated calls do nothing until a release or cancel sets
        // it again. The coroutine is started by name so the others can stop it with
        // StopCoroutine(string).
        if (CanShot)
            StartCoroutine("StartPlayAni");//开始拉弓等待射击
    }
    public void NextStep()
    {
        if (CanShou)
        {
            StartCoroutine("StopPlayAni");//开始收手
            GameManager.Instance.IsShoting = true;
        }
    }
    public void CancelBack()
    {
        // Acts only after a draw has begun (CanShot false); OnClickCancel below runs the same
        // reversal without this check.
        if (!CanShot)
        {
            StartCoroutine("IeCancelBack");//收弓收手
            GameManager.Instance.IsShoting = true;
        }
    }

    public void OnClickCancel()
    {
        StartCoroutine("IeCancelBack");//收弓收手
        GameManager.Instance.IsShoting = true;
    }


    IEnumerator StartPlayAni()
    {
        ani["LaGong"].time = 0;
        CanShot = false;
        ani.clip = ani.GetClip("LaGong");
        // Example: a LaGongSpeed of 2 gives a playback speed of 1.5.
        ani["LaGong"].speed = 0.75f*GameManager.Instance.LaGongSpeed;
        ani.Play();
        
        yield return new WaitUntil(() => ani["LaGong"].normalizedTime >= 0.02f);
        // canPlayaudio limits the draw sound to once per draw; a release or cancel sets it back to
        // true.
        if (canPlayaudio)
        {
            AudioManager.Instance.PlaySound(AudioType.LaGong);
            canPlayaudio = false;
        }
        yield return new WaitUntil(() => ani["LaGong"].time == 0);
        ani["LaGong"].time = ani["LaGong"].length;

    }
    IEnumerator StopPlayAni()
    {
        StopCoroutine("StartPlayAni");
        CanShou = false;
        CanShot = false;
        ani.clip = ani.GetClip("SongShou");
        ani["SongShou"].speed = 1;
        ani.Play();
        // Flags and game state are restored only when SongShou reaches 95%, so NextStep and
        // LaGongDengDai are ignored while the release plays.
        yield return new WaitUntil(() => ani["SongShou"].normalizedTime >= 0.95f);
        canPlayaudio = true;
        CanShou = true;
        CanShot = true;
        GameManager.Instance.IsShoting = false;
        Time.timeScale = 1f;
        
    }
    IEnumerator IeCancelBack()
    {
        StopCoroutine("StartPlayAni");
        // A negative speed plays LaGong backwards from its current time at twice the normal rate,
        // so the draw unwinds from wherever it had reached.
        ani["LaGong"].speed = -2;
        ani.Play();
        canPlayaudio = true;
        yield return new WaitUntil(() => ani["LaGong"].normalizedTime <= 0f);

        // CanShou is left unchanged here; only StopPlayAni clears and restores it.
        CanShot = true;
        GameManager.Instance.IsShoting = false;
        Time.timeScale = 1f;

    }
    public void SetObjState(int index)
    {
        // Index 1 sends the character to local point (1000,1000,1000); any other value puts it
        // back where Start found it.
        if (index != 1)
        {
            transform.localPosition = thispos;
        }
        else
        {
            transform.localPosition = new Vector3(1000, 1000, 1000);
        }
    }
    private void OnDestroy()
    {
        TweenMananger.RemoveAll();
    }
    private void OnEnable()
    {
        TweenMananger.InstanceThis();
    }

}
