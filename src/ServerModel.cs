/*
 * The server panel's close button plays the change sound and calls OLMenuMain.CloseServer, which
 * closes the server and client and restores the left menu.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Model;

public class ServerModel : MonoBehaviour
{
    public Button btnclose;
    private void Start()
    {
        btnclose.onClick.AddListener(btncloseaction);
    }

    void btncloseaction()
    {
        AudioEffect.current.playmenueffec (MenuEffect.change);
        OLMenuMain.current.CloseServer();
    }
}
