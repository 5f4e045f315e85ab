/*
 * Runs the in-match shop panel. Start hides the panel, wires the open and close buttons, loads
 * item definitions from XML into a lookup by id and an ordered list, builds one list button per
 * item, and clears the title and body panels. Opening the panel hides the controller panel, fills
 * the body panel with the items whose ids are in the player's ShopPerson.Shopbzlist, and refreshes
 * the coin text every 0.2 seconds until the panel is closed. ShowTitle, ShowTitle2 and CloseTitle
 * let shop buttons show one item's detail in the title panel or clear it.
 */
using Entity;
using Frame;
using Model;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class ShopManager : MonoBehaviour {
    public Transform showshopbtn;
    public Transform shopmain;
    public Transform shotexitbtn;
    public Transform shoplistmain;
    public Transform shoptitlemain;
    public Transform shopbodymain;
    public Transform controllermain;
    public Transform showmm;

    /// <summary>
    /// Both collections hold the same Shop objects: the map serves lookups by id and the list keeps
    /// XML order for the item buttons.
    /// </summary>
    private MapT<string, Entity.Shop> shopmapt;
    private List<Entity.Shop> shoplist;
    public List<Entity.Shop> Shoplist { get => shoplist; }
    public MapT<string, Entity.Shop> Shopmapt { get => shopmapt; }

    public static ShopManager current = null;

    /// <summary>
    /// Works only after Start has run readxml, because shopmapt is created there.
    /// </summary>
    public Entity.Shop getshop(string id)
    {
        return shopmapt.getValue(id);
    }

    private void Awake()
    {
        current = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        shopmain.gameObject.SetActive(false);
        showshopbtn.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(showshopevent);
        shotexitbtn.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(closeshopevent);
        // readxml must run before initshoplist, which builds its buttons from shoplist.
        readxml();
        initshoplist();
        // Destroy takes effect at the end of the frame, so childCount stays fixed while these
        // loops remove every existing child.
        for (int i = 0; i < shoptitlemain.childCount; i++)
        {
            Destroy(shoptitlemain.GetChild(i).gameObject);
        }
        for (int i = 0; i < shopbodymain.childCount; i++)
        {
            Destroy(shopbodymain.GetChild(i).gameObject);
        }
    }

    private void showshopevent()
    {
        // Opening an already open panel does nothing, so the sound, body rebuild and coin refresh
        // are not started again.
        if (shopmain.gameObject.active) { return; }
        AudioEffect.current.playmenueffec(MenuEffect.cancel);
        shopmain.gameObject.SetActive(true);
        controllermain.gameObject.SetActive(false);
        // The coin text is filled at once here because the first showcoin refresh only runs 0.2
        // seconds later.
        showmm.GetComponent<UnityEngine.UI.Text>().text = "当前金币数\n" + FrameMain.current.PlayerTrans.GetComponent<Hero.Self>().getCoin();
        Showbodys();
        this.InvokeRepeating("showcoin",0.2f,0.2f);
    }

    private void showcoin()
    {
        showmm.GetComponent<UnityEngine.UI.Text>().text = "当前金币数\n" + FrameMain.current.PlayerTrans.GetComponent<Hero.Self>().getCoin();
    }

    private void closeshopevent()
    {
        if (!shopmain.gameObject.active) { return; }
        AudioEffect.current.playmenueffec(MenuEffect.cancel);
        shopmain.gameObject.SetActive(false);
        controllermain.gameObject.SetActive(true);
        // Stops the coin refresh started in showshopevent, which would otherwise keep running
        // while the panel is hidden.
        this.CancelInvoke("showcoin");
    }

    private void readxml()
    {
        shopmapt = new MapT<string, Entity.Shop>();
        shoplist = new List<Entity.Shop>();
        List<MapT<string, string>> mapT = XMLUtil.readxmlshop();
        if (mapT != null && mapT.Count > 0)
        {
            foreach (MapT<string, string> item in mapT)
            {
                string id = item.getValue("id");
                string name = item.getValue("name");
                string pic = item.getValue("pic");
                // Buy and sell prices are read as integers, while name, pic and value stay as
                // text.
                int buy = FrameMain.changeStringtoInt(item.getValue("buy"));
                int sell = FrameMain.changeStringtoInt(item.getValue("sell"));
                string value = item.getValue("value");
                Entity.Shop shop = new Entity.Shop(id, pic, buy, sell, name, value);
                shopmapt.put(id, shop);
                shoplist.Add(shop);
            }
        }

    }

    /// <summary>
    /// 初始化商店列表
    /// </summary>
    private void initshoplist()
    {
        for (int i = 0; i < shoplistmain.childCount; i++)
        {
            Destroy(shoplistmain.GetChild(i).gameObject);
        }
        GameObject game = ResourcesManager.current.getGameObject("UIshow/Shop/btnshs");
        if (shoplist != null && shoplist.Count > 0)
        {
            foreach (Entity.Shop item in shoplist)
            {
                // Parenting with worldPositionStays true lets Unity adjust the scale, so unit
                // scale is set again to keep the button at its prefab size inside the list.
                GameObject gameittem = Instantiate(game, shoplistmain, true);
                gameittem.GetComponent<Shop.btnShop>().init(item);
                gameittem.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// 商品标题
    /// </summary>
    /// <param name="id"></param>
    public void ShowTitle(string id)
    {
        for (int i = 0; i < shoptitlemain.childCount; i++)
        {
            Destroy(shoptitlemain.GetChild(i).gameObject);
        }
        Entity.Shop shop = shopmapt.getValue(id);
        GameObject game = ResourcesManager.current.getGameObject("UIshow/Shop/shoptitlejj");
        GameObject gameitte = Instantiate(game, shoptitlemain, true);
        gameitte.transform.localScale = new Vector3(1f, 1f, 1f);
        gameitte.transform.localPosition = Vector3.zero;
        // Clearing the panel first keeps only one title at a time. ShowTitle2 differs only by
        // calling init2 instead of init.
        gameitte.GetComponent<Shop.btnPersonTitle>().init(shop);
    }

    /// <summary>
    /// 清空标题
    /// </summary>
    public void CloseTitle()
    {
        for (int i = 0; i < shoptitlemain.childCount; i++)
        {
            Destroy(shoptitlemain.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 商品标题2
    /// </summary>
    /// <param name="id"></param>
    public void ShowTitle2(string id)
    {
        for (int i = 0; i < shoptitlemain.childCount; i++)
        {
            Destroy(shoptitlemain.GetChild(i).gameObject);
        }
        Entity.Shop shop = shopmapt.getValue(id);
        GameObject game = ResourcesManager.current.getGameObject("UIshow/Shop/shoptitlejj");
        GameObject gameitte = Instantiate(game, shoptitlemain, true);
        gameitte.transform.localScale = new Vector3(1f, 1f, 1f);
        gameitte.transform.localPosition = Vector3.zero;
        gameitte.GetComponent<Shop.btnPersonTitle>().init2(shop);
    }

    /// <summary>
    /// 商店英雄
    /// </summary>
    public void Showbodys()
    {
        for (int i = 0; i < shopbodymain.childCount; i++)
        {
            Destroy(shopbodymain.GetChild(i).gameObject);
        }
        // Each held id is looked up in shopmapt, and the panel is rebuilt from scratch every time
        // the shop opens.
        List<string> list = FrameMain.current.PlayerTrans.GetComponent<Hero.ShopPerson>().Shopbzlist;
        GameObject game = ResourcesManager.current.getGameObject("UIshow/Shop/btnbodys");
        for (int i = 0; i < list.Count; i++)
        {
            Entity.Shop shop = shopmapt.getValue(list[i]);
            GameObject gameitem = Instantiate(game, shopbodymain, true);
            gameitem.transform.localScale = new Vector3(1f, 1f, 1f);
            gameitem.transform.localPosition = Vector3.zero;
            gameitem.GetComponent<Shop.btnShopbody>().init(shop);
        }
    }
}
