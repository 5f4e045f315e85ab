/*
 * Plays sound clips by name on this object's AudioSource. Loaded clips are cached by name, and the
 * volume is set from the horizontal distance to the main camera before each play.
 */
using UnityEngine;

namespace Action
{
    public class AudioAction : MonoBehaviour
    {

        private AudioSource audioSource;
        private Transform Cameratran;
        private Transform tran;
        private float distance;

        private MapT<string, AudioClip> mapt = new MapT<string, AudioClip>();
        public AudioAction()
        {

        }

        // Use this for initialization
        void Start()
        {
            if (this.GetComponent<AudioSource>() != null)
            {
                audioSource = this.GetComponent<AudioSource>();
            }

            tran = this.transform;
            Cameratran = Camera.main.transform;
        }


        private void changevolbycamera()
        {
            if (!Frame.VOLMain.current.Chatons)
            {

                audioSource.volume = 0;
                return;
            }

            //计算人物和摄像机的距离
            int realdis = Mathf.Abs((int)tran.position.x - (int)Cameratran.position.x);
            // The x positions are cast to int before subtracting. For example, a distance of 7
            // gives -0.7 + 1 = 0.3; a distance of 5 or less gives 0.5; 10 or more mutes.
            if (realdis >= 10)
            {
                audioSource.volume = 0;
            }
            else if (realdis <= 5)
            {
                audioSource.volume = 0.5f;

            }
            else
            {


                float vol = -0.1f * realdis + 1;
                audioSource.volume = vol <= 0 ? 0 : vol;

            }

        }
        /// <summary>
        /// 播放技能对应的音效
        /// </summary>
        /// <param name="clipname"></param>
        public void audioplay(string clipname)
        {
            // audioSource is only set in Start when the component exists, so calls before Start or
            // without an AudioSource do nothing.
            if (audioSource == null)
            {
                return;
            }
            changevolbycamera();
            // A clip is read from disk only on the first request for its name; whatever readaudio
            // returns is cached and reused.
            if (!mapt.containerKey(clipname))
            {
                AudioClip ac = FileReadManager.readaudio(clipname);
                mapt.put(clipname, ac);
            }
            AudioClip audio = mapt.getValue(clipname);
            audioSource.PlayOneShot(audio);
        }




    }
}
