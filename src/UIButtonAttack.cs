/*
 * Attack button that, on press, starts the player's AttackReady coroutine before the usual Button
 * press handling. It caches its RectTransform on Awake and skips Button's disable handling outside
 * play mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtonAttack : Button
{
	public RectTransform rectTransform;


	protected override void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		base.Awake();
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		Singleton<CharacterManager>.instance.Player.StartCoroutine("AttackReady");
		base.OnPointerDown(eventData);
	}
	
	protected override void OnDisable()
	{
		if (!Application.isPlaying)
		{
			return;
		}
		base.OnDisable();
	}




	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
	}

}
