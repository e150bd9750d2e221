/*
 * Drives one arrow from launch to impact. Start loads the chosen arrow model under the Item node.
 * Fire or StreightShot then moves the arrow toward an aim point, either with a DOTween local move
 * or with the Shoot coroutine that bends the path, while FixedUpdate spins the model and a trail
 * plays. Trigger and collision callbacks read the hit object's tag to decide whether the arrow
 * sticks, bounces, falls or is hidden, report the hit to LevelManangr as a Data record, and update
 * arrow count and score in UIStatusView. The shared flags CanAddPoint, isopen, firstContactTag and
 * isArived let these callbacks agree that a flight is normally scored once and that the movement
 * loop stops on impact.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DefaultNamespace;
using UnityEngine;
using DG.Tweening;
using GamEnum;

public class Arrow : MonoBehaviour
{
    private bool CanSetPosition;
    private bool isShot = true;
    /// <summary>
    /// 射击开关
    /// </summary>
    private bool CanAddPoint = false;
    /// <summary>
    /// When false, OnTriggerEnter no longer sends the hit to LevelManangr. Only the "Tie" bounce
    /// branch of OnCollisionEnter clears it.
    /// </summary>
    [HideInInspector] private bool CanDotwice = true;

    public TrailRenderer Trail;
    public Transform item;
    private GameObject Item;
    private GameObject LocalArrow;
    private GameObject camera;
    private GameObject camera1;
    private ParticleSystem particle;
    private ParticleSystem ArrowEffects;

    /// <summary>
    /// Degrees the model turns about its local z on each physics step while HaveShooting is true.
    /// Start picks it with the integer Random.Range, so it is 15 to 34.
    /// </summary>
    private int rotateAngle;

    

    private Animation Animation;
    private Rigidbody m_rigidbody;
    private BoxCollider m_boxCollider;

    public ParticleSystem FlameEffects;

    /// 击中特效
    ///
    public ParticleSystem hitEffects;

    private List<ArrowData> arrowDatas;

    public Camera m_Camera;

    /// <summary>
    /// Force scale used by the one-argument StreightShot, applied as Power times the direction.
    /// </summary>
    private float Power = 15000f;

    private Vector3 StopVector3;
    private ArrowType ArrowType;

    /// <summary>
    /// Decides which prefab Start loads and whether the arrow counts against the player's arrows.
    /// Start reads it, so it must be set before the first frame.
    /// </summary>
    public ArrowType GetArrow
    {
        get { return ArrowType; }
        set { ArrowType = value; }
    }

    private Tween Tween;

    private void OnEnable()
    {
        // OnEnable runs before Start and again each time the arrow is re-enabled. The flight
        // effect is taken from the first child of item, so that child must carry a ParticleSystem.
        var particleObj = item.transform.GetChild(0).gameObject;
        ArrowEffects = particleObj.GetComponent<ParticleSystem>();
    }

    private void Start()
    {
        CanAddPoint = true;
        arrowDatas = GameManager.Instance.arrowDatas;
        LocalArrow = transform.Find("LocalArrow").gameObject;
        Item = LocalArrow.transform.Find("Item").gameObject;
        string name;
        // In Common mode every arrow uses the saved player arrow. In other modes only the Player
        // arrow does, and any other arrow uses the robot's random index into arrowDatas.
        if (GameManager.Instance.SetamePattern == GamePattern.Common)
        {
            name = arrowDatas.Find((ArrowData e) => e.ArrowID == SaveData.Instance.ArrrowId).ArrowName;
        }
        else
        {
            if (ArrowType == ArrowType.Player)
                name = arrowDatas.Find((ArrowData e) => e.ArrowID == SaveData.Instance.ArrrowId).ArrowName;
            else
                name = arrowDatas[GameManager.Instance.RobotArrowRandomIndex].ArrowName;
        }

        // The prefab must exist under Resources/Prefabs/Arrow with exactly the ArrowName from
        // arrowDatas, otherwise Load returns null and Instantiate fails.
        var go = Instantiate(Resources.Load<GameObject>("Prefabs/Arrow/" + name));
        go.transform.SetParent(Item.transform);
        go.transform.localScale = Vector3.one;
        // Fixed offset that seats the loaded model inside the Item node. Item is the node that
        // FixedUpdate spins.
        go.transform.localPosition = new Vector3(0f, 0, -0.0219f);
        go.transform.localEulerAngles = Vector3.zero;
        go.SetActive(true);

        camera = transform.Find("Camera").gameObject;
        camera1 = transform.Find("Camera1").gameObject;
        rotateAngle = UnityEngine.Random.Range(15, 35);
        Animation = transform.Find("LocalArrow").GetComponent<Animation>();
        m_rigidbody = GetComponent<Rigidbody>();
        m_boxCollider = GetComponent<BoxCollider>();
    }

    /// <summary>
    /// Non-sticking hit: the arrow falls under gravity, stops scoring and spinning, fades its trail
    /// over 0.2 s, and is hidden 0.5 s later.
    /// </summary>
    private void ChangeStatus()
    {
        m_rigidbody.useGravity = true;
        CanAddPoint = false;
        transform.GetComponent<Rigidbody>().useGravity = true;

        miunsArrowCount();
        HaveShooting = false;
        DOTween.To(() => Trail.time, e => Trail.time = e, 0f, 0.2f).OnComplete(() => { Trail.enabled = false; });

        // Started by name so that the Doll branch of OnTriggerEnter can cancel it with
        // StopCoroutine("waitToCloseObj"). Unity can stop a coroutine by string only if it was
        // started by string.
        StartCoroutine("waitToCloseObj");
    }

    /// <summary>
    /// 在等待几秒后销毁箭
    /// </summary>
    /// <returns></returns>
    IEnumerator waitToCloseObj()
    {
        yield return new WaitForSeconds(0.5f);
        transform.gameObject.SetActive(false);
    }


    /// <summary>
    /// Only the Player arrow reduces the shown arrow count. By contrast, CollisionChangeStatus and
    /// the collision branches call ReduceArrowNum for any arrow type.
    /// </summary>
    public void miunsArrowCount()
    {
        if (ArrowType == ArrowType.Player)
        {
            UIManager.Instance.GetUI<UIStatusView>().ReduceArrowNum();
        }
    }

    public bool _isFiring = false;
    private bool HaveShooting = false;

    /// <summary>
    /// Sticking hit: zero the velocity, disable the collider, and kill the DOTween move in m_t with
    /// complete set to false. The arrow therefore stays where it struck instead of jumping to the
    /// tween's end point.
    /// </summary>
    private void ChangeStatus2()
    {
        Trail.enabled = false;
        m_rigidbody.velocity = Vector3.zero;

        miunsArrowCount();
        m_boxCollider.enabled = false;
        _isFiring = false;
        m_t?.Kill(false);
        DOTween.To(() => Trail.time, e => Trail.time = e, 0f, 0.2f).OnComplete(() => { Trail.enabled = false; });
        HaveShooting = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        // When the arrow hits while pitched steeply, with local x between 85 and 88 degrees in
        // Line mode, it is turned to face the struck object before sticking.
        if (transform.localEulerAngles.x>85)
        {
            if (transform.localEulerAngles.x<88 && ArrowController.Instance.m_MoveCurveType ==MoveCurveType.Line)
            {
                transform.LookAt(other.transform);
            } 
        }
    
        ArrowEffects.Stop();
        //判断射到了哪一种物体
        if (GameManager.Instance.SetamePattern != GamePattern.Common)
        {
            // Outside Common mode the collider is removed on the first trigger contact, so no
            // further triggers arrive for this arrow.
            Destroy(GetComponent<BoxCollider>());
        }

        // "Wing" and "Bro" contacts are ignored completely and do not use up the scoring gate.
        if (other.transform.tag == "Wing" || other.transform.tag == "Bro")
        {
            return;
        }

        if (other.transform.tag == "SpecialLabel")
        {
            CanAddPoint = true;
            return;
        }

        // Needs the struck collider to sit two levels below its owner, or this throws a
        // NullReferenceException.
        parent = other.transform.parent.parent;
        if (other.tag == "Paradrop")
        {
            if (CanAddPoint)
            {
                ArrowController.Instance.ParadropManangerSatusMananger(false);
                CollisionChangeStatus();
                transform.gameObject.SetActive(false);
                // Hitting a "Paradrop" costs one point, except while HaveToChange is set or in the
                // two PvP modes.
                if (!GameManager.Instance.HaveToChange && GameManager.Instance.SetamePattern != GamePattern.PvpClassic &&
                    GameManager.Instance.SetamePattern != GamePattern.PvpRace)
                {
                    UIManager.Instance.GetUI<UIStatusView>().AddScore(-1);
                }
            }
        }
        else
        {
//因为有的时候会射中名字检索不到问题
            Data c = new Data();

            // Colliders without a NameData component throw here. The catch logs the collider and
            // leaves isopen false, so OnCollisionEnter then handles the contact instead.
            try
            {
                c.name = other.GetComponent<NameData>().NAME;
                // A true isopen tells OnCollisionEnter to return early, so a named target is not
                // scored twice by both callbacks.
                isopen = true;
            }
            catch
            {
                isopen = false;
                Debug.LogError("collider异常 =" + other.name + "  " + other.transform.tag + other.transform.parent.name);
                return;
            }

            c.arrow = gameObject.transform;
            c.grade = 0;
            c.IsSetParent = true;
            c.ArrowType = ArrowType;
            // The arrow count is read before the branches below reduce it. The report therefore
            // carries the count as it was before this arrow was taken off.
            c.count = UIManager.Instance.GetUI<UIStatusView>().ArrowCount;
            c.score = GameManager.Instance.ThisNowScore;
            // Only rotation about z is frozen here. Position stays free until a branch changes it.
            m_rigidbody.constraints = RigidbodyConstraints.FreezeRotationZ;
            if (other.transform.tag == "Wooden")
            {
                if (CanAddPoint)
                {
                    CanAddPoint = false;
                    // SetParent runs before anything else, so follow objects and cameras are moved
                    // off the arrow before it changes or is hidden.
                    SetParent();
                    m_rigidbody.useGravity = false;
                    ChangeStatus2();
                    GetTargetRotate();
                    PlayParticle("Wooden");
                    //销毁BoxCollider
                    Destroy(m_boxCollider);
                }
            }
            else if (other.transform.tag == "Doll")
            {
                if (CanAddPoint)
                {
                    Debug.Log("11111");
                    m_t?.Kill(false);
                    CanAddPoint = false;
                    m_rigidbody.useGravity = false;
                    StopCoroutine("waitToCloseObj");
                    SetParent();
                    ChangeStatus2();

                    // A Doll's grade comes from its object name. TryParse leaves grade at 0 when
                    // the name is not a number, where int.Parse in the other branches would throw.
                    int.TryParse(other.gameObject.name, out c.grade);
                    GetTargetRotate();
                    PlayParticle("Wooden");

                    //增加一个插入的效果
                    var vec3 = transform.localScale;
                    // Widens the arrow by 10 units on x and y as a sinking-in effect. The z scale
                    // is left unchanged.
                    vec3 += new Vector3(10f, 10f, 0f);

                    transform.localScale = vec3;

                    //销毁BoxCollider
                    Destroy(m_boxCollider);
                    // The shake component is looked up on the Doll's grandparent, the same object
                    // stored in parent above.
                    if (other.transform.parent.parent.GetComponent<TargetShake>() != null)
                    {
                        other.transform.parent.parent.GetComponent<TargetShake>().DoShake();
                    }
                }
            }

            else if (other.tag == "Broken")
            {
                if (CanAddPoint)
                {
                    if (!FlyWithForce)
                    {
                        FlyWithForce = true;
                    }

                    SetParent();
                    // Destroy takes effect at the end of the frame, so the lines after it still
                    // run. SetParent has already moved the follow objects away, so they are not
                    // destroyed along with the arrow.
                    Destroy(gameObject);
                    c.grade = int.Parse(other.gameObject.name);
                    c.IsSetParent = false;
                    ChangeStatus2();
                }
            }

            else if (other.tag == "XiGua")
            {
                if (CanAddPoint)
                {
                    SetParent();
                    c.grade = int.Parse(other.transform.name);
                    c.IsSetParent = false;
                    ChangeStatus();
                }
            }
            else if (other.tag == "XiGuaAdd")
            {
                if (CanAddPoint)
                {
                    SetParent();
                    c.grade = int.Parse(other.transform.name);
                    c.IsSetParent = false;
                    ChangeStatus();
                    // Same as "XiGua", but the scoring gate is opened again right after
                    // ChangeStatus, so the falling arrow can still score on a later contact.
                    CanAddPoint = true;
                }
            }

            else if (other.tag == "Balloon")
            {
                if (CanAddPoint)
                {
                    SetParent();
                    c.grade = 0;
                    c.IsSetParent = false;
                    ChangeStatus();
                }
            }
            else if (other.tag == "Daiup")
            {
                if (CanAddPoint)
                {
                    SetParent();
                    c.grade = int.Parse(other.transform.name);
                    c.IsSetParent = false;
                    ChangeStatus();
                    PlayParticle("Tie");
                }
            }
            //添加与中心点区域有距离的判断
            else if (other.tag == "Far")
            {
                if (CanAddPoint)
                {
                    CollisionChangeStatus();
                    //做射中空白区域的处理 0=?
                    StartCoroutine(waitToDes(gameObject, 1f));
                    if (!GameManager.Instance.HaveToChange && GameManager.Instance.SetamePattern != GamePattern.PvpClassic &&
                        GameManager.Instance.SetamePattern != GamePattern.PvpRace)
                    {
                        UIManager.Instance.GetUI<UIStatusView>().AddScore(0);
                    }
                }
            }

            // This runs for every named contact that gets this far, including unmatched tags and
            // hits that happened after the gate was already closed. Each one sends c to
            // LevelManangr.
            if (CanDotwice)
            {
                LevelManangr._instance().OpenEvent(c);
            }
        }
    }

    /// <summary>
    /// Shared end-of-flight step for misses. It reduces the arrow count for any arrow type,
    /// disables the collider, and fades the trail over 0.5 s.
    /// </summary>
    private void CollisionChangeStatus()
    {
        CanAddPoint = false;
        UIManager.Instance.GetUI<UIStatusView>().ReduceArrowNum();
        transform.GetComponent<BoxCollider>().enabled = false;
        DOTween.To(() => Trail.time, e => Trail.time = e, 0f, 0.5f).OnComplete(() => { Trail.enabled = false; });
        _isFiring = false;
        HaveShooting = false;
    }

    /// <summary>
    /// Handles solid, non-trigger contacts. It acts only while the scoring gate is open and no
    /// named trigger hit has been recorded.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (!CanAddPoint)
        {
            return;
        }
        m_rigidbody.constraints = RigidbodyConstraints.FreezeRotationZ;
        ArrowEffects.Stop();
        //判断射到了哪一种物体
        if (collision.transform.tag == "Wing" || collision.transform.tag == "Arrow")
        {
            return;
        }
        else
        {
            if (isopen)
            {
                return;
            }

//判断碰撞的物体
            if (string.IsNullOrEmpty(firstContactTag))
            {
                firstContactTag = collision.transform.tag;
            }

            //判断射到箭上的情况
            if (collision.gameObject.tag == "Tie" && firstContactTag == "Tie")
            {
                // Turns the arrow into a solid body under gravity so it can bounce off the metal.
                m_boxCollider.material = null;
                m_rigidbody.useGravity = true;
                if (m_boxCollider != null)
                    m_boxCollider.isTrigger = false;
                if (CanAddPoint)
                {
                    if (!FlyWithForce)
                    {
                        FlyWithForce = true;
                    }

                    SetParent();
                    CanAddPoint = false;
                    CanDotwice = false;

                    // The bounce sound depends on whether the struck object's parent name contains
                    // the given text.
                    if (collision.transform.parent.name.Contains("墙壁"))
                    {
                        AudioManager.Instance.PlaySound(AudioType.Qiang, collision.transform);
                    }
                    else
                    {
                        AudioManager.Instance.PlaySound(AudioType.HitTie, collision.transform);
                    }

                    PlayParticle("Tie");
                    //射到铁上产生反弹的效果
                    m_rigidbody.velocity = Vector3.forward * UnityEngine.Random.Range(15, 20);
                    UIManager.Instance.GetUI<UIStatusView>().ReduceArrowNum();

                    DOTween.To(() => Trail.time, e => Trail.time = e, 0f, 0.2f).OnComplete(() => { Trail.enabled = false; });
                    float time = 0;
                    DOTween.To(() => time, e => time = e, 2, 2f).OnComplete(() =>
                    {
                        m_rigidbody.velocity = Vector3.zero;
                    });
                    _isFiring = false;
                    HaveShooting = false;
                    // Unless UIStatusView is waiting, and except in PvpClassic, the bounce
                    // triggers the view's OutSideGetChange.
                    if (!UIManager.Instance.GetUI<UIStatusView>().IsWait)
                    {
                        if (GameManager.Instance.SetamePattern != GamePattern.PvpClassic)
                        {
                            UIManager.Instance.GetUI<UIStatusView>().OutSideGetChange();
                        }
                    }
                }
            }
            //射到土上
            else if (collision.gameObject.tag == "Tu")
            {
                if (!FlyWithForce)
                {
                    FlyWithForce = true;
                }

                m_rigidbody.velocity = Vector3.zero;
                // The arrow freezes on any "Tu" contact. It scores 0 and reduces the count only
                // when soil was the first surface touched.
                m_rigidbody.constraints = RigidbodyConstraints.FreezeAll;
                if (CanAddPoint && firstContactTag == "Tu")
                {
                    SetParent();
                    CanAddPoint = false;
                    HaveShooting = false;

                    AudioManager.Instance.PlaySound(AudioType.HitRuan, collision.transform);
                    if (GameManager.Instance.SetamePattern != GamePattern.PvpClassic &&
                        GameManager.Instance.SetamePattern != GamePattern.PvpRace)
                    {
                        UIManager.Instance.GetUI<UIStatusView>().AddScore(0);
                    }

                    UIManager.Instance.GetUI<UIStatusView>().ReduceArrowNum();

                    transform.GetComponent<Rigidbody>().velocity = Vector3.zero;

                    PlayParticle("Wooden");
                    _isFiring = false;
                }
            }
            //射中空白区域的处理
            else if (collision.gameObject.tag == "Far")
            {
                if (CanAddPoint)
                {
                    CollisionChangeStatus();
                    StartCoroutine(waitToDes(gameObject, 1f));
                    if (!GameManager.Instance.HaveToChange && GameManager.Instance.SetamePattern != GamePattern.PvpClassic &&
                        GameManager.Instance.SetamePattern != GamePattern.PvpRace)
                    {
                        UIManager.Instance.GetUI<UIStatusView>().AddScore(0);
                    }
                }
            }
            else
            {
                // Any other solid surface stops the arrow dead and closes the scoring gate without
                // reporting a score.
                m_rigidbody.velocity = Vector3.zero;
                CanAddPoint = false;
                _isFiring = false;
            }

            // Set even when nothing scored, which ends the Shoot loop in Line mode and makes Move
            // do nothing. The "Wing"/"Arrow" early return and the isopen early return skip this
            // line.
            isArived = true;

            // In the PvP modes each arrow reports a 0 score with its type once. ClassicAddscore
            // keeps later collisions of the same arrow from reporting again.
            if (GameManager.Instance.SetamePattern == GamePattern.PvpClassic ||
                GameManager.Instance.SetamePattern == GamePattern.PvpRace)
            {
                if (!ClassicAddscore)
                {
                    ClassicAddscore = true; 
                    UIManager.Instance.GetUI<UIStatusView>().AddScore(0,ArrowType);
                }
            }
        }
    }

    /// <summary>
    /// Hides the given object after the given delay in seconds. It hides rather than destroys, so
    /// the object can be re-enabled later.
    /// </summary>
    IEnumerator waitToDes(GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        go.gameObject.SetActive(false);
    }

    private Transform parent;
    private bool isopen = false;
    private string firstContactTag;
    private bool ClassicAddscore;
    private bool Isopen;

    private void FixedUpdate()
    {
        // Spins the model about its local z while the arrow is in flight. At 50 physics steps per
        // second and a rotateAngle of 20, that is 1000 degrees per second.
        if (HaveShooting)
        {
            Item.transform.Rotate(new Vector3(0, 0, -rotateAngle));
        }
    }

    //射击状态
    public void IeWaitToStartTrail()
    {
        // Fire sets HaveShooting to true right after this call anyway. The check only matters when
        // this method is called on its own.
        if (!GameManager.Instance.HaveTarget)
        {
            HaveShooting = true;
        }

        Trail.enabled = true;
        Trail.startWidth = 0.7f;
        Trail.time = 0.6f;
        ArrowEffects.Play();
    }

    /// <summary>
    /// Npc arrows keep their camera as is. Otherwise the arrow's camera is placed just behind and
    /// above the arrow, reset to its local rotation, and passed to UIStatusView.CloseCamera.
    /// </summary>
    void ShowFalseCamera()
    {
        if (ArrowType == ArrowType.Npc)
        {
            return;
        }

        camera.transform.localPosition = new Vector3(0f, 0.05f, -0.6f);
        camera.transform.localEulerAngles = Vector3.zero;
        UIManager.Instance.GetUI<UIStatusView>().CloseCamera(camera);
    }

    private ParticleSystem ps;

    /// <summary>
    /// "Wooden" picks the dust effect child and "Tie" the metal one. Any other name reuses
    /// whichever effect was picked last. The template is cloned beside itself with the same local
    /// transform, so the original stays untouched for later hits.
    /// </summary>
    public void PlayParticle(string psName)
    {
        if (psName == "Wooden")
        {
            if (particle != transform.Find("射击烟尘").GetComponent<ParticleSystem>())
            {
                particle = transform.Find("射击烟尘").GetComponent<ParticleSystem>();
            }
        }
        else if (psName == "Tie")
        {
            if (particle != transform.Find("射击金属").GetComponent<ParticleSystem>())
            {
                particle = transform.Find("射击金属").GetComponent<ParticleSystem>();
            }
        }

        ps = Instantiate(particle, particle.transform.parent);
        ps.transform.SetParent(particle.transform.parent);

        ps.transform.localScale = particle.transform.localScale;
        ps.transform.localPosition = particle.transform.localPosition;
        ps.transform.localRotation = particle.transform.localRotation;
        ps.gameObject.SetActive(true);
        ps.Play();
        // The clone held in ps is destroyed 3 seconds later by WaitToClosePs.
        StartCoroutine(WaitToClosePs());
    }

    //direction（射出的线的单位方向向量）
    private Vector3 ShotDirection;
    private bool FlyWithForce = false;

    /// <summary>
    /// Flies to hitpoint in a time that scales with distance: for example, 60 units gives index
    /// 0.6, and with CameraSpeed 2 the time is 0.6 × 0.8 × 2 = 0.96 s. With i of 1 in Line mode it
    /// uses the curved Shoot path. Otherwise it uses a linear local tween, and on completion it
    /// pushes the arrow on with a force of 10000 along its facing unless i is 2.
    /// </summary>
    public void StreightShot(Vector3 hitpoint, Vector3 FireDir,int i =1)
    {
        
        FlyWithForce = true;
        transform.LookAt(hitpoint);
        // This uses the same 100-unit scale as Fire. The result is capped at 1, so flight time
        // never exceeds 0.8 × CameraSpeed.
        var index = Vector3.Distance(transform.localPosition, hitpoint)/100;
        index = index > 1 ? 1 : index;
        // The distance index is also stored on GameManager, where other code can read it.
        GameManager.Instance.DistanceIndex = index;
        if (ArrowController.Instance.m_MoveCurveType ==MoveCurveType.Line && i==1 )
        {
            MoveRotate(hitpoint,index*0.8f *GameManager.Instance.CameraSpeed);
        }
        else
        {
            transform.DOLocalMove(hitpoint, index*0.8f*GameManager.Instance.CameraSpeed).SetEase(Ease.Linear).OnComplete(() =>
            {
                if (i != 2)
                {
                    transform.GetComponent<Rigidbody>().AddForce(10000f * transform.forward);
                    Debug.LogError(index+"   sadasd");
                }
            
            });//移动

        }
        ShotDirection = FireDir;
        
    }

    /// <summary>
    /// Physics-only launch: no tween or coroutine, just a single force of Power along FireDir on
    /// the Rigidbody.
    /// </summary>
    public void StreightShot(Vector3 FireDir)
    {
        FlyWithForce = true;
        transform.GetComponent<Rigidbody>().AddForce(Power * FireDir);
        ShotDirection = FireDir;
    }
    


    /// <summary>
    /// Shares the ps field with PlayParticle and destroys the clone it refers to once the 3-second
    /// wait ends.
    /// </summary>
    IEnumerator WaitToClosePs()
    {
        yield return new WaitForSeconds(3);
        if (ps != null)
        {
            Destroy(ps.gameObject);
        }
    }

    /// <summary>
    /// Impact wobble on LocalArrow's pitch, relative to its starting angle: +0.8, -0.5, +0.3, -0.2,
    /// +0.1 degrees, each over 0.04 s, then back to the start in 0.02 s, about 0.22 s in all. Each
    /// step starts from the previous step's OnComplete.
    /// </summary>
    private void GetTargetRotate()
    {
        var startpos = LocalArrow.transform.localEulerAngles;
        //俯视角
        LocalArrow.transform.DOLocalRotate(startpos + new Vector3(0.8f, 0f, 0f), 0.04f).SetEase(Ease.OutQuad)
            .OnComplete(() =>
            {
                LocalArrow.transform.DOLocalRotate(startpos + new Vector3(-0.5f, 0f, 0f), 0.04f).SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        LocalArrow.transform.DOLocalRotate(startpos + new Vector3(0.3f, 0f, 0f), 0.04f)
                            .SetEase(Ease.OutQuad).OnComplete(() =>
                            {
                                LocalArrow.transform.DOLocalRotate(startpos + new Vector3(-0.2f, 0f, 0f), 0.04f)
                                    .SetEase(Ease.OutQuad).OnComplete(() =>
                                    {
                                        LocalArrow.transform.DOLocalRotate(startpos + new Vector3(0.1f, 0f, 0f), 0.04f)
                                            .SetEase(Ease.OutQuad).OnComplete(() =>
                                            {
                                                LocalArrow.transform.DOLocalRotate(startpos, 0.02f);
                                            });
                                    });
                            });
                    });
            });
    }

    public Vector3 target; //要到达的目标位置
    /// <summary>
    /// Distance from start to target in world units. OnStart captures it and Shoot uses it to scale
    /// the bend.
    /// </summary>
    private float distance = 0f; //起始点和目标之间的距离
    public float moveSpeed = 10f; //飞行速度

    /// <summary>
    /// Ends the Shoot loop. OnStart clears it, while OnCollisionEnter and Move set it.
    /// </summary>
    private bool isArived = false;
    /// <summary>
    /// The DOTween local move started by Fire. ChangeStatus2 and the Doll branch kill it so that a
    /// stuck arrow stops moving.
    /// </summary>
    private Tween m_t;
    private float ContinuedTime;
    private Tweener t1;

    /// <summary>
    ///发射方法
    /// </summary>
    /// <param name="lastPoint"> </param>
    public void Fire(Vector3 lastPoint)
    {
        // Clears the previous flight's tween reference, so a later kill cannot stop a tween that
        // belongs to an older flight.
        m_t = null;
        StopVector3 = lastPoint;
        transform.LookAt(lastPoint);
        // The flame trail is used only by the Player arrow, and only when a "TimeSlider" handler
        // is registered and returns true. The flame is moved to the arrow's parent and kept on the
        // arrow's position by the OnUpdate of a dummy CameraSpeed-long tween, then hidden when
        // that tween completes.
        if (MessageCentre.SenMessage("TimeSlider") != null && ArrowType == ArrowType.Player &&
            MessageCentre.SenMessage("TimeSlider").Invoke())
        {
            FlameEffects.gameObject.SetActive(true);
            FlameEffects.transform.parent = transform.parent;
            FlameEffects.transform.localScale = Vector3.one;
            FlameEffects.transform.localRotation = transform.localRotation;
            FlameEffects.transform.localPosition = transform.localPosition;
            FlameEffects.Play();
            float movetime = GameManager.Instance.CameraSpeed;

            Tween t1 = DOTween.To(() => movetime, e => movetime = e, 0, movetime).SetEase(Ease.Linear).SetAutoKill().OnComplete(
                () => { FlameEffects.gameObject.SetActive(false); });
            
            t1.OnUpdate(() => { FlameEffects.transform.position = transform.position; });
        }

        float index = 1;
        // Flight time is 0.8 × index × CameraSpeed, with index equal to the local distance divided
        // by 100 and capped at 1. For example, 150 units caps at 1, and with CameraSpeed 1.5 the
        // time is 1.2 s, so every shot from 100 units onward takes the same time.
        index = Vector3.Distance(transform.localPosition, lastPoint) / 100;
        index = index > 1 ? 1 : index;
        GameManager.Instance.DistanceIndex = index;
        Debug.LogError(Vector3.Distance(transform.localPosition, lastPoint) +"  "+index);
        // Player arrows, and every arrow in Common or First mode, follow the chosen curve type.
        // Other Npc arrows always move linearly, and any remaining type always takes the curved
        // path.
        if (ArrowType == ArrowType.Player ||
            GameManager.Instance.SetamePattern == GamePattern.Common ||
            GameManager.Instance.SetamePattern == GamePattern.First)
        {
            if (ArrowController.Instance.m_MoveCurveType == MoveCurveType.Line)
            {
                MoveRotate(lastPoint,0.8f * index* GameManager.Instance.CameraSpeed );
            }
            else
            {
                m_t = transform.DOLocalMove(lastPoint, 0.8f*index *GameManager. Instance.CameraSpeed).SetEase(Ease.Linear);
            }
        }
        else if (ArrowType == ArrowType.Npc)
        {
            m_t = transform.DOLocalMove(lastPoint, 0.8f*index * GameManager.Instance.CameraSpeed).SetEase(Ease.Linear);
        }
        else
        {
            MoveRotate(lastPoint,0.8f*index * GameManager.Instance.CameraSpeed);
        }
        
        IeWaitToStartTrail();
        _isFiring = true;

        // Starts the spin in FixedUpdate. The trigger and collision handlers clear it on impact.
        HaveShooting = true;
    }

    /// <summary>
    /// Detaches follow objects, and for the player possibly the current camera, into the arrow pool
    /// before the arrow sticks, falls or is destroyed. For Npc arrows this happens only in the PvP
    /// modes; otherwise Npc arrows return at once.
    /// </summary>
    void SetParent()
    {
        if (ArrowType == ArrowType.Npc)
        {
            if(GameManager.Instance.SetamePattern == GamePattern.PvpClassic || GameManager.Instance.SetamePattern == GamePattern.PvpRace)
            {
            }
            else
            {
                return;
            }
            if (transform.Find("FollowObj"))
            {
                // If the arrow was launched with StreightShot or hit soil or metal (FlyWithForce),
                // the current camera's CameraFollow is stopped first so it stops tracking the
                // arrow.
                if (FlyWithForce && UIManager.Instance.GetUI<UIStatusView>().nowCamera &&
                    UIManager.Instance.GetUI<UIStatusView>().nowCamera.GetComponent<CameraFollow>())
                {
                    UIManager.Instance.GetUI<UIStatusView>().nowCamera.GetComponent<CameraFollow>().StopAllActive();
                }

                transform.Find("FollowObj").SetParent(RobotCameraController.Instance.ArrowPool.transform);
                transform.Find("FollowCamera2").SetParent(RobotCameraController.Instance.ArrowPool.transform);
                transform.Find("FollowCamera1").SetParent(RobotCameraController.Instance.ArrowPool.transform);
            }
        }
        else
        {
            if (transform.Find("FollowObj"))
            {
                if (FlyWithForce && UIManager.Instance.GetUI<UIStatusView>().nowCamera &&
                    UIManager.Instance.GetUI<UIStatusView>().nowCamera.GetComponent<CameraFollow>())
                {
                    UIManager.Instance.GetUI<UIStatusView>().nowCamera.GetComponent<CameraFollow>().StopAllActive();
                }

                transform.Find("FollowObj").SetParent(ArrowController.Instance.ArrowPool.transform);
                // The current camera is detached only when its name does not contain "FirstPerson"
                // and it is not named "Camera2". Both of those keep their parent.
                if (UIManager.Instance.GetUI<UIStatusView>().nowCamera &&
                    !UIManager.Instance.GetUI<UIStatusView>().nowCamera.name.Contains("FirstPerson"))
                {
                    string n = UIManager.Instance.GetUI<UIStatusView>().nowCamera.name;
                    if (n == "Camera2")
                    {
                        return;
                    }

                    UIManager.Instance.GetUI<UIStatusView>().nowCamera.transform.SetParent(ArrowController.Instance
                        .ArrowPool.transform);
                }
            }
        }
    }

    /// <summary>
    /// Moves the arrow itself into the player's arrow pool.
    /// </summary>
    public void TilaCollisionMannager()
    {
        transform.SetParent(ArrowController.Instance.ArrowPool.transform);
    }

    #region 直线实现箭给下位x轴的旋转

    /// <summary>
    ///lastPoint发射点，time飞行的总时间
    /// </summary>
    /// <param name="lastPoint"></param>
    /// <param name="time"></param>
    public void MoveRotate(Vector3 lastPoint, float time)
    {
        OnStart(lastPoint, time);
    }
    
    /// <summary>
    /// 箭发射的方法
    /// </summary>
    /// <param name="vector3"></param>
    /// <param name="time"></param>
    void OnStart(Vector3 vector3, float time)
    {
        target = vector3;
        distance = 0f;

        distance = Vector3.Distance(transform.position, vector3);
        moveSpeed = distance / time;
        isArived = false;
        // Started by name so that Move can stop it with StopCoroutine("Shoot").
        StartCoroutine("Shoot");
    }

    /// <summary>
    /// 箭发射的迭代
    /// </summary>
    /// <returns></returns>
    IEnumerator Shoot()
    {
        // Reaching the target does not end this loop. It runs until isArived is set by a collision
        // or by Move, or until Move stops it.
        while (!isArived)
        {
            Vector3 targetPosition = target;

            transform.LookAt(targetPosition);
            //调曲线就是在这调
            float angle = Mathf.Min(1, Vector3.Distance(this.transform.localPosition, targetPosition) / distance) * 10 / 2;
            transform.rotation = transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle, -45, 45), 0, 0);
            var currentDis = Vector3.Distance(this.transform.position, target);
            // The step is capped at the remaining distance so one frame cannot carry the arrow
            // past the target along its facing.
            this.transform.Translate(Vector3.forward * Mathf.Min(moveSpeed * Time.deltaTime, currentDis));

            yield return null;
        }
    }

    #endregion

    /// <summary>
    /// 主要实现了箭与靶子模型碰撞之前的移动
    /// </summary>
    public void Move()
    {
        // Ends the curved flight in Line mode: gravity off, rotation frozen, and the Shoot
        // coroutine stopped. For the named fruit and breakable targets, x and y position are
        // frozen instead and the arrow is nudged 0.008 forward on z over 0.1 s.
        if (!isArived)
        {
            if (ArrowController.Instance.m_MoveCurveType == MoveCurveType.Line)
            {
                isArived = true;
                m_rigidbody.useGravity = false;
                m_rigidbody.constraints = RigidbodyConstraints.FreezeAll;
                m_rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                if (GameManager.Instance.NowTargetName == "XiGua" || GameManager.Instance.NowTargetName == "Broken" || GameManager.Instance.NowTargetName == "XiGuaAdd" || GameManager.Instance.NowTargetName=="BrokenAdd")
                {
                    m_rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY;
                    transform.DOLocalMoveZ(transform.localPosition.z + 0.008f, 0.1f);
                }

                StopCoroutine("Shoot");
            }
        }
    }

    /// <summary>
    /// 实现射到滚动物体表面箭留下的痕迹
    /// </summary>
    /// <param name="M_renderer"></param>
    /// <param name="hit"></param>
    public void SetColor(Renderer M_renderer, Vector3 hit)
    {
        // The renderer's main texture must be a Texture2D with read/write enabled, or the cast or
        // SetPixel fails.
        Texture2D tex = (Texture2D) M_renderer.material.mainTexture;
        // hit is read as texture coordinates in the 0–1 range and scaled to pixels. For example,
        // (0.5, 0.25) on a 512×512 texture puts the bolt's corner at pixel (256, 128).
        Vector2 pixelUV = hit;
        pixelUV.x *= tex.width;
        pixelUV.y *= tex.height;
        for (int i = 0; i < bolt.width; i++)
        {
            for (int j = 0; j < bolt.height; j++)
            {
                Color c = bolt.GetPixel(i, j);
                // Only bolt pixels with an alpha of at least 0.2 are stamped, so its transparent
                // border leaves the surface unchanged.
                if (c.a >= 0.2f)
                {
                    tex.SetPixel((int) pixelUV.x + i, (int) pixelUV.y + j, c);
                }
            }
        }

        // Uploads the edited pixels to the GPU. Without this call the mark would not show.
        tex.Apply();
    }

    /// <summary>
    /// Stamp image that SetColor copies onto the struck texture, starting at its bottom-left
    /// corner.
    /// </summary>
    public Texture2D bolt;
}
