using UnityEngine;

/// <summary>
/// MonoBehaviour 单例基类: Instance 是场景里已有的那个组件, 在 Awake 中登记。
/// Unlike Singleton&lt;T&gt; nothing is created here: before Awake has run (or after the object was
/// destroyed) Instance looks the component up in the scene, and is null when there is none.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
            }
            return m_instance;
        }
    }

    protected virtual void Awake()
    {
        m_instance = (T)this;
    }
}
