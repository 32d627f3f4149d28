using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
///     드레그 기반으로 작동되는 UI 오브젝트 입니다.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class DraggableUI : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {   
		
	public static GameObject DraggedObject;
    public UnityEngine.Events.UnityEvent BeginDragEvent;
    public UnityEngine.Events.UnityEvent EndDragEvent;

    private Vector3 orgPos;
    private Vector3 endPos;

    /// <summary>
    /// Until a drag begins, the static holds the last DraggableUI to wake; OnBeginDrag sets it to
    /// the object actually being dragged.
    /// </summary>
    void Awake()
    {
        DraggedObject = this.gameObject;
    }

    #region IBeginDragHandler implementation

    /// <summary>
    /// Records the start position so callers can snap back after the drag.
    /// </summary>
    public void OnBeginDrag( PointerEventData eventData )
    {
        DraggedObject = this.gameObject;
        orgPos = transform.position;

        if (BeginDragEvent != null)
            BeginDragEvent.Invoke();
    }
    #endregion	

	#region IDragHandler implementation
	
	public void OnDrag( PointerEventData eventData )
	{
		// Follows the raw mouse position, which suits a screen-space overlay canvas.
		transform.position = Input.mousePosition;
	}
	#endregion	

	#region IEndDragHandler implementation
	
	public void OnEndDrag( PointerEventData eventData )
	{
        endPos = transform.position;
        if( EndDragEvent != null )
            EndDragEvent.Invoke();
    }
    #endregion

    public Vector3 GetOriginalPosition()
    {
        return orgPos;
    }

    public Vector3 GetEndPosition()
    {
        return endPos;
    }
    void Update()
    {
    }
}
