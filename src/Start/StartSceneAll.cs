/*
 * Drives the title screen. The start button stays hidden while the first intro clip plays at 0.1
 * seconds, appears with the second clip at 1.4 seconds, and starts blinking about 4 seconds in.
 * Pressing it plays the confirm effect and loads the Menu scene half a second later.
 */
using Entity.Audio;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Util;
using Model;

namespace Start
{
    public class StartSceneAll : MonoBehaviour
    {
        public Button btnpressstart;
        private int index = 0;
        private AudioSource audioSource;

        // Start is called before the first frame update
        void Start()
        {
            btnpressstart.gameObject.SetActive(false);
            audioSource = Camera.main.GetComponent<AudioSource>();
            Invoke("playmusicone", 0.1f);
            Invoke("playmusictwo", 1.4f);
            Invoke("playmusictbg", 3f);

            btnpressstart.onClick.AddListener(gotoNextSence);
        }

        private void playmusicone()
        {
            AudioManager.current.PlayAudioOneShot(new Audio("intro", "Menu", audioSource));
        }
        private void playmusictwo()
        {
            AudioManager.current.PlayAudioOneShot(new Audio("intro2", "Menu", audioSource));
            btnpressstart.gameObject.SetActive(true);
        }
        private void playmusictbg()
        {
            InvokeRepeating("changestart", 1f, 0.4f);
        }
        private void changestart()
        {
            // Even ticks make the button image fully transparent and odd ticks opaque, so it
            // toggles every 0.4 seconds.
            if (index % 2 == 0)
            {
                btnpressstart.GetComponent<Image>().color = new Color(255, 255, 255, 0);
            }
            else
            {
                btnpressstart.GetComponent<Image>().color = new Color(255, 255, 255, 255);
            }
            index++;
        }

        private void gotoNextSence()
        {
            AudioEffect.current.playmenueffec(MenuEffect.confirm);
            Invoke("next", 0.5f);
        }

        private void next()
        {
            SceneManager.LoadScene("Menu");
        }

    }

}
