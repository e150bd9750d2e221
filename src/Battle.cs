/*
 * Holds hidden level-setup values for a shooting target, an optional reparenting and one of three
 * motion components. Each public method applies one group of values: to the target's transform, to
 * this object's name, or into a WaveMoveScript, ObjectRotate or ObjectStandUp on 运动物体. AddSport
 * must run before the Set...Final methods and AddGameobject, because they read the component field
 * it fills. AddGameobject followed by SetPointVec builds the waypoint list for the WaveMoveScript.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Battle : MonoBehaviour 
{
    [HideInInspector]
    [Header("这里设定完关卡右键设定关卡可自动存为预设，但是不可以重名")]
    public int 关卡数;
    [HideInInspector]
    public GameObject 射击靶子;
    [HideInInspector]
    public Vector3 射击靶子位置;
    [HideInInspector]
    public Vector3 射击靶子大小;
    [HideInInspector]
    public Vector3 射击靶子角度;
    [HideInInspector]
    [Header("父物体一般是运动的物体，子物体跟随  比如：一个空物体是父物体  将气球和靶子都放在空物体下")]
    [Header("这里的父物体和子物体可以随意多次更改")]
    public GameObject 任意物体__设置父物体可用;
    [HideInInspector]
    public GameObject 父物体;

    [HideInInspector]
    [Header("这里出现两个的话 只调整第一个就好了")]
    [Header("这里这个运动物体最好是个空物体 把需要运动的物体放到空物体下  然后控制空物体运动")]
    public GameObject 运动物体;
    [HideInInspector]
    public Sports 运动类型;


    [HideInInspector]
    [Header("这里对应着平移，设置完运动类型才有，设置的东西不少")]
    public WaveMoveScript 平移动作脚本;
    [HideInInspector]
    [Header("这里对应着旋转，设置完运动类型才有，设置的东西不少")]
    public ObjectRotate 旋转动作脚本;
    [HideInInspector]
    [Header("这里对应着站立倒下，设置完运动类型才有，设置的东西不少")]
    public ObjectStandUp 站立倒下动作脚本;

    [HideInInspector]
    [Header("这里不填的话 那就是加脚本的那个物体了")]
    public GameObject 需要起立的物体;
    [HideInInspector]
    [Header("哪个轴转动 哪个轴最好是0  不行的话可以给物体加一个空物体  然后把空物体作为加脚本的物体")]
    public Vector3 起立物体的初始角度;

    [HideInInspector]
    public float 多久起立一次;
    [HideInInspector]
    public float 站立失败重置时间;
    [HideInInspector]
    public float 站立持续时间;
    [HideInInspector]
    [Header("这里的角度是初始值最好是90")]
    public float 站立角度;
    [HideInInspector]
    [Header("打勾需要随机，不打勾不随机")]
    public bool 是否需要随机站立;
    [HideInInspector]
    public ObjectStandUp.StandDirection 哪个轴站立;

    [HideInInspector]
    [Header("（-360，360）")]
    public float 自转偏移角度;
    [HideInInspector]
    [Header("(0,10)")]
    public float 转动旋转周期;
    [HideInInspector]
    public GamEnum.RotateType 旋转轴;
    [HideInInspector]
    public GamEnum.LoopMode 是否往回转;
    [HideInInspector]
    public Ease 运动曲线;

    [HideInInspector]
    [Header("转完后的暂停 大于0")]
    public float 暂停时间;
    [HideInInspector]
    [Header("转开始的等待 0--10")]
    public float 等待时间;

    [HideInInspector]
    [Header("来回移动的话是两个点")]
    public int 移动点数量;
    [HideInInspector]
    public GamEnum.MoveType 循环方式;
    [HideInInspector]
    public bool 是否需要面向移动点;
    [HideInInspector]
    [Header("可以为空")]
    public Transform 移动过程中需要面向的点;
    [HideInInspector]
    [Header("-1为一直循环，大于1就是移动的次数")]
    public int 移动周期;
    [HideInInspector]
    [Header("根据哪个轴旋转")]
    public GamEnum.RotateType 需要旋转的旋转轴;
    [HideInInspector]
    public bool 移动完是否销毁;
    [HideInInspector]
    public bool 开始是否直接移动到第一个点;

    //这个没有暴露
    List<GameObject> goList = new List<GameObject>();

    [Header("我被折叠起来了")]
    [SerializeField]
    public List<Vector3> 点的坐标 = new List<Vector3>();
    [Header("我被折叠起来了")]
    [SerializeField]
    [Header("Stoptime(0-10)等待多久开始  Rotate time(0,10)旋转时间，一般不用设置  Rotate(-360,360)旋转角度吧  movetime(0,10)移动时间")]
    public List<WaveMoveScript.moveData> 点的具体属性设置 = new List<WaveMoveScript.moveData>();


    public void SetLevel()
    {
        // For example, 关卡数 = 12 names the object "12".
        name = 关卡数.ToString();
    }


    public void SetTargetPos()
    {
        // Target values are applied in local space, relative to the target's current parent.
        射击靶子.transform.localPosition = 射击靶子位置;
    }

    public void SetTargetRotate()
    {
        射击靶子.transform.localEulerAngles = 射击靶子角度;
    }

    public void SetScale()
    {
        射击靶子.transform.localScale = 射击靶子大小;
    }

    public void SetParent()
    {
        // SetParent keeps the world pose by default, so the object's local values change to match
        // the new parent.
        任意物体__设置父物体可用.transform.SetParent(父物体.transform);
    }

    public void AddSport()
    {
        // AddComponent runs only when the component is missing; either way the matching field
        // then holds the moving object's component.
        switch (运动类型)
        {
            case Sports.平移:
                平移动作脚本 = 运动物体.GetComponent<WaveMoveScript>();
                if (平移动作脚本 == null)
                {
                    平移动作脚本 = 运动物体.AddComponent<WaveMoveScript>();
                }
                break;
            case Sports.转动:
                旋转动作脚本 = 运动物体.GetComponent<ObjectRotate>();
                if (旋转动作脚本 == null)
                {
                    旋转动作脚本 = 运动物体.AddComponent<ObjectRotate>();
                }
                break;
            case Sports.倒下站立:
                站立倒下动作脚本 = 运动物体.GetComponent<ObjectStandUp>();
                if (站立倒下动作脚本 == null)
                {
                    站立倒下动作脚本 = 运动物体.AddComponent<ObjectStandUp>();
                }
                break;
        }
    }

    public void SetStanUpInit()
    {
        需要起立的物体.transform.localEulerAngles = 起立物体的初始角度;
    }

    public void AddGameobject()
    {
        if (goList.Count > 0 || 点的坐标.Count > 0)
        {
            goList.Clear();
            点的坐标.Clear();
        }

        // Needs 平移动作脚本, so AddSport with 平移 must come first. Each point is an empty GameObject
        // made a sibling of the moving object and placed at its parent's origin. For example,
        // 移动点数量 = 2 yields two such objects and two zero vectors; zero or less creates none.
        for (int i = 0; i < 移动点数量; i++)
        {
            GameObject go = new GameObject();
            go.transform.SetParent(平移动作脚本.transform.parent);
            go.transform.localPosition = Vector3.zero;
            goList.Add(go);
            点的坐标.Add(Vector3.zero);
        }

        for (int i = 0; i < 点的坐标.Count; i++)
        {
            Debug.LogError(点的坐标[i]);
        }
    }

    public void SetPointVec()
    {
        // Rebuilding discards any timings edited in 点的具体属性设置: every entry restarts with zero times
        // and a linear ease.
        if (点的具体属性设置.Count > 0)
        {
            点的具体属性设置.Clear();
        }

        // Loops over goList but reads 点的坐标 by the same index, relying on AddGameobject having kept
        // both lists the same length. Entry i's moveData refers to waypoint object i after that
        // object is moved to its coordinate.
        for (int i = 0; i < goList.Count; i++)
        {
            goList[i].transform.localPosition = 点的坐标[i];
            WaveMoveScript.moveData md;
            md = new WaveMoveScript.moveData();
            md.pos = goList[i].transform;
            md.StopTime = 0;
            md.RotateTime = 0;
            md.Rotate = 0;
            md.moveTime = 0;
            md.Ease = Ease.Linear;
            点的具体属性设置.Add(md);
        }

        平移动作脚本.movePos = 点的具体属性设置;
    }

    public void SetRotateFinal()
    {
        // Copies the rotation settings onto the ObjectRotate that AddSport stored. If AddSport has
        // not run with 转动, 旋转动作脚本 is null unless it was assigned elsewhere.
        旋转动作脚本.RoatateAngle = 自转偏移角度;
        旋转动作脚本.RotateTime = 转动旋转周期;
        旋转动作脚本.M_Rotate = 旋转轴;
        旋转动作脚本.IsRotation = 是否往回转;
        旋转动作脚本.Ease = 运动曲线;
        旋转动作脚本.StopTime = 暂停时间;
        旋转动作脚本.WaitTime = 等待时间;
    }

    public void SetStandFinal()
    {
        // Same pattern as SetRotateFinal, for the ObjectStandUp stored by AddSport with 倒下站立.
        站立倒下动作脚本.StandUpGameobj = 需要起立的物体;
        站立倒下动作脚本.waitTime = 多久起立一次;
        站立倒下动作脚本.ResetTime = 站立失败重置时间;
        站立倒下动作脚本.DelayTime = 站立持续时间;
        站立倒下动作脚本.standAngle = 站立角度;
        站立倒下动作脚本.IsRandom = 是否需要随机站立;
        站立倒下动作脚本.stand = 哪个轴站立;
    }

    public void SetMoveFinal()
    {
        // Same pattern, for the WaveMoveScript stored by AddSport with 平移. The waypoints
        // themselves come from SetPointVec, not from here.
        平移动作脚本.m_MoveType = 循环方式;
        平移动作脚本.IsLookAtMoveDot = 是否需要面向移动点;
        平移动作脚本.LookAtTargte = 移动过程中需要面向的点;
        平移动作脚本.MovePeriod = 移动周期;
        平移动作脚本.RotateType = 需要旋转的旋转轴;
        平移动作脚本.MoveOverIsDes = 移动完是否销毁;
        平移动作脚本.Isinitialize = 开始是否直接移动到第一个点;
    }

    public void OnGUI()
    {
        
    }
}
