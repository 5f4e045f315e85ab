using UnityEngine;
using UnityEngine.UI;
using Frame;

namespace Entity
{
    /// <summary>
    /// 商店物品: one row of xml/shopmm. Value is the item's description text. The UI scripts of the
    /// shop prefabs are nested here, so ShopManager reaches them as Shop.btnShop and so on.
    /// </summary>
    public class Shop
    {
        private string id;
        private string pic;
        private int buy;
        private int sell;
        private string name;
        private string value;

        public Shop(string id, string pic, int buy, int sell, string name, string value)
        {
            this.id = id;
            this.pic = pic;
            this.buy = buy;
            this.sell = sell;
            this.name = name;
            this.value = value;
        }

        public string Id { get { return id; } }
        public string Pic { get { return pic; } }
        public int Buy { get { return buy; } }
        public int Sell { get { return sell; } }
        public string Name { get { return name; } }
        public string Value { get { return value; } }

        /// <summary>
        /// 商品列表按钮 (prefab UIshow/Shop/btnshs): a Button whose Image shows the item's picture,
        /// with child "name" (Text). A click opens the item's buy panel.
        /// </summary>
        public class btnShop : MonoBehaviour
        {
            private Shop shop;

            public void init(Shop shop)
            {
                this.shop = shop;
                GetComponent<Image>().sprite = FileReadManager.readPicfile(shop.Pic);
                transform.Find("name").GetComponent<Text>().text = shop.Name;
                GetComponent<Button>().onClick.AddListener(btnshowtitle);
            }

            private void btnshowtitle()
            {
                ShopManager.current.ShowTitle(shop.Id);
            }
        }

        /// <summary>
        /// 商品标题 (prefab UIshow/Shop/shoptitlejj): children "pic" (Image), "name", "text" and
        /// "price" (Text), and the Buttons "btnbuy" and "btnsell". init is the buy panel, init2 the
        /// sell panel of an item the player holds.
        /// </summary>
        public class btnPersonTitle : MonoBehaviour
        {
            private Shop shop;

            public void init(Shop shop)
            {
                show(shop, true);
                transform.Find("price").GetComponent<Text>().text = "购买价格:" + shop.Buy;
            }

            public void init2(Shop shop)
            {
                show(shop, false);
                transform.Find("price").GetComponent<Text>().text = "出售价格:" + shop.Sell;
            }

            private void show(Shop shop, bool buy)
            {
                this.shop = shop;
                transform.Find("pic").GetComponent<Image>().sprite = FileReadManager.readPicfile(shop.Pic);
                transform.Find("name").GetComponent<Text>().text = shop.Name;
                transform.Find("text").GetComponent<Text>().text = shop.Value;
                Transform btnbuy = transform.Find("btnbuy");
                Transform btnsell = transform.Find("btnsell");
                btnbuy.gameObject.SetActive(buy);
                btnsell.gameObject.SetActive(!buy);
                if (buy)
                {
                    btnbuy.GetComponent<Button>().onClick.AddListener(btnbuyaction);
                }
                else
                {
                    btnsell.GetComponent<Button>().onClick.AddListener(btnsellaction);
                }
            }

            /// <summary>
            /// Buys as BotNormal does: the gold must cover the price and ShopPerson.addzbs must take
            /// the item (fewer than four held); only then is the price taken.
            /// </summary>
            private void btnbuyaction()
            {
                Transform player = FrameMain.current.PlayerTrans;
                if (player.GetComponent<Hero.Self>().getCoin() < shop.Buy)
                {
                    return;
                }
                if (player.GetComponent<Hero.ShopPerson>().addzbs(shop.Id))
                {
                    player.GetComponent<Hero.InSideEntrust>().ASImpCoin(-1 * shop.Buy);
                    ShopManager.current.Showbodys();
                }
            }

            /// <summary>
            /// Sells one copy for the sell price and closes the panel, as the item may be gone.
            /// </summary>
            private void btnsellaction()
            {
                Transform player = FrameMain.current.PlayerTrans;
                player.GetComponent<Hero.ShopPerson>().removezbs(shop.Id);
                player.GetComponent<Hero.InSideEntrust>().ASImpCoin(shop.Sell);
                ShopManager.current.Showbodys();
                ShopManager.current.CloseTitle();
            }
        }

        /// <summary>
        /// 已有装备 (prefab UIshow/Shop/btnbodys): a Button whose Image shows the item's picture. A
        /// click opens the item's sell panel.
        /// </summary>
        public class btnShopbody : MonoBehaviour
        {
            private Shop shop;

            public void init(Shop shop)
            {
                this.shop = shop;
                GetComponent<Image>().sprite = FileReadManager.readPicfile(shop.Pic);
                GetComponent<Button>().onClick.AddListener(btnshowtitle2);
            }

            private void btnshowtitle2()
            {
                ShopManager.current.ShowTitle2(shop.Id);
            }
        }
    }
}
