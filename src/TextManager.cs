/*
 * Scales every registered UI Text's resizeTextMaxSize by one factor, or restores a single Text to
 * the size it had when registered. Awake rebuilds the list from the allTexts array. Because that
 * replaces textDataList, entries added through addTextData before Awake are lost. setTextSize also
 * drops entries whose Text has been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
    텍스트 크기 관리를 함.
 */
public class TextManager : Singleton<TextManager> {
    public List<TextData> textDataList;
    public Text[] allTexts;

    // Use this for initialization
    private void Awake() {
        textDataList = new List<TextData>();

        for (int i = 0; i < allTexts.Length; i++) {
            addTextData(allTexts[i]);
        }
    }

    public void addTextData(Text text) {
        // The current size becomes the baseline: a text at 30 scaled to 45 and then added again
        // records 45.
        textDataList.Add(new TextData(text, text.resizeTextMaxSize));
    }

    /// <summary>
    /// Restores every entry for this Text; a Text that was never added is left unchanged.
    /// </summary>
    public void revertTextSize(Text text) {
        for(int i=0;i<textDataList.Count;i++) {
            if (textDataList[i].text == text) {
                textDataList[i].text.resizeTextMaxSize = textDataList[i].textSize;
            }
        }
    }

    public void setTextSize(float offset = 1f) {
        for (int i = 0; i < textDataList.Count; i++) {
            // A destroyed Text compares equal to null and is removed; i is stepped back so the
            // entry shifted into this slot isn't skipped.
            if (textDataList[i].text == null) {
                textDataList.Remove(textDataList[i]);
                i--;
            }
            else
                textDataList[i].text.resizeTextMaxSize = (int)((float)textDataList[i].textSize * offset);
        }
    }
}
