/*
 * Pooled speech balloon that follows a target at an offset and hands itself back to
 * TextBalloonManager when its life runs out or a reference it needs is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBalloon : ObjectBase
{
    public UnityEngine.UI.Text Text;
    public RectTransform TextArea;

    Camera _camera;
    Transform _target;
    Vector2 _offset;
    float _life = 2f;

    public void Init(string text, Transform target, Vector2 offset, float life)
    {
        Text.text = text;
        _target = target;
        _offset = offset;
        _life = life;

        // The text area grows to the text's preferred size but never drops below 100 by 19.
        TextArea.sizeDelta = new Vector2(Mathf.Max(100, Text.preferredWidth), Mathf.Max(19, Text.preferredHeight));

        cachedTransform.localScale = Vector3.one;
        cachedTransform.position = _target.position.ToVec2() + _offset;
    }

    void Awake()
    {
        _camera = Camera.main;
    }

    void LateUpdate()
    {
        // Life runs down at GameManager.timeScale, so at a scale of 0.5 a 2-second balloon lasts 4
        // seconds.
        _life -= Time.deltaTime * GameManager.timeScale;

        // A destroyed target compares equal to null under Unity's object rules, so the balloon
        // recycles itself.
        if (_life <= 0 || _target == null || Text == null || TextArea == null || _camera == null)
        {
            Singleton<TextBalloonManager>.instance.recycleBalloon(cachedGameObject);
            return;
        }

        cachedTransform.position = _target.position.ToVec2() + _offset;
    }
}
