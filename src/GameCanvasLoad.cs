/*
 * Switches the game canvas from the loading panel to the controller panel. Start shows tranload
 * and hides trancontroller. init reverses that, shows a gamestart prefab for one second and plays
 * battle_start once on the main camera's AudioSource.
 */
using Entity.Audio;
using UnityEngine;
using Util;

public class GameCanvasLoad : MonoBehaviour
{
    public static GameCanvasLoad current=null;
    public Transform trancontroller;
    public Transform tranload;
    void Awake()
    {
        current = this;
    }
    void Start()
    {
        tranload.gameObject.SetActive(true);
        trancontroller.gameObject.SetActive(false);
    }
    /// <summary>
    /// 开始初始化
    /// </summary>
    public void init()
    {
        tranload.gameObject.SetActive(false);
        trancontroller.gameObject.SetActive(true);
        GameObject g = ResourcesManager.current.getGameObject("UIshow/gamestart");
        // Parented to the loading panel's parent, so the banner stays visible after tranload
        // itself is hidden.
        GameObject gmove = Instantiate(g, this.tranload.transform.parent, true);
        gmove.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        gmove.transform.localPosition = new Vector3(0f, 60, 0);
        Destroy(gmove, 1f);
        gamestart();
    }
    //语音播报开始
    private void gamestart()
    {
        AudioSource audioSource = Camera.main.GetComponent<AudioSource>();
        AudioManager.current.PlayAudioOneShot(new Audio("battle_start", "Menu", audioSource));
    }
}
