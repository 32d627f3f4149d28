/*
 * Generic lazy singleton for components. The first read of instance, or again after the cached
 * object is destroyed, searches the scene for a T and adds a new GameObject named after the type
 * when none exists. It calls init on whichever object it resolved. Instance is only an alias.
 */
using UnityEngine;

//---------------------------------------------------------
// SINGLETON
//---------------------------------------------------------
public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T> {
    private static T _instance;

    public static T instance {
        get {
            if (_instance == null) {
                _instance = (T)FindObjectOfType(typeof(T));

                if (_instance == null) {
                    _instance = new GameObject(typeof(T).ToString()).AddComponent<T>();
                }

                _instance.init();
            }
            return _instance;
        }
    }
    public static T Instance { get { return instance; } }

    protected virtual void init() { }

    public void getInstance() { }
}
