using UnityEngine;

/// <summary>
///     ScrollContent 의 한 줄입니다.
/// idx is the item index the cell shows, set by OnDraw.
/// </summary>
public class ScrollCell : MonoBehaviour
{
    public int idx;

    public virtual void OnDraw(int idx)
    {
        this.idx = idx;
    }
}
