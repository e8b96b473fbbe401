// Stand-in for Unity's audio and particles (AudioSource, AudioClip, ParticleSystem): nothing is
// heard or drawn. A source plays for its clip's length in unscaled time (as audio goes on while the
// game is paused) unless it loops, and only while it is active and enabled; a particle system plays
// until it is stopped.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float end, oneShotEnd = float.NegativeInfinity;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float spatialBlend { get; set; }

        public bool isPlaying
        {
            get { return isActiveAndEnabled && (playing && (loop || Time.unscaledTime < end) || Time.unscaledTime < oneShotEnd); }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (clip == null)
                return;
            playing = true;
            end = Time.unscaledTime + clip.length;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null && isActiveAndEnabled)
                oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + clip.length);
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = float.NegativeInfinity;
        }

        internal override object MemberwiseCloneComponent()
        {
            var copy = (AudioSource)base.MemberwiseCloneComponent();
            copy.Stop();
            return copy;
        }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play(bool withChildren = true) { foreach (var ps in Systems(withChildren)) ps.playing = true; }
        public void Stop(bool withChildren = true) { foreach (var ps in Systems(withChildren)) ps.playing = false; }
        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
    }
}
