using UnityEngine;

/// <summary>
/// The base of the game's scripts.
/// </summary>
public class MonoBehaviourExt : MonoBehaviour
{
    protected virtual void Awake()
    {
    }
}
