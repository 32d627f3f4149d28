/*
 * Keeps a bunker's HP text and fill bar following that bunker each frame, placed at its position
 * plus a fixed offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class BunkerInformation : ObjectBase {

    public Text bunkerHPText;
    public Image bunkerHPFull;
    public Transform targetBunker;
    public Vector3 offset;

    private void LateUpdate()
    {
        if(targetBunker != null)
            cachedTransform.position = targetBunker.position + offset;
    }

}
