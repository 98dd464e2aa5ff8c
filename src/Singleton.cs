using UnityEngine;

/// <summary>
/// One instance, found in the scene or created on a new GameObject, kept across levels.
/// </summary>
public class Singleton<T> : MonoBehaviourExt where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Null when no instance has been made, or it is gone.
    /// </summary>
    public static T Instance_NoCreate
    {
        get { return _instance; }
    }
}
