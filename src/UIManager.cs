/// <summary>
/// GetUI finds a loaded object of type T, or returns null when none exists.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    public T GetUI<T>() where T : UIBase
    {
        return FindObjectOfType<T>();
    }
}
