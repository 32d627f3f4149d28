/*
 * Serializable pair of a UI Text component and an integer text size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct TextData
{
    public Text text;
    public int textSize;

    public TextData(Text text, int textSize)
    {
        this.text = text;
        this.textSize = textSize;
    }
}
