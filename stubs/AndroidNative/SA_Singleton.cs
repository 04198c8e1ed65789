// Stand-in for the Android native plugin: its scene singleton base. Not the plug-in's code; written from what src/ calls.
using UnityEngine;

/// <summary>
/// One object per T, created on first use and kept across scenes. Both getters are called by src/.
/// </summary>
public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            // The engine's == treats a destroyed object as null, so a reset engine gets a new one.
            if ((UnityEngine.Object)_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                _instance = go.AddComponent<T>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public static T Instance
    {
        get { return instance; }
    }
}
