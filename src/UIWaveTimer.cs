using UnityEngine;
using UnityEngine.UI;

public class UIWaveTimer : MonoBehaviour
{
	// 새로운 Wave 직전에 표시되는 Timer UI. WindowGame에서 관리한다.
	public Image Gauge;							
	public GameObject SpawnerDirection;
	public RectTransform cachedRect;

	private void Awake()
	{
		// The RectTransform is cached once here so later code can reuse it.
		cachedRect = GetComponent<RectTransform>();
	}

}
