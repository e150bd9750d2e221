/// <summary>
/// In-memory save state, created on the first Instance read and shared from then on: level medals
/// and progress, the chosen arrow id, gold, diamonds and subscription flags.
/// </summary>
public class SaveData
{
    static SaveData instance;

    public static SaveData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SaveData();
            }
            return instance;
        }
    }

    // Per level: 0 unfinished, 1 gold, 2 silver, 3 copper.
    public int[] LevelMedal = new int[45];
    public int NowLevel = 1;
    public int ArrrowId = 1;
    public int PlayerGold;
    public int PlayerDiamond;
    public bool HaveGetDeep;
    public string DeepStr = "";
    public bool HasBuySubscrip;
    public System.DateTime SubsGetTime;
    public bool HavePassedFirsTutorial;
}
