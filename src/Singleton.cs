/// <summary>
/// Lazily creates one shared T on the first read of Instance; SelfDispose clears it, so the next
/// read builds a fresh one.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance==null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }

    public void SelfDispose()
    {
        _instance = null;
    }

}
