/*
 * Runs the room-creation panel, which lists every game mode read from XML as an OLModel tile. It
 * is destroyed either by its close button or by DES, which OLModel calls after sending the create
 * request.
 */
using Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class CreateRoomModel : MonoBehaviour
{
    public static CreateRoomModel current = null;
    public Button btnclose;
    public Transform modelstran;
    private void Awake()
    {
        current = this;
    }
    private void Start()
    {
        btnclose.onClick.AddListener(btncloseaction);
        initmodel();
    }
    void btncloseaction()
    {
        Destroy(this.transform.gameObject);
    }

    void initmodel()
    {
        // Destroy is deferred to the end of the frame, so indexing children while removing them
        // still reaches every old tile.
        for (int i = 0; i < modelstran.childCount; i++)
        {
            Destroy(modelstran.GetChild(i).gameObject);
        }
        List<MapT<string, string>> maplist = XMLUtil.ReadGameModel();
        GameObject obj = ResourcesManager.current.getGameObject("UIshow/online/olmodel");
        foreach (MapT<string, string> item in maplist)
        {
            GameObject model = GameObject.Instantiate(obj, modelstran, true);
            // Instantiating with worldPositionStays true adjusts local values under the new
            // parent, so the prefab's local scale is copied back.
            model.transform.localScale = obj.transform.localScale;
            model.GetComponent<Menu.OLModel>().init(item);
        }
    }

    public void DES()
    {
        Destroy(this.gameObject);
    }
}
