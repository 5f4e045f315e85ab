/*
 * Keeps two sound switches, background music and chat sound, both on by default, and publishes the
 * instance through the static current field in Awake; MenuMainAll reads Musicons to mute the
 * camera's audio.
 */
using UnityEngine;

namespace Frame
{
    //音效调度模块
    public class VOLMain : MonoBehaviour
    {
        public static VOLMain current=null;

        private bool Musicon = true;//音乐开关
        private bool Chaton = true;//聊天声音开关

        private void Awake()
        {
            current = this;
        }

        /// <summary>
        /// 背景音乐开关
        /// </summary>
        public bool Musicons
        {
            get { return Musicon; }
            set { Musicon = value; }
        }
        /// <summary>
        /// 聊天声音开关
        /// </summary>
        public bool Chatons
        {
            get { return Chaton; }
            set { Chaton = value; }
        }
    }
}
