/// <summary>
/// Singleton holding the player's and the NPC's PvP shot scores; Get returns Instance.
/// </summary>
public class PvpMananger : MonoSingleton<PvpMananger>
{
    public int PlyerPvpShotScore;
    public int NpcShotScore;

    public static PvpMananger Get()
    {
        return Instance;
    }
}
