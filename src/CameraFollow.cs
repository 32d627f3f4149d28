/*
 * Moves an orthographic camera after the player each frame, easing its zoom toward a target size
 * and clamping its position so the view stays inside the stage map. While FollowEnable is set, it
 * follows only while the player is not left of the camera, at a steady speed. CameraMoveTo sets a
 * forced target that the camera eases toward until it is within one unit horizontally. Init and
 * OnEnable snap the camera onto the player, and setCameraSize changes the zoom target.
 */
using UnityEngine;

public class CameraFollow : Singleton<CameraFollow>{

    public float cameraSpeed = 14f;
    public Transform playerTransform;
    public Camera targetCamera;
    public bool FollowEnable = true;
    private Transform cachedTransform;
    private float m_origSize;
    private float m_targetSize;
    private Vector2 m_vecDist;
    private bool ForcedMove = false;
    private Vector3 ForcedPos = Vector3.zero;
    public FogCamera Fog;
    private void Awake()
    {
        cachedTransform = transform;
        m_origSize= m_targetSize =  targetCamera.orthographicSize;
    }
    private void OnEnable()
    {
        if (playerTransform != null)
            cachedTransform.position = playerTransform.position;
    }
    public void Init()
    {
        // The Vector2 cast drops z to 0; LateUpdate sets z back to -10 on the next move.
        cachedTransform.position = (Vector2)CharacterManager.instance.Player.cachedTransform.position;
    }
    public void setCameraSize(float size)
    {
        m_targetSize = size;
        // m_vecDist records the camera-to-player offset at the moment the size target changes.
        m_vecDist = cachedTransform.position - playerTransform.position; 
    }
    public void CameraMoveTo(Vector3 targetPos)
    {
        ForcedMove = true;
        ForcedPos = targetPos;
    }
    private void LateUpdate()
    {
        if (FollowEnable)
        {
            Vector3 tempPos = playerTransform.position;
            if(tempPos.x < cachedTransform.position.x)
            {
                // Returning here also skips the forced-move block for this frame.
                return;
            }
            float tempOrthograpic = targetCamera.orthographicSize;
            if (playerTransform != null)
            {
                tempOrthograpic = Mathf.Lerp(tempOrthograpic, m_targetSize, Time.deltaTime * 12);
                // The 0.01 threshold stops rewriting orthographicSize once it is effectively at
                // the target.
                if (Mathf.Abs(tempOrthograpic - m_targetSize) >= 0.01f)
                {
                    targetCamera.orthographicSize = tempOrthograpic;
                }
                Vector2 tileSize = StageManager.instance.TileSize;

                float xRange = StageManager.instance.MapWidth * 0.5f * tileSize.x;

                float yRange = StageManager.instance.MapHeight * 0.5f * tileSize.y;


                // The product xRange × (size / xRange × aspect) is the view half-width, so the
                // clamp keeps x in [halfWidth, 2·xRange − halfWidth]. For example, 40 tiles of
                // width 1, size 5 and aspect 2 give xRange 20, half-width 10, and x in [10, 30]. A
                // view wider than the map gives xTemp 0 and pins x to xRange.
                float xTemp = Mathf.Max(0, xRange - xRange * (targetCamera.orthographicSize / xRange * targetCamera.aspect));
                float yTemp = Mathf.Max(0, yRange - yRange * (targetCamera.orthographicSize / yRange));

                float xDistance = Mathf.Abs(playerTransform.position.x - cachedTransform.position.x);

                // Dividing by the distance makes the Lerp step about 10 units per second, scaled
                // by timeScale: at distance 5, dt 0.02 and timeScale 1, t is 0.04 and the camera
                // moves 0.2 units.
                cameraSpeed = 10f / xDistance; 
            

                tempPos = Vector2.Lerp(cachedTransform.position, new Vector2(
                    playerTransform.position.x,
                    playerTransform.position.y),
                    Time.deltaTime * GameManager.timeScale * cameraSpeed);
                tempPos.x = Mathf.Clamp(tempPos.x, xRange - xTemp, xRange + xTemp);
                tempPos.y = Mathf.Clamp(tempPos.y, yRange - yTemp, yRange + yTemp);
                tempPos.z = -10;
                cachedTransform.position = tempPos;
            }
        }
        if(ForcedMove)
        {
            float temp = Mathf.Abs(ForcedPos.x - cachedTransform.position.x);
            // The forced move ends once the camera is within 1 unit on x; y is not checked.
            if(temp < 1f)
            {
                ForcedMove = false;
                ForcedPos = Vector3.zero;
                return;
            }
            float tempOrthograpic = targetCamera.orthographicSize;
            tempOrthograpic = Mathf.Lerp(tempOrthograpic, m_targetSize, Time.deltaTime * 12);
            if (Mathf.Abs(tempOrthograpic - m_targetSize) >= 0.01f)
            {
                targetCamera.orthographicSize = tempOrthograpic;
            }
            Vector2 tileSize = StageManager.instance.TileSize;

            float xRange = StageManager.instance.MapWidth * 0.5f * tileSize.x;

            float yRange = StageManager.instance.MapHeight * 0.5f * tileSize.y;

            float xTemp = Mathf.Max(0, xRange - xRange * (targetCamera.orthographicSize / xRange * targetCamera.aspect));
            float yTemp = Mathf.Max(0, yRange - yRange * (targetCamera.orthographicSize / yRange));



            // Unlike following, this eases by a fixed fraction of 4 per second scaled by
            // timeScale, so the camera slows as it nears the target.
            Vector3 tempPos = Vector2.Lerp(cachedTransform.position, ForcedPos, Time.deltaTime * GameManager.timeScale * 4);

            tempPos.x = Mathf.Clamp(tempPos.x, xRange - xTemp, xRange + xTemp);
            tempPos.y = Mathf.Clamp(tempPos.y, yRange - yTemp, yRange + yTemp);
            tempPos.z = -10;
            cachedTransform.position = tempPos;
        }
        
    }

}
