/*
 * Caches its Transform, GameObject and Animation on first access, so subclasses such as the camera
 * and projectiles use cachedTransform instead of fetching each time. Each getter refetches
 * whenever its field compares equal to null. With no Animation component on the object,
 * cachedAnimation calls GetComponent on every access and returns null.
 */
using UnityEngine;

public class ObjectBase : MonoBehaviour {
    private Transform m_cachedTransform;
    private GameObject m_cachedGameObject;
    private Animation m_cachedAnimation;

    //----------------------------------
    //! 캐시드 트랜스폼
    //----------------------------------
    public Transform cachedTransform {
        get {
            if (m_cachedTransform == null) {
                m_cachedTransform = transform;
            }
            return m_cachedTransform;
        }
    }

    //----------------------------------
    //! 캐시드 게임오브젝트
    //----------------------------------
    public GameObject cachedGameObject {
        get {
            if (m_cachedGameObject == null) {
                m_cachedGameObject = gameObject;
            }
            return m_cachedGameObject;
        }
    }

    //----------------------------------
    //! 캐시드 애니매이션
    //----------------------------------
    public Animation cachedAnimation {
        get {
            if (m_cachedAnimation == null) {
                m_cachedAnimation = GetComponent<Animation>();
            }
            return m_cachedAnimation;
        }
    }
}
