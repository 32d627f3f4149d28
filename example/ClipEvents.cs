using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Host part, not the game's: stands in for an animation clip that the editor held. The clip
/// starts when the object is enabled (no trigger) or when the named Animator trigger is set or the
/// named Animation clip is played on this object; it calls each event's method on the object's
/// components at its time, as an AnimationEvent does; it may animate one float field from 0 to 1
/// and show or hide objects as it starts.
/// </summary>
public class ClipEvents : MonoBehaviour
{
    public string trigger;
    public float[] times = new float[0];
    public string[] methods = new string[0];
    public string animatedField;
    public float length;
    /// <summary>Objects the clip shows (or hides, with show false) as it starts.</summary>
    public GameObject[] shows = new GameObject[0];
    public bool show = true;

    // Listening starts when the component is made: a trigger may be set by a script's OnEnable
    // before this component's own Awake runs.
    public ClipEvents()
    {
        EngineHost.AnimatorTrigger += onAnimatorTrigger;
        EngineHost.AnimationPlay += onAnimationPlay;
    }

    void OnDestroy()
    {
        EngineHost.AnimatorTrigger -= onAnimatorTrigger;
        EngineHost.AnimationPlay -= onAnimationPlay;
    }

    void OnEnable()
    {
        if (string.IsNullOrEmpty(trigger)) StartCoroutine(play());
    }

    void onAnimatorTrigger(Animator animator, string name) { fire(animator, name); }

    void onAnimationPlay(Animation animation, string name) { fire(animation, name); }

    void fire(Component source, string name)
    {
        if (this == null || source == null || source.gameObject != gameObject || name != trigger || !gameObject.activeInHierarchy) return;
        StopAllCoroutines();
        StartCoroutine(play());
    }

    IEnumerator play()
    {
        foreach (var go in shows) go.SetActive(show);
        float t = 0f;
        int next = 0;
        while (true)
        {
            if (animatedField != null) setField(animatedField, length > 0f ? Mathf.Clamp01(t / length) : 1f);
            while (next < methods.Length && t >= times[next]) Send(gameObject, methods[next++]);
            if (next >= methods.Length && t >= length) yield break;
            yield return null;
            t += Time.deltaTime;
        }
    }

    void setField(string field, float value)
    {
        foreach (var c in GetComponents<MonoBehaviour>())
        {
            var f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null && f.FieldType == typeof(float)) f.SetValue(c, value);
        }
    }

    /// <summary>Calls the named method on every component of the object that has it, like SendMessage.</summary>
    public static bool Send(GameObject go, string method, object arg = null)
    {
        bool found = false;
        foreach (var c in go.GetComponents<Component>())
        {
            bool done = false;
            for (var type = c.GetType(); type != null && !done; type = type.BaseType)
            {
                foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ps = m.GetParameters();
                    if (m.Name != method || ps.Length != (arg == null ? 0 : 1)) continue;
                    m.Invoke(c, arg == null ? null : new[] { convert(arg, ps[0].ParameterType) });
                    found = done = true;
                    break;
                }
            }
        }
        return found;
    }

    static object convert(object arg, System.Type type)
    {
        if (!(arg is string s) || type == typeof(string)) return arg;
        if (type == typeof(int)) return int.Parse(s);
        if (type == typeof(float)) return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        if (type == typeof(bool)) return bool.Parse(s);
        if (type.IsEnum) return System.Enum.Parse(type, s);
        return arg;
    }
}
