using UnityEngine;

namespace Entity.Audio
{
    /// <summary>
    /// A clip and the AudioSource that plays it, handed to Util.AudioManager.
    /// </summary>
    public class Audio
    {
        private AudioClip clip;
        private AudioSource source;

        public Audio(AudioClip clip, AudioSource source)
        {
            this.clip = clip;
            this.source = source;
        }

        /// <summary>
        /// Loads the clip from the audio bundle; only the last path segment names the file, so
        /// the folder just groups the names.
        /// </summary>
        public Audio(string name, string folder, AudioSource source)
        {
            this.clip = FileReadManager.readaudio(folder + "/" + name);
            this.source = source;
        }

        public AudioClip Clip
        {
            get { return clip; }
        }

        public AudioSource Source
        {
            get { return source; }
        }
    }
}
