/*
 * Each frame, moves one character from the front of CharacterManager's _deadReady list to an idle
 * RescuePair through SetPatient. Idle pairs wait in _rescuePairQueue, and Enqueue puts a pair back
 * there. A new pair is built only when none is idle, and only while the number built is below
 * m_nLimit.
 */
using System.Collections.Generic;
using UnityEngine;

public class AMBSpawner : ObjectBase {

    public class RescuePair
    {
        public CharacterRescue[] rescue = new CharacterRescue[2];

        public RescuePair(AMBSpawner amb) {
        }

        public void SetPatient(Character ch) {
        }
    }

    protected List<RescuePair> _rescuePairList = new List<RescuePair>();
    protected Queue<RescuePair> _rescuePairQueue = new Queue<RescuePair>();

    protected int m_nLimit;

    private void Awake() {
    }

    void Update() {
        if (CharacterManager.instance._deadReady.Count > 0) {
            if (_rescuePairQueue.Count <= 0) {
                // At the cap with no idle pair, the character stays in _deadReady and is tried
                // again next frame.
                if (_rescuePairList.Count >= m_nLimit) {
                    return;
                }

                RescuePair rescuePair = new RescuePair(this);
                _rescuePairList.Add(rescuePair);
                _rescuePairQueue.Enqueue(rescuePair);
            }
            // Only one character is assigned per frame, even when several are waiting.
            RescuePair pair = _rescuePairQueue.Dequeue();
            pair.SetPatient(CharacterManager.instance._deadReady[0]);
            CharacterManager.instance._deadReady.RemoveAt(0);
        }
    }

    public void Enqueue(RescuePair pair) {
        _rescuePairQueue.Enqueue(pair);
    }
}
