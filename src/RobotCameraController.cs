/*
 * Runs the computer opponent's turn in a PvP archery match: handing the camera over, playing the
 * bow animation, aiming with random wind and firing a cloned arrow. MoveBwtweenCamera begins each
 * switch of view, and SetBetweenTarget slides BetweenCamera to the next camera over 2 seconds.
 * When it arrives at RobotCamera, StartAllActive starts the draw, and waitToHaveLaGong then calls
 * Shot. Shot picks a target through GetShotDot, bends the aim with GetWindFctor, fires, and moves
 * the view to a camera carried by the arrow. ArrowCount counts robot shots and decides when a
 * round or the race ends. While the robot is being watched, MouseClickHint loops to show a hint
 * panel wherever the screen is clicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;


public class RobotCameraController : MonoBehaviour  //用来控制机器人摄像机的角度，以及机器人动画的移动，以及箭的发射
{
    static RobotCameraController instance;
    public RectTransform CanvasTran;
    public Camera UICamear;
    public GameObject HintPanel;

    public GameObject BossItem;
    Animation ani;
    public GameObject Arrow;
    Vector3 thispos;
    public Camera RobotCamera;
    Vector3 thisRotation;
    public Camera BetweenCamera;//机器人和人之间的摄像机
    public GameObject ArrowPool;//存放箭的容器
    public Transform arrowAni;
    public Transform trailRenderer;
    Vector3 targetRot1 = new Vector3(39.342f, 37.909f, 0);
    Vector3 targetRot2 = new Vector3(33.116f, 78.78f, 22.678f);
    public GameObject Xian1;
    public GameObject Xian2;
    /// <summary>
    /// Both indices come from Random.Range(0, 10) with int arguments, so each is 0 to 9 and bows
    /// and arrowDatas need at least ten entries.
    /// </summary>
    int ArrowIndex; //随机选择的箭的类型
    int BowIndex;//随机选择的弓的类型
    List<Bow> bows;//弓的集合
    List<ArrowData> arrowDatas; //箭的数据
    GameObject NewArrow;//实例化出来的箭
    List<ArrowEffects> arrowEffects = new List<ArrowEffects>();
    GameObject effects;
    GameObject nowCamera;
    const float m_windPower = 1f;
    private Ray ray;
    private RaycastHit hit;
    Transform shotdot;
    float StopTime = 1f;
    bool IsOpen = true; //按钮是否可按
    float HintPanelStopTime = 1; //显示该页面的时间
    float m_x, m_y, m_z, m_num;//风力变量
    int direction;//风向
    /// <summary>
    /// Filled by MoveArrow so that ResetPos can pause the draw tweens before it tweens back.
    /// </summary>
    List<Tween> tweens;//机器人动画复原的队列
    Vector3 startpos;//记录原始位置
    Vector3 exitpos;//记录目标位置
    Vector3 rotate;//记录原始角度
    Camera nowMoveTo;//所想看到的摄像机
    Camera LastMoveTo;//刚刚看到的摄像机
    public int ArrowCount;//防御者射出箭的数量
    bool isplayer;//是否该看人类

    bool CanOpenEmoji;

    public static RobotCameraController Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        arrowEffects = GameManager.Instance.arrowEffects;
        // The chosen arrow index is passed to GameManager, and SetArrowEffects uses it to pick the
        // trail effect.
        ArrowIndex = UnityEngine.Random.Range(0, 10);//随机选择箭
        BowIndex = UnityEngine.Random.Range(0, 10);//随机选择弓
        GameManager.Instance.RobotArrowRandomIndex = ArrowIndex;
        bows = GameManager.Instance.bows;
        arrowDatas = GameManager.Instance.arrowDatas;
        string bowlyName = bows[BowIndex].BowName;
        string arrowName = arrowDatas[ArrowIndex].ArrowName;
        BossItem.transform.Find(bowlyName).gameObject.SetActive(true);
        arrowAni.Find("Item/" + arrowName).gameObject.SetActive(true);
        ani = transform.GetComponent<Animation>();
        thispos = RobotCamera.transform.localPosition;
        thisRotation = RobotCamera.transform.localEulerAngles;
        this.Arrow.gameObject.layer = LayerMask.NameToLayer("Arrow");
        // Default target until GetShotDot runs at the first shot.
        shotdot = LevelManangr._instance().GetShotDot(8, GamEnum.ScoreType.HighMark);
        // LoadData must run before MoveArrow, because it creates the tweens list and records the
        // start and exit poses.
        LoadData();
        // BetweenCamera starts at the character camera's spot, so the first switch to the robot
        // begins from the player's view.
        BetweenCamera.transform.SetParent(ArrowController.Instance.CharactorCamera.transform.parent);
        BetweenCamera.transform.localPosition = ArrowController.Instance.CharactorCamera.transform.localPosition;//将机器人和人之前摄像机放在与人之间相同的位置
        initTartRot1 = Xian1.transform.localEulerAngles;
        initTartRot2 = Xian2.transform.localEulerAngles;
        CanvasTran = MonoSingleton<UIManager>.Instance.GetUI<UIStatusView>().CanvasTran;
        UICamear = MonoSingleton<UIManager>.Instance.GetUI<UIStatusView>().UiCamear;
        HintPanel = MonoSingleton<UIManager>.Instance.GetUI<UIStatusView>().HintPanel;
        SetArrowEffects();
    }
    void StartAllActive()
    {
        RobotCamera.enabled = true;
        // Roll is dropped from the base rotation that SetRobotRoatetion jitters around.
        thisRotation = new Vector3(RobotCamera.transform.localEulerAngles.x, RobotCamera.transform.localEulerAngles.y, 0);
        ani.clip = ani.GetClip("LaGong");
        ani["LaGong"].speed = 0.75f;
        AudioManager.Instance.PlaySound(AudioType.LaGong);
        ani.Play();
        StartCoroutine(waitToMoveArrow());
        StartCoroutine(waitToHaveLaGong());
    }


    IEnumerator waitToHaveLaGong()
    {
        SetRobotRoatetion();
        yield return new WaitUntil(() => ani["LaGong"].normalizedTime >= 0.95f);
        // Random.Range with int arguments excludes the upper bound, so the wait before firing is
        // 1, 2 or 3 whole seconds.
        float randomTime = UnityEngine.Random.Range(1, 4);
        yield return new WaitForSeconds(randomTime);
        Shot();
    }

    void ShotAni()
    {
        ani.clip = ani.GetClip("SongShou");
        ani["SongShou"].speed = 1;
        ani.Play();
        ResetPos();
        StartCoroutine(RecoverCamera());
    }

    IEnumerator RecoverCamera()
    {
        yield return new WaitUntil(() => ani["SongShou"].normalizedTime >= 0.95f);

        arrowAni.gameObject.SetActive(true);
    }
    void Shot()
    {
        GetShotDot();
        // GetShotDot can leave shotdot unchanged, and this branch only handles null.
        if (shotdot != null)
        {
            ArrowCount++;
            ArrowController.Instance.StartGameRandomWinDirection();
            GameObject newObj = InsatnceArrow();
            newObj.SetActive(true);
            GetWindFctor();
            // When the player leads, the wind offset is zeroed and the robot aims straight at the
            // chosen dot.
            if (PvpMananger.Get().PlyerPvpShotScore > PvpMananger.Get().NpcShotScore)
                m_num = 0;
            // The aim is the unit vector toward the dot plus the wind vector times m_num. Example:
            // wind case 1 with m_num 0.9 adds 0.018 to each axis before the direction is
            // normalized again.
            ray = new Ray(RayStartPos.transform.position, ((shotdot.position - RayStartPos.transform.position).normalized + (new Vector3(m_x, m_y, m_z) * m_num)).normalized * 10000 * m_windPower);
            // With no collider on the ray, the hit point is placed along the ray at the same
            // distance as the target dot.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                Debug.DrawLine(ray.origin, hit.point, Color.red);
            else
                hit.point = ray.origin + ray.direction * Vector3.Distance(ray.origin, shotdot.position);
            TweenMananger.StopTween();
            Shot(newObj, hit.point);
            ShotAni();
            OpenFollowCamera();
        }
        else //无目标时
        {
            // The tween counts StopTime from 1 to 0 over one second and serves only as a timer, so
            // Shot retries every second until a target exists.
            StopTime = 1;
            DOTween.To(() => StopTime, x => StopTime = x, 0, StopTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                Shot();
            });
        }
    }
    #region 向对手区域射箭

    public void GetShotDot()
    {
        // The target is chosen from the score gap. Example: player 9 against NPC 7 asks for
        // GetShotDot(2, HighMark). When the player is not ahead and five arrows have flown,
        // neither branch runs and the previous shotdot stays.
        if (PvpMananger.Get().PlyerPvpShotScore > PvpMananger.Get().NpcShotScore)  //玩家本轮分数是否高于NPC分数
            shotdot = LevelManangr._instance().GetShotDot(PvpMananger.Get().PlyerPvpShotScore - PvpMananger.Get().NpcShotScore, GamEnum.ScoreType.HighMark);
        else if (PvpMananger.Get().PlyerPvpShotScore <= PvpMananger.Get().NpcShotScore && ArrowCount < 5)
            shotdot = LevelManangr._instance().GetShotDot(PvpMananger.Get().NpcShotScore - PvpMananger.Get().PlyerPvpShotScore, GamEnum.ScoreType.LowGrade);
    }
    #endregion
    public GameObject RayStartPos;
    GameObject FollowCamera1;
    GameObject FollowCamera2;
    public GameObject exitposObj;
    public GameObject recoverObj;


    Vector3 initTartRot1;
    Vector3 initTartRot2;
    //输出随机箭
    public GameObject InsatnceArrow()
    {
        // The clone copies the template's parent and local transform, and starts inactive and
        // tagged as an NPC arrow. It is kept in NewArrow for OpenFollowCamera.
        NewArrow = Instantiate(this.Arrow);
        NewArrow.transform.SetParent(this.Arrow.transform.parent);
        NewArrow.transform.localPosition = this.Arrow.transform.localPosition;
        NewArrow.transform.localEulerAngles = this.Arrow.transform.localEulerAngles;
        NewArrow.transform.localScale = this.Arrow.transform.localScale;
        NewArrow.SetActive(false);
        NewArrow.GetComponent<Arrow>().GetArrow = GamEnum.ArrowType.Npc;

        return NewArrow;
    }

    #region 发射箭
    void Shot(GameObject arrrow, Vector3 hitpoint)
    {
        arrowAni.gameObject.SetActive(false);
        // Fire receives the world-space hit point, and the arrow is moved under ArrowPool only
        // after firing.
        arrrow.SetActive(true);
        GameManager.Instance.HaveTarget = true;
        arrrow.GetComponent<Arrow>().Fire(hitpoint);
        AudioManager.Instance.PlaySound(AudioType.Shot2);
        arrrow.transform.SetParent(ArrowPool.transform);
    }
    public void GetWindFctor()
    {
        // Random.Range(0, 5) returns 0 to 4, so all five cases are reachable; case 0 means no
        // wind.
        direction = UnityEngine.Random.Range(0, 5);
        switch (direction)
        {
            case 0:
                m_x = m_y = m_z = 0;
                break;
            case 1:
                m_x = m_y = m_z = 0.02f;
                break;
            case 2:
                m_x = -0.02f;
                m_y = m_z = 0.02f;
                break;
            case 3:
                m_x = m_y = -0.02f;
                m_z = 0.02f;
                break;
            case 4:
                m_x = m_z = 0.02f;
                m_y = -0.02f;
                break;
        }
        float mnum = (PvpMananger.Get().NpcShotScore > PvpMananger.Get().PlyerPvpShotScore ? UnityEngine.Random.Range(2.3f, 4f) : UnityEngine.Random.Range(0, 1.5f));  //（玩家本轮分数是否高于NPC分数）ai准度随机2.3到4；玩家准度随机0-1.5
        // Example on the divide-by-3 path: mnum 3 with weaponAddition 0.1 gives 3/3 × 0.9 = 0.9,
        // so a larger weaponAddition shrinks the wind effect.
        m_num = mnum == 2 ? mnum / 4 * (1 - GameManager.Instance.weaponAddition) : mnum / 3 * (1 - GameManager.Instance.weaponAddition);
    }
    #endregion
    #region 动画部分
    //动作恢复相关
    public void LoadData()
    {
        tweens = new List<Tween>();
        startpos = arrowAni.transform.localPosition;
        exitpos = exitposObj.transform.localPosition;
        rotate = arrowAni.transform.localEulerAngles;
        arrowAni.gameObject.SetActive(true);
    }
    //复原机器人动画
    public void ResetPos()
    {
        // Pausing the queued draw tweens stops them from fighting the return tweens below.
        foreach (var tween in tweens)
        {
            tween.Pause();
        }
        tweens.Clear();
        //恢复动画到刚开始
        DOTween.To(() => arrowAni.transform.localPosition, x => arrowAni.transform.localPosition = x, startpos, 0.8f).SetDelay(0.1f);
        DOTween.To(() => arrowAni.transform.localEulerAngles, x => arrowAni.transform.localEulerAngles = x, rotate, 0.8f).SetDelay(0.1f);
        DOTween.To(() => Xian1.transform.localEulerAngles, x => Xian1.transform.localEulerAngles = x, initTartRot1, 0.8f).SetDelay(0.1f);
        DOTween.To(() => Xian2.transform.localEulerAngles, x => Xian2.transform.localEulerAngles = x, initTartRot2, 0.8f).SetDelay(0.1f);
    }
    //播放运动动画
    IEnumerator waitToMoveArrow()
    {
        // Delays the arrow and string motion so it begins partway through the LaGong clip, which
        // StartAllActive plays at speed 0.75.
        yield return new WaitForSeconds(0.44f);//等待拉弓动画播到1/3再开始动画
        MoveArrow();
    }
    public void MoveArrow()
    {
        tweens.Add(DOTween.To(() => arrowAni.transform.localEulerAngles, x => arrowAni.transform.localEulerAngles = x, recoverObj.transform.localEulerAngles + new Vector3(-0.5f, 0, 0), 0.7f).SetDelay(0.1f));
        tweens.Add(DOTween.To(() => arrowAni.transform.localPosition, e => arrowAni.transform.localPosition = e, exitpos, 0.7f));
        tweens.Add(DOTween.To(() => Xian1.transform.localEulerAngles, e => Xian1.transform.localEulerAngles = e, targetRot1, 0.8f).SetEase(Ease.OutSine));
        tweens.Add(DOTween.To(() => Xian2.transform.localEulerAngles, e => Xian2.transform.localEulerAngles = e, targetRot2, 0.7f).SetEase(Ease.OutSine));

    }

    #endregion
    //机器人随机摄像机的抖动
    void SetRobotRoatetion(bool canRan = true)
    {
        float ran = 0;
        float tempran = UnityEngine.Random.Range(1.5f, 2f);
        if (!canRan)
            tempran = 1f;
        // Int arguments give an offset of -2 to 1 degrees on each axis; tempran is a duration of
        // 1.5 to 2 s, or 1 s when canRan is false.
        ran = UnityEngine.Random.Range(-2, 2);
        float tempran2 = UnityEngine.Random.Range(-2, 2);
        RobotCamera.transform.DOLocalRotate(new Vector3(thisRotation.x + ran, thisRotation.y + tempran2, 0), tempran, RotateMode.Fast);
    }

    void SetArrowEffects()
    {

        // Looks up the effect whose ID matches the arrow chosen in Start.
        string effectsName = arrowEffects.Find((ArrowEffects e) =>
         {
             return e.ID == arrowDatas[ArrowIndex].ArrowID;
         }).EffectsID;
        DebugHelp.DebugLogError(effectsName + "  TextureName", this);
        effects = ResourcesCache.Get().GetEffects<GameObject>(effectsName);
        ResourcesCache.Get().EffectsRecycling(effects, trailRenderer);
        // Puts the effect first among its siblings.
        effects.transform.SetAsFirstSibling();
    }
    void OpenFollowCamera()
    {
        // Int Range(1, 3) yields 1 or 2, which picks child FollowCamera1 or FollowCamera2 on the
        // arrow just fired; UIStatusView receives the same object.
        int i = UnityEngine.Random.Range(1, 3);
        nowCamera = NewArrow.transform.Find("FollowCamera" + i).gameObject;
        MonoSingleton<UIManager>.Instance.GetUI<UIStatusView>().nowCamera = nowCamera;
        nowCamera.SetActive(true);
        RobotCamera.enabled = false;
    }
    IEnumerator waitToCloseCamera()
    {
        yield return new WaitForSeconds(2);
        nowCamera.SetActive(false);
    }
    public void MoveBwtweenCamera(bool IsPlayer)
    {
        isplayer = IsPlayer;
        // Switching to the player stops the hint loop and hides the panel, and switching to the
        // robot starts it. Both are done by name so StopCoroutine(string) can find it.
        if (IsPlayer)
        {
            StopCoroutine("MouseClickHint");
            if (HintPanel.gameObject.activeInHierarchy)
                HintPanel.SetActive(false);
            nowMoveTo = ArrowController.Instance.CharactorCamera;
            LastMoveTo = RobotCamera;
        }
        else
        {
            StartCoroutine("MouseClickHint");
            nowMoveTo = RobotCamera;
            LastMoveTo = ArrowController.Instance.CharactorCamera;
        }
        if (GameManager.Instance.SetamePattern == GamEnum.GamePattern.PvpRace)
        {
            // In PvpRace the match ends after the robot's fifth arrow, and the Balance scene loads
            // instead of moving the camera.
            if (ArrowCount >= 5)
            {
                GL.Clear(false, true, Color.black);
                GameManager.Instance.LoadScene("Balance");
                return;
            }

            SetBetweenTarget();
        }
        else if (GameManager.Instance.SetamePattern == GamEnum.GamePattern.PvpClassic)
        {
            // In PvpClassic, scoring runs after every second robot arrow. A true result restarts
            // the count at 0; otherwise it drops to 1, so scoring runs again after the next robot
            // shot.
            if (ArrowCount >= 2)
            {
                if (MonoSingleton<UIManager>.Instance.GetUI<UIStatusView>().ComputeScore())               //计算分数，true表示回到第一箭
                {
                    ArrowCount = 0;
                }
                else
                {
                    ArrowCount--;
                }

                if (!MonoSingleton<UIManager>.Instance.GetUI<UIStatusView>().CannotGoon)
                    SetBetweenTarget();
            }
            else
            {
                SetBetweenTarget();
            }
        }
    }
    void SetBetweenTarget()
    {
        if (LastMoveTo.gameObject)
            LastMoveTo.enabled = false;//不知道为什么会为空
        // Reparenting first lets the local-space move land exactly on the target camera's local
        // position.
        BetweenCamera.transform.SetParent(nowMoveTo.transform.parent);
        BetweenCamera.gameObject.SetActive(true);
        if (isplayer)
        {
            // The arrow's follow camera from the last robot shot is closed when the view returns
            // to the player.
            nowCamera.SetActive(false);
        }
        BetweenCamera.transform.DOLocalMove(nowMoveTo.transform.localPosition, 2, false).OnComplete(() =>
        {
            BetweenCamera.gameObject.SetActive(false);
            nowMoveTo.enabled = true;//不知道为什么会为空
            // Arriving at RobotCamera starts the next robot turn; arriving at the player allows
            // the player to shoot again.
            if (nowMoveTo == RobotCamera)
            {
                StartAllActive();
            }
            else
            {
                if (!ArrowController.Instance.RaceCanShot)
                {
                    ArrowController.Instance.RaceCanShot = true;
                }
            }
        });
    }

    IEnumerator MouseClickHint()
    {
        // Waiting one frame keeps the click check to once per frame; the coroutine then restarts
        // itself by name at the end.
        yield return null;
        if (Input.GetMouseButtonDown(0) && IsOpen)
        {
            IsOpen = false;
            Vector2 pos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(CanvasTran, Input.mousePosition, UICamear, out pos);
            // A click that selected an object whose name contains Emoji shows no hint, and IsOpen
            // is set back to true at once.
            if (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.name.Contains("Emoji"))
            {
                CanOpenEmoji = true;
            }
            if (CanOpenEmoji)
            {
                IsOpen = true;
                CanOpenEmoji = false;
            }
            else
            {
                HintPanelStopTime = 2;
                HintPanel.SetActive(true);
                // The panel is placed at the click point in canvas-local space, pulses to half
                // size and back, and hides after 2 s. IsOpen blocks new hints until then.
                HintPanel.GetComponent<RectTransform>().localPosition = pos;
                HintPanel.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.3f).OnComplete(() =>
                {
                    HintPanel.transform.DOScale(Vector3.one, 0.3f);
                });
                DOTween.To(() => HintPanelStopTime, x => HintPanelStopTime = x, 0, HintPanelStopTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    HintPanel.SetActive(false);
                    IsOpen = true;
                });
            }
        }

        StartCoroutine("MouseClickHint");
    }

    IEnumerator RotateToDot()
    {
        // Picks one random ScoreList entry and points RobotCamera at it every frame until the
        // coroutine is stopped.
        var ran = UnityEngine.Random.Range(0, LevelManangr._instance().ScoreList.Count);
        var go = LevelManangr._instance().ScoreList[ran].Tran;
        while (true)
        {
            RobotCamera.transform.LookAt(go);
            yield return null;
        }
    }

    void rotateToDotOnce(float time)
    {
        var ran = UnityEngine.Random.Range(0, LevelManangr._instance().ScoreList.Count);
        var go = LevelManangr._instance().ScoreList[ran].Tran;
        RobotCamera.transform.DOLookAt(go.transform.eulerAngles, time);
    }
}
