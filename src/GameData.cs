/// <summary>
/// Row types for the lists that GameManager deserializes from JSON at Awake, with each public field
/// filled from the JSON key of the same name.
/// </summary>
[System.Serializable]
public class ArrowData
{
    public int ArrowID;
    public string ArrowName;
}

[System.Serializable]
public class Bow
{
    public string BowName;
}

[System.Serializable]
public class ArrowEffects
{
    public int ID;
    public string EffectsID;
}

[System.Serializable]
public class StageReward
{
    public int Copper;
}
