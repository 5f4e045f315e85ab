using UnityEngine;

namespace Model
{
    /// <summary>
    /// 菜单音效: each MenuEffect member plays the clip of the audio bundle named like the member
    /// (cancel, change, confirm, confirm2, exit) once, on an AudioSource of its own.
    /// </summary>
    public class AudioEffect : MonoBehaviour
    {
        public static AudioEffect current = null;

        private AudioSource audioSource;

        void Awake()
        {
            current = this;
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        public void playmenueffec(MenuEffect effect)
        {
            // StreamManager keeps each clip after its first load.
            audioSource.PlayOneShot(FileReadManager.readaudio(effect.ToString()));
        }
    }
}
