/* 투사체
 * 투척
 * */
using System.Collections;
using UnityEngine;

/// <summary>
/// Flies from its position at Init toward a fixed point or a tracked Transform, optionally arcing
/// its child image and spinning it, then snaps to the goal and fires the callback.
/// </summary>
public class Projectile : ObjectBase, IQuadTreeObject {
    public float Speed = 1f;
    public float ZOffset = 0f;
    public bool Parabolic = false;
    public bool Rotatable = true;
    public bool Spin = false;
    public float height = 1f;
    public Transform projectileImage;    //투사체 이미지, 위치조절한 이유 : 역동작 재생을 질질 끌면서 할 수 없음
    Color ColliderColor = Color.green;


    private System.Action<Projectile> m_Callback;   //콜백

    private Vector2 m_vecStartPos;  //초기 위치
    private Vector2 m_vecDestPos;   //골 위치
    private Transform m_Target;     //타겟 지정시 위치를 지속적으로 갱신
    private Vector3 m_offset;       //타겟과의 간격


    public void Init(Vector2 destPos, Transform target) {
        Init(destPos, Vector2.zero, null, target);
    }

    /// <summary>
    /// The first goal is target.position without the offset; the offset is only added once Move
    /// refreshes the goal after its first step.
    /// </summary>
    public void Init(Transform target, Vector3 offset, System.Action<Projectile> callback = null) {
        Init(target.position, offset, callback, target);
    }

    public void Init(Vector2 destPos, System.Action<Projectile> callback = null) {
        Init(destPos, Vector2.zero, callback, null);
    }

    //골 위치와 콜백 지정
    public void Init(Vector2 destPos, Vector3 offset, System.Action<Projectile> callback = null, Transform target = null) {
        // Registers with the collision manager before moving, and takes the start point from the
        // current transform, so the object must already be placed when Init is called.
        CollisionManager.instance.InsertMoveObject(this);
        m_offset = offset;
        m_vecStartPos = cachedTransform.position;
        m_vecDestPos = destPos;
        m_Callback = callback;
        m_Target = target;

        if (m_Target != null) {
            m_vecDestPos = m_Target.position;
        }

        StartCoroutine("Move");
    }

    //무브 코루틴
    private IEnumerator Move() {
        Vector2 position = cachedTransform.position;
        Vector2 vecDist = m_vecDestPos - position;
        // Runs while the remaining distance is at least one frame's step: Speed 10, deltaTime
        // 0.02, timeScale 1 gives a step of 0.2, so it stops within 0.2 and snaps; with timeScale
        // 0 the step is 0 and the loop keeps waiting.
        while (vecDist.sqrMagnitude >= Speed * Time.deltaTime * GameManager.timeScale * (Speed * Time.deltaTime * GameManager.timeScale)) {
            if (GameManager.isPause == false) {
                position += vecDist.normalized * Speed * Time.deltaTime * GameManager.timeScale;
                cachedTransform.position = position;
                if (projectileImage != null) {
                    if (Parabolic) {
                        //일정 속도로 날아가면서 고도는 똑같이 
                        projectileImage.localPosition = new Vector2(0f, CalcParabolicOffset(m_vecStartPos, position, m_vecDestPos, (m_vecDestPos - m_vecStartPos).magnitude * height / Speed));
                    }
                    if (Spin) {
                        projectileImage.Rotate(Vector3.forward, Speed * 100f * Time.deltaTime * GameManager.timeScale);
                    }
                }
                if (Rotatable) {
                    // Faces along vecDist from before this step, so a tracked target's new
                    // position shows in the rotation one frame later.
                    cachedTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Atan2(vecDist.y, vecDist.x) * Mathf.Rad2Deg));
                }

                if (m_Target) {
                    // The goal follows the target but m_vecStartPos stays fixed; the Vector2
                    // conversion drops the offset's z.
                    m_vecDestPos = m_Target.position + m_offset;
                }
                vecDist = m_vecDestPos - position;
            }

            yield return null;
        }

        // Snaps onto the goal and then passes this projectile to the callback, if one was given.
        cachedTransform.position = m_vecDestPos;
        if (m_Callback != null) {
            m_Callback(this);
        }
    }

    /// <summary>
    /// Runs after the frame's coroutine step, setting z from y plus ZOffset on every frame whether
    /// or not it is moving.
    /// </summary>
    protected virtual void LateUpdate() {
        Vector3 position = cachedTransform.position;
        position.z = position.y + ZOffset;
        cachedTransform.position = position;
    }

    private float CalcParabolicOffset(Vector2 start, Vector2 current, Vector2 end, float height) {
        float length = (end - start).magnitude;
        float currentDist = (current - start).magnitude;
        float t = currentDist / length;
        // Gives 0 at t=0 and t=1 and the full height at t=0.5: at t=0.25, (0.5)²=0.25 gives
        // 0.75×height. When a tracked goal moves nearer, t can pass 1 and the offset turns
        // negative.
        return height * (1 - Mathf.Abs(t - 0.5f) * 2 * (Mathf.Abs(t - 0.5f) * 2));
    }

    public Vector2 GetPosition() {
        return transform.position;
    }

    public Color GetColliderColor() {
        return ColliderColor;
    }

    public void SetColliderColor(Color color) {
        ColliderColor = color;
    }
}
