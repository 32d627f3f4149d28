// Stand-in for UnityEngine's Animator, RuntimeAnimatorController, Animation, AnimationClip,
// AudioSource, AudioClip and ParticleSystem (Unity engine, not available here): data holders that keep
// what the scripts set. Nothing is animated, heard or emitted; Animator.SetTrigger and Animation.Play
// tell the host (EngineHost) so it can fire the events the editor's clips held.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public void SetTrigger(string name) { EngineHost.RaiseAnimatorTrigger(this, name); }
    }

    public class AnimationClip : Object { }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation) { EngineHost.RaiseAnimationPlay(this, animation); return true; }
        public void Stop() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        float m_volume = 1f;
        public AudioClip clip;
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public int priority = 128;
        /// <summary>True from Play until Stop: no sound runs here to end on its own.</summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
