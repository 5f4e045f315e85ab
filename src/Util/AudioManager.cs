using Entity.Audio;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Plays an Audio on the AudioSource it carries, or on this object's own one when it carries
    /// none. "Around" plays the clip as the looping background, "OneShot" plays it once over it.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager current = null;

        /// <summary>
        /// SceneMain and every flyer add one too, so only the first (FrameMain's, which survives
        /// scene loads) becomes current; another takes over only once that one is destroyed.
        /// </summary>
        void Awake()
        {
            if (current == null)
            {
                current = this;
            }
        }

        public void PlayAudioAround(Audio audio)
        {
            PlayAudioAroundClip(audio);
        }

        //背景循环
        public void PlayAudioAroundClip(Audio audio)
        {
            AudioSource source = getsource(audio);
            source.clip = audio.Clip;
            source.loop = true;
            source.Play();
        }

        public void PlayAudioOneShot(Audio audio)
        {
            PlayAudioOneShotClip(audio);
        }

        //单次音效
        public void PlayAudioOneShotClip(Audio audio)
        {
            getsource(audio).PlayOneShot(audio.Clip);
        }

        private AudioSource getsource(Audio audio)
        {
            if (audio.Source != null)
            {
                return audio.Source;
            }
            AudioSource source = GetComponent<AudioSource>();
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
            return source;
        }
    }
}
