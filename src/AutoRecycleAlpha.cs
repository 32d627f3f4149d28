/*
 * Each time the object is enabled, it drifts upward toward a point targetIncreaseYpos above where
 * it started. With alphaOn set, it also fades its SpriteRenderer or Image to transparent and then
 * returns itself to ObjectPool. With alphaOn off, it stops moving after one second and is not
 * recycled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AutoRecycleAlpha : ObjectBase 
{
    [HideInInspector]
    public SpriteRenderer targetRenderer;

    [HideInInspector]
    public Image targetImage;

    public float targetIncreaseYpos = 2f;

    public float alphaSpeed = 1f;

    public bool alphaOn = true;

    bool m_isSpriteRenderer = false;

    void Awake() {

        m_isSpriteRenderer = true;

        targetRenderer = GetComponent<SpriteRenderer>();

        // Without a SpriteRenderer, the object falls back to a UI Image, and m_isSpriteRenderer
        // records which one was found.
        if (targetRenderer == null) {
            targetImage = GetComponent<Image>();
            m_isSpriteRenderer = false;
        }
    }

    void OnEnable()
    {
        // Stops any earlier run so an object taken from the pool again does not run two fades at
        // once.
        StopAllCoroutines();
        StartCoroutine("alphaUpdate");
    }

    IEnumerator alphaUpdate()
    {
        Color color = Color.white;
        Color basicColor = Color.white;
        if (alphaOn) {
            
            if (targetRenderer) {
                basicColor = targetRenderer.color;
            } else {
                basicColor = targetImage.color;
            }
        }

        float alpha = 1;
        // The target is fixed once at the start, so the drift eases in toward a stable point.
        Vector2 targetPosition = cachedTransform.localPosition + new Vector3(0f, targetIncreaseYpos, 0f);

        float timer = 0f;

        while (true) {
            Vector2 position = cachedTransform.localPosition;
            // A factor of deltaTime times 6 at 60 fps covers about a tenth of the remaining
            // distance each frame.
            position = Vector2.Lerp(position, targetPosition, Time.deltaTime * 6);
            cachedTransform.localPosition = position;

            if (alphaOn) {
                
                // Alpha starts at 1, so at alphaSpeed 1 the fade lasts about one second, and at 2
                // about half a second.
                alpha -= Time.deltaTime * alphaSpeed;

                // The original RGB is kept, and only the alpha is replaced.
                color = basicColor;
                color.a = alpha;

                if (targetRenderer) {
                    targetRenderer.color = color;
                } else {
                    targetImage.color = color;
                }

                if (alpha <= 0) {
                    // The object is recycled under its GameObject name.
                    ObjectPool.Recycle(name, cachedGameObject);
                    break;
                }

            } else {
                timer += Time.deltaTime;
                if (timer >= 1) break;
            }                

            yield return null;
        }
    }
}
