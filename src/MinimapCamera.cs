/*
 * Keeps a minimap camera framing the stage. On each frame when playerTransform is set, it eases
 * the orthographic size toward the largest size whose view still fits inside the map. It then
 * centres on the player's x,y and clamps the position so the view stays within the map area, from
 * 0 to MapWidth times the tile width, and likewise for height. OnEnable restarts the single
 * clampUpdate coroutine that does this work.
 */
using System.Collections;
using UnityEngine;

public class MinimapCamera : ObjectBase {
    public Camera targetCamera;
    public Transform playerTransform;

    public float cameraSize = 14f;

    public void OnEnable() {
        // Disabling a component does not stop its coroutines, so stopping them first keeps
        // re-enabling from running two clampUpdate loops at once.
        StopAllCoroutines();
        StartCoroutine("clampUpdate");
    }

    private IEnumerator clampUpdate() {
        float fCameraSize = targetCamera.orthographicSize;

        while (true) {
            if (playerTransform != null) {
                var tileSize = StageManager.instance.TileSize;

                var fMapHalfWidth = StageManager.instance.MapWidth * 0.5f * tileSize.x;
                var fMapHalfHeight = StageManager.instance.MapHeight * 0.5f * tileSize.y;
                
                // The size is capped by both axes, since the view half-width is size times aspect:
                // a 40x20 tile map with unit tiles at aspect 2 gives min(20/2, 10) = 10.
                cameraSize = Mathf.Min(
                                fMapHalfWidth / targetCamera.aspect,
                                fMapHalfHeight);
                                

                // Closes about 12×deltaTime of the remaining gap each frame; writes stop once the
                // eased value is within 0.01 of cameraSize, so the size settles just short of it.
                fCameraSize = Mathf.Lerp(targetCamera.orthographicSize, cameraSize, Time.deltaTime * 12);
                if (Mathf.Abs(fCameraSize - cameraSize) >= 0.01f) {
                    targetCamera.orthographicSize = fCameraSize;
                }

                var tempPosition = playerTransform.position;
                // Padding is half the map width minus half the view width (size×aspect), floored
                // at 0: halfWidth 20, size 8, aspect 2 gives 4, so x is clamped to [16, 24]; a
                // view wider than the map gets 0 and pins to the map centre.
                var fPaddingX = Mathf.Max(0, fMapHalfWidth - fMapHalfWidth * (targetCamera.orthographicSize / fMapHalfWidth * targetCamera.aspect));
                var fPaddingY = Mathf.Max(0, fMapHalfHeight - fMapHalfHeight * (targetCamera.orthographicSize / fMapHalfHeight));

                // Both ends of this lerp are the player's x,y, so the result is the player's
                // position; the Vector2 step drops z, which is set next.
                tempPosition = Vector2.Lerp(tempPosition, new Vector2(playerTransform.position.x, playerTransform.position.y), Time.deltaTime * GameManager.timeScale * 14);
                tempPosition.x = Mathf.Clamp(tempPosition.x, fMapHalfWidth - fPaddingX, fMapHalfWidth + fPaddingX);
                tempPosition.y = Mathf.Clamp(tempPosition.y, fMapHalfHeight - fPaddingY, fMapHalfHeight + fPaddingY);
                tempPosition.z = -10;
                cachedTransform.position = tempPosition;
            }
            yield return null;
        }
    }
}
