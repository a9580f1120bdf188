/*
 * A generic base for MonoBehaviours that keep one scene-wide instance per type.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    protected bool destroyOnLoad = true;

    /// <summary>
    /// Returns the instance of this Singleton.
    /// </summary>
    public static T Instance
    {
        get
        {
            // Instance required for the first time, we look for it
            if (instance == null)
            {
                Object[] instances = FindObjectsOfType(typeof(T));

                if (instances.Length == 0)
                {
                    Debug.LogError("An instance of " + typeof(T) +
                       " is needed in the scene, but there is none.");
                    return null;
                }

                if (instances.Length > 1)
                {
                    for (int i = 1; i < instances.Length; i++)
                    {
                        Destroy(instances[i]);
                    }
                }

                instance = instances[0] as T;
            }

            return instance;
        }
    }

    protected virtual void Awake()
    {
        // When another instance already exists, this whole GameObject is destroyed, not only this
        // component.
        if (Instance != null && Instance != gameObject.GetComponent<T>())
        {
            Destroy(gameObject);
            return;
        }

        // Subclasses set destroyOnLoad to false to keep their object across scene loads.
        if (!destroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
