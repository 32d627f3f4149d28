/*
 * Animated dotted line. Each frame it tiles the texture by the line's x scale, scrolls the offset
 * until it passes 1 and then restarts at 0, and shrinks the end dot's height in inverse proportion
 * to that scale.
 */
using UnityEngine;

public class UIDottedLine : MonoBehaviour 
{
	public MeshRenderer meshRenderer;
	public Transform cachedTransform;
	public Transform cachedTransformEndDot;
	private float dotAnim;
	
	private void Update () 
	{
		var dotLength = cachedTransform.localScale.x;
		dotAnim = dotAnim > 1 ? 0 : dotAnim + Time.deltaTime;

		meshRenderer.material.mainTextureScale = new Vector2 (dotLength, 1);
		meshRenderer.material.mainTextureOffset = new Vector2 (dotAnim, 1);
		cachedTransformEndDot.localScale = new Vector3(0.3f, (1f / dotLength) * 0.3f, 0);
	}


}
