using UnityEngine;

/*
 * 특수 이펙트대신 쓰이는 이펙트 스크립트 
 * 레벨 디자인에서 자주 재사용되는걸 이 스크립트를 이용해서 만든 프리팹을 풀링없이 정말로 생성하고 삭제한다. 
 * */
public class PrefabSpawner : MonoBehaviour {
    public GameObject prefab;

    /// <summary>
    /// Spawns one plain instance, not pooled, then removes this spawner.
    /// </summary>
    private void Awake() {
        if (prefab != null) {
            GameObject instance = Instantiate(prefab);
            instance.name = prefab.name;
            instance.transform.parent = transform.parent;
            Vector3 position = transform.position;
            // z copies y for depth, as Projectile does in LateUpdate.
            position.z = position.y;
            instance.transform.position = position;
            instance.transform.localScale = transform.localScale;
        }
        // The spawner is destroyed even when prefab is unset.
        Destroy(gameObject);
    }
}
