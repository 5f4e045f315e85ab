/*
 * Plays an offline classic match and tests the shop. Through UI clicks, it buys, refuses an item
 * above the gold or a fifth item, sells, and closes. Directly through ShopPerson.addzbs and
 * removezbs, it checks how item effects stack and undo. Stats turns the affected values into one
 * string, so "before" and "after" can be compared in one assertion. The last step checks that
 * Self.impCoin refuses a spend below zero.
 */
using System.Collections.Generic;
using System.Linq;
using Frame;
using Hero;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        // An offline classic match (start gold 1500) with the player's hero in place.
        private static Driver Match()
        {
            Driver d = Play.Menu();
            d.Execute("click model(Clone)[0]");
            d.Wait(1);
            d.Execute("click start");
            d.Wait(3);
            return d;
        }

        private static void Click(Driver d, string name)
        {
            // An empty reply means the driver found and clicked the control; the extra frame lets
            // the UI update before the next check.
            Assert.Equal("", d.Execute("click " + name));
            d.Frames(1);
        }

        [Fact]
        public void ShopOpensBuysSellsAndCloses()
        {
            Driver d = Match();
            Transform player = FrameMain.current.PlayerTrans;
            Self self = player.GetComponent<Self>();
            ShopPerson held = player.GetComponent<ShopPerson>();
            float speed = self.getspeed(), hpt = self.getHpT();
            // The TSS button is taken before the shop opens, so its active state can be checked as
            // items come and go.
            GameObject tss = ETCInput.GetControlButton("TSS").gameObject;
            Click(d, "showshopbtn");
            // Opening the shop hides the attack button until the shop is closed.
            Assert.Null(Driver.Find<ETCButton>("Nattack"));
            string shown = d.Execute("show");
            Assert.Contains("text Canvas/shopmain/showmm: 当前金币数\\n1500", shown);
            Assert.Contains("btnshs(Clone)[0] \"疾风之靴\" [shop_item1]", shown);
            // item6 (1800) is above the gold: refused.
            Click(d, "btnshs(Clone)[5]");
            Assert.Equal("购买价格:1800", Driver.Find<UnityEngine.UI.Text>("shoptitlejj(Clone)/price").text);
            Click(d, "btnbuy");
            Assert.Equal(1500, self.getCoin());
            Assert.Empty(held.Shopbzlist);
            // item16 then item1: speed from both, the TSS button comes with item16.
            Click(d, "btnshs(Clone)[15]");
            Click(d, "btnbuy");
            Click(d, "btnshs(Clone)[0]");
            Click(d, "btnbuy");
            // item16 and item1 cost 1250 together: 1500 - 1250 = 250.
            Assert.Equal(250, self.getCoin());
            Assert.Equal(speed + 0.6f, self.getspeed(), 3);
            Assert.True(tss.activeSelf);
            // With more gold: item2 raises the maximum health, then a fifth item is refused.
            player.GetComponent<InSideEntrust>().ASImpCoin(2000);
            Click(d, "btnshs(Clone)[1]");
            Click(d, "btnbuy");
            Assert.Equal(hpt + 1000, self.getHpT());
            Click(d, "btnshs(Clone)[7]");
            Click(d, "btnbuy");
            Assert.Equal(new List<string> { "item16", "item1", "item2", "item8" }, held.Shopbzlist);
            Click(d, "btnshs(Clone)[12]");
            Click(d, "btnbuy");
            // The fifth buy is refused, and no gold is taken.
            Assert.Equal(4, held.Shopbzlist.Count);
            Assert.Equal(1150, self.getCoin());
            d.Wait(0.3f);
            shown = d.Execute("show");
            Assert.Contains("text Canvas/shopmain/showmm: 当前金币数\\n1150", shown);
            Assert.Contains("btnbodys(Clone)[0] \"\" [shop_item16]", shown);
            // Selling item2 and item16 gives their sell prices back and takes their effects away.
            Click(d, "btnbodys(Clone)[2]");
            Assert.Equal("出售价格:480", Driver.Find<UnityEngine.UI.Text>("shoptitlejj(Clone)/price").text);
            Click(d, "btnsell");
            Click(d, "btnbodys(Clone)[0]");
            Click(d, "btnsell");
            // Selling item2 (slot 2) gives 480 and item16 (slot 0) gives 600; the other slots move
            // up.
            Assert.Equal(1150 + 480 + 600, self.getCoin());
            Assert.Equal(new List<string> { "item1", "item8" }, held.Shopbzlist);
            Assert.Equal(hpt + 400, self.getHpT());
            // Of the +0.6 speed, item1 keeps +0.2 after item16's +0.4 is gone; the +400 health
            // left is not item2's.
            Assert.Equal(speed + 0.2f, self.getspeed(), 3);
            Click(d, "shotexitbtn");
            Assert.Null(Driver.Find<Transform>("shopmain"));
            Assert.NotNull(Driver.Find<ETCButton>("Nattack"));
            Assert.False(tss.activeSelf);
        }

        // The stats the items change, to three decimals.
        private static string Stats(Self s, CDTime cd)
        {
            // Rounding to three decimals hides float noise, and adding 0 turns a -0 into 0, so a
            // value undone back to zero prints the same as before.
            return string.Join(" ", new[] { s.getspeed(), s.getHpT(), s.getAD(), s.getAP(), s.Nattackignore, s.Apignore, s.Nattacktruehurt,
                s.Nattackmore, s.Nattackrecover, s.Aprecover, s.ExLvcs, s.Recoverymore, cd.getcdLose() }.Select(v => (System.Math.Round(v, 3) + 0).ToString()));
        }

        [Fact]
        public void ShopPersonStacksOnlyRepeatablePartsUndoesOnSaleAndHoldsFour()
        {
            Match();
            Transform player = FrameMain.current.PlayerTrans;
            Self self = player.GetComponent<Self>();
            ShopPerson shop = player.GetComponent<ShopPerson>();
            string before = Stats(self, player.GetComponent<CDTime>());
            float speed = self.getspeed();
            // Two item1: armour ignore twice, the speed once; it goes with the last copy.
            shop.addzbs("item1");
            shop.addzbs("item1");
            // item1's armour ignore of 0.15 stacks per copy, but its speed bonus counts once.
            Assert.Equal(0.3f, self.Nattackignore, 3);
            Assert.Equal(speed + 0.2f, self.getspeed(), 3);
            shop.removezbs("item1");
            Assert.Equal(0.15f, self.Nattackignore, 3);
            // The speed bonus stays while any copy of item1 is held.
            Assert.Equal(speed + 0.2f, self.getspeed(), 3);
            shop.removezbs("item1");
            Assert.Equal(before, Stats(self, player.GetComponent<CDTime>()));
            // Every item bought then sold leaves the stats as they were.
            for (int i = 1; i <= 16; i++)
            {
                shop.addzbs("item" + i);
                shop.removezbs("item" + i);
                // All 16 items, bought then sold one at a time, leave every stat as it was.
                Assert.Equal(before, Stats(self, player.GetComponent<CDTime>()));
            }
            // Four items at most.
            for (int i = 1; i <= 4; i++) Assert.True(shop.addzbs("item" + i));
            // addzbs returns false when the bag already holds four items, and the item isn't
            // added.
            Assert.False(shop.addzbs("item5"));
            Assert.Equal(4, shop.Shopbzlist.Count);
            // A spend below zero is refused whole.
            int coin = self.getCoin();
            self.impCoin(-coin - 1);
            // A spend one more than the gold held is refused whole, with nothing taken; spending
            // exactly all of it leaves 0.
            Assert.Equal(coin, self.getCoin());
            self.impCoin(-coin);
            Assert.Equal(0, self.getCoin());
        }
    }
}
