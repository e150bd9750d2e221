/*
 * Loads the game's tables at Awake by deserializing four JSON text assets from Resources/Data into
 * lists, then at Start copies the subscription state into SaveData and raises CheckSubsComplete.
 * It also loads scenes by name, pauses and resumes through Time.timeScale, and stamps the local
 * time on request.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoSingleton<GameManager>
{
    public float CameraSpeed = 1;
    public float LaGongSpeed = 1;
    public float DistanceIndex;
    public bool HaveTarget;
    public string NowTargetName;
    public GamEnum.GamePattern SetamePattern;
    public bool IsShoting;
    public bool IsCameraChange;
    public int NowLevel = 1;
    public int RobotArrowRandomIndex;
    public float weaponAddition;
    public bool CanShot;
    public bool isDown;
    public bool HaveToChange;
    public int ThisNowScore;
    public bool isGet;
    public bool CanGetTime;
    public System.DateTime nowTime;
    public bool CheckSubsComplete;
    public List<Bow> bows;
    public List<ArrowData> arrowDatas;
    public List<ArrowEffects> arrowEffects;
    public List<StageReward> ReadStageRewardList;

    void Awake()
    {
        // A missing asset makes Resources.Load return null, and reading .text then throws, so all
        // four files must exist.
        bows = JsonConvert.DeserializeObject<List<Bow>>(Resources.Load<TextAsset>("Data/Bow").text);
        arrowDatas = JsonConvert.DeserializeObject<List<ArrowData>>(Resources.Load<TextAsset>("Data/ArrowData").text);
        arrowEffects = JsonConvert.DeserializeObject<List<ArrowEffects>>(Resources.Load<TextAsset>("Data/ArrowEffects").text);
        ReadStageRewardList = JsonConvert.DeserializeObject<List<StageReward>>(Resources.Load<TextAsset>("Data/StageReward").text);
    }

    void Start()
    {
        // CheckSubsComplete is raised only after the subscription flag is stored, so it signals
        // that HasBuySubscrip can be read.
        SaveData.Instance.HasBuySubscrip = SubscriptionStore.IsSubscribed();
        CheckSubsComplete = true;
    }

    public void LoadScene(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void PauseGame()
    {
        // Halts scaled time: WaitForSeconds coroutines and tweens running on scaled time stall
        // until StartGame restores 1.
        Time.timeScale = 0;
    }

    public void StartGame()
    {
        Time.timeScale = 1;
    }

    public void GetNowTime()
    {
        nowTime = System.DateTime.Now;
        isGet = true;
        CanGetTime = true;
    }
}
