/*
 * Inspector-only data: a move range and four direction flags, with no behaviour of its own.
 */
using UnityEngine;

public class MoveDirector : MonoBehaviour {
    public int MoveMin = 0;
    public bool IsAbleUp = true;
    public bool IsAbleDown = true;
    public bool IsAbleLeft = true;
    public bool IsAbleRight = true;
    public int MoveMax = 1;
}
