/*
 * Drives online play end to end. The game under test (A) is steered through a Driver with clicks,
 * waits, joystick and touch commands, while a Raw connection (B) acts as the second client: it
 * sends pipe-separated server messages and reads what A sends out. Room and Choose build the
 * shared setup in a fixed order: A hosts, creates a room and sits, B joins and sits, A adds a bot,
 * then heroes are locked until olPractice loads. The last two tests need no match. One feeds wire
 * messages straight into a SocketClientMethod. The other catches what a SocketClient sends on a
 * UDP socket bound on loopback. Each test calls Engine.Reset in finally so scene state doesn't
 * carry into the next test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Frame;
using Host;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Raw = Tests.OnlineLobbyTests.Raw;

namespace Tests
{
    public class OnlineMatchTests
    {
        private static void Until(Driver d, Func<bool> cond) => OnlineLobbyTests.Until(d, cond);

        /// <summary>
        /// Turns wire integers back into numbers through inttofloat and prints at most two decimals
        /// with the invariant culture, so the expected strings don't depend on the machine's
        /// decimal separator; a wire value of 100 prints as "1".
        /// </summary>
        private static string Floats(params int[] v) => string.Join(" ", v.Select(i => OLFrameMain.inttofloat(i).ToString("0.##", CultureInfo.InvariantCulture)));

        /// <summary>
        /// Seat JSON for room client0a; the tests pass type 1 for player seats and 2 for the bot
        /// seat.
        /// </summary>
        private static string Seat(int seatno, string id, int type, string hero = "") =>
            JsonConvert.SerializeObject(new RoomSeat { Roomid = "client0a", Seatno = seatno, Id = id, Type = type, Hero = hero });

        // The next message starting with prefix ("command|id|") and holding part (others are skipped), or null.
        private static string Receive(Raw b, string prefix, string part)
        {
            // Only the command word before the first '|' goes to Raw.Receive; the full prefix and
            // the part are checked here, and non-matching messages with the same command are
            // dropped.
            for (string m; (m = b.Receive(prefix.Split('|')[0])) != null;) if (m.StartsWith(prefix) && m.Contains(part)) return m;
            return null;
        }

        /// <summary>
        /// B's own walk sync for client1b: the position goes through floattoint, while walkx is
        /// already in wire units, so -100 walks left and 0 stands still.
        /// </summary>
        private static string Walk(Vector2 at, int walkx) =>
            "personsync|client0a|client1b|" + JsonConvert.SerializeObject(new HeroTB { Id = "client1b", X = OLFrameMain.floattoint(at.x), Y = OLFrameMain.floattoint(at.y), Walkx = walkx, Actiontype = "walk", Actionid = "walk" });

        /// <summary>
        /// Reads the x and y strings of a side's i-th spawn entry through changeStringtoFloat, the
        /// same parser the game uses.
        /// </summary>
        private static Vector2 Spawn(List<MapT<string, string>> side, int i) =>
            new Vector2(FrameMain.changeStringtoFloat(side[i].getValue("x")), FrameMain.changeStringtoFloat(side[i].getValue("y")));

        /// <summary>A hosts and sits on red seat 0, B (raw) joins and sits on blue seat 2, A adds bot1 on red seat 1.</summary>
        private static Raw Room(Driver d)
        {
            d.Execute("click btnolgame");
            d.Wait(0.6f);
            d.Execute("click btnhost");
            // Hosting is done once the local id is client0a and the main model is shown; the room
            // can only be created after that.
            Until(d, () => OLFrameMain.current.Olid == "client0a" && Driver.Find<MainModel>("btnmain(Clone)") != null);
            d.Frames(1);
            d.Execute("click btncreate");
            d.Frames(1);
            d.Execute("click olmodel(Clone)[0]");
            Until(d, () => Driver.Find<Button>("redch/roomseat(Clone)[0]/btnjoin") != null);
            d.Frames(1);
            d.Execute("click redch/roomseat(Clone)[0]/btnjoin");
            // B connects only after A is seated, then joins room client0a and takes seat 2 on its
            // own.
            Raw b = new Raw();
            b.Send("joinroom|client0a|client1b");
            b.Send("setroomseat|client0a|client1b|" + Seat(2, "client1b", 1));
            // The null check covers the time before any seat list has arrived.
            Until(d, () => OLFrameMain.current.Roomseats?.Count == 2);
            // The bot takes red seat 1, which gives the three seats the tests expect.
            d.Execute("click redch/roomseat(Clone)[1]/btnbot");
            Until(d, () => OLFrameMain.current.Roomseats.Count == 3);
            return b;
        }

        /// <summary>A locks yan, B locks lei, the bot gets its hero: both load olPractice.</summary>
        private static void Choose(Driver d, Raw b)
        {
            d.Execute("click btnstart");
            Until(d, () => Driver.Find<Button>("btnlock") != null);
            d.Frames(1);
            d.Execute("click personchoose0");
            d.Execute("click btnlock");
            // B locks lei by resending its seat with the hero filled in; A's game then has a hero
            // on every seat and loads olPractice.
            b.Send("setroomseathero|client0a|client1b|" + Seat(2, "client1b", 1, "lei"));
            Until(d, () => Engine.ActiveScene == "olPractice");
        }

        [Fact]
        public void PlayersChooseTheirHeroesInTheRoomAndTheOwnerStartsTheMatch()
        {
            Driver d = Play.Menu();
            try
            {
                using Raw b = Room(d);
                d.Execute("click btnstart");
                // Starting tells B to open hero choice.
                Assert.Equal("chooseperson|1", b.Receive("chooseperson"));
                Until(d, () => Driver.Find<Button>("btnlock") != null);
                d.Frames(1);
                Assert.Contains("sound: select_music", Play.Lines);
                Assert.Equal(4, Driver.Find<Transform>("chooseview").childCount);
                // One box per seat, red until its hero is chosen; the bot's comes from the owner.
                Func<string> boxes = () => string.Join(",", Driver.Walk().Select(e => e.Value.GetComponent<Image>()).Where(i => i != null && i.name == "personstate(Clone)")
                    .Select(i => i.GetComponentInChildren<Text>().text + (i.color == Color.red ? " red" : " green")));
                // The three boxes start red in seat order; only the bot's turns green without a
                // click, once the owner picks its hero.
                Assert.Equal("client0a red,client1b red,bot1 red", boxes());
                Until(d, () => boxes() == "client0a red,client1b red,bot1 green");
                Assert.Matches("bot1.*Hero.....(yan|lei|shui|ying)", b.Receive("setroomseathero"));
                d.Execute("click personchoose1");
                // Picking a hero previews its large picture and name and plays its voice before
                // anything is locked.
                Assert.Equal("lei_big", Driver.Find<Image>("transelect").sprite.name);
                Assert.Equal("雷遁忍者 迅", Driver.Find<Text>("transelect/Text").text);
                Assert.Equal("sound: lei_voice", Play.Lines.Last());
                d.Execute("click btnlock");
                // Locking turns A's own box green and removes the lock button, so a hero can't be
                // locked twice.
                Until(d, () => boxes() == "client0a green,client1b red,bot1 green");
                Assert.Null(Driver.Find<Button>("btnlock"));
                Assert.Equal("client0a", OLFrameMain.current.Roomseats[0].Id);
                Assert.Equal("lei", OLFrameMain.current.Roomseats[0].Hero);
                // B's lock is the last missing hero, so A's game moves to olPractice and tells B
                // with practiclechange|0.
                b.Send("setroomseathero|client0a|client1b|" + Seat(2, "client1b", 1, "yan"));
                Until(d, () => Engine.ActiveScene == "olPractice");
                Assert.Equal("practiclechange|0", b.Receive("practiclechange"));
            }
            finally
            {
                Engine.Reset();
            }
        }

        [Fact]
        public void BothGamesPlayTheSameMatchThroughTheServer()
        {
            Driver d = Play.Menu();
            try
            {
                using Raw b = Room(d);
                Choose(d, b);
                d.Wait(1.5f);
                // Every seat's hero at its seat's place: A's own under its control (yellow), B's driven from the network.
                Transform a = Driver.Find<Transform>("client0a"), bh = Driver.Find<Transform>("client1b"), bot = Driver.Find<Transform>("bot1");
                Assert.Equal(Spawn(MapSize.current.Redperson, 0), (Vector2)a.position);
                Assert.Equal(Spawn(MapSize.current.Blueperson, 0), (Vector2)bh.position);
                Assert.Equal(new[] { "yan", "lei" }, new[] { a, bh }.Select(t => t.GetComponent<PersonForm.SelfForm>().getpersonName()));
                // A's hero is player-controlled, B's follows network syncs, and the bot runs on
                // A's game.
                Assert.Equal(new[] { Controller.Man, Controller.OLHero, Controller.Bot }, new[] { a, bh, bot }.Select(t => t.GetComponent<Hero.State>().Controller));
                Assert.Equal(Color.yellow, a.Find("hpcanvas/hpslider").GetComponentInChildren<Image>().color);

                // A walks: B is told; B walks: A's copy of B's hero moves.
                d.Execute("joy 1 0 0.5");
                // A joystick x of 1 goes out as Walkx 100, the wire form of 1.
                Assert.NotNull(Receive(b, "personsync|client0a|", "\"Walkx\":100"));
                Vector2 bstart = bh.position;
                b.Send(Walk(bstart, -100));
                // Moving more than one unit left shows that B's walk sync was applied on A's copy.
                Until(d, () => bh.position.x < bstart.x - 1);
                // B's hero steps next to A's, B casts a skill, A attacks it: the owner's game decides the hit and tells both.
                Vector2 next = (Vector2)a.position + new Vector2(1, 0);
                b.Send(Walk(next, 0));
                b.Send("personsync|client0a|client1b|{\"Id\":\"client1b\",\"Actiontype\":\"action\",\"Actionid\":\"skill1\"}");
                // Waiting for the skill to start and then end puts B's hero back in Normal before
                // A attacks.
                Until(d, () => bh.GetComponent<Hero.State>().Nowstate == Nowstate.Skill);
                Until(d, () => bh.GetComponent<Hero.State>().Nowstate == Nowstate.Normal);
                b.Send(Walk(next, 0));
                Hero.Self bself = bh.GetComponent<Hero.Self>();
                float hp = bself.getHp();
                d.Execute("touch Nattack");
                Assert.NotNull(Receive(b, "personsync|client0a|", "\"Actionid\":\"nattack"));
                // The hit is settled on A's game first, then B is told by a personstatesync naming
                // client0a as the attacker.
                Until(d, () => bself.getHp() < hp);
                Assert.NotNull(Receive(b, "personstatesync|client1b|", "\"Actionid\":\"hurtnattack\",\"Transformid\":\"client0a\""));

                // An item bought on B changes B's hero.
                float hpt = bself.getHpT();
                b.Send("personsync|client0a|client1b|{\"Id\":\"client1b\",\"Actiontype\":\"addshop\",\"Actionid\":\"item2\"}");
                // item2 raises maximum health by 1000, the same amount the shop tests check.
                Until(d, () => bself.getHpT() == hpt + 1000);
                Assert.Equal(new[] { "item2" }, bh.GetComponent<Hero.ShopPerson>().Shopbzlist);

                // A's next hit kills B's hero: the owner tells both games, and it comes back at its place.
                d.Wait(1);
                b.Send(Walk(next, 0));
                // Where the message puts it: positions travel in whole hundredths.
                Until(d, () => (Vector2)bh.position == new Vector2(OLFrameMain.inttofloat(OLFrameMain.floattoint(next.x)), OLFrameMain.inttofloat(OLFrameMain.floattoint(next.y))));
                bself.oltb(1, 1, 0, 0); // its health set low through the sync setter
                d.Execute("touch Nattack");
                Until(d, () => bh.GetComponent<Hero.State>().Nowstate == Nowstate.Dead);
                Assert.NotNull(Receive(b, "personstatesync|client1b|", "\"Actionid\":\"destory\""));
                // After dying, B's hero comes back at blue spawn 0 with full health.
                Until(d, () => bh.GetComponent<Hero.State>().Nowstate == Nowstate.Normal);
                Assert.Equal(Spawn(MapSize.current.Blueperson, 0), (Vector2)bh.position);
                Assert.Equal(bself.getHpT(), bself.getHp());

                // The owner starts the first minion wave at 15 s on both games.
                d.Wait(14.5f - Practice.SceneMain.current.getnowtime());
                b.Receive("drain", 100);
                Assert.Null(Driver.Find<Transform>("flog0"));
                Until(d, () => Driver.Find<Transform>("flog0") != null);
                // Starting the wave is also sent to B as a scenesync initflog message.
                Assert.NotNull(Receive(b, "scenesync|", "initflog"));
            }
            finally
            {
                Engine.Reset();
            }
        }

        [Fact]
        public void HeroMovesAndStatesKeepTheirValuesThroughTheMessageFormat()
        {
            Play.Boot().Frames(1);
            try
            {
                SocketClientMethod m = new GameObject("m").AddComponent<SocketClientMethod>();
                HeroTB tb = new HeroTB { Id = "client1b", X = OLFrameMain.floattoint(3.257f), Y = OLFrameMain.floattoint(-1.5f), Walkx = OLFrameMain.floattoint(-0.5f), Walky = 100, Actiontype = "walk", Actionid = "walk" };
                string json = JsonConvert.SerializeObject(tb);
                // The JSON must not hold '|', since the message fields are split on it.
                Assert.DoesNotContain('|', json);
                m.ClientMethod("server1#personsync|client1b|" + json);
                HeroTB got = m.getheromm("client1b").Single();
                // Values are cut, not rounded: 3.257 becomes 3.25, and Walky, set directly to the
                // wire value 100, reads as 1.
                Assert.Equal("3.25 -1.5 -0.5 1", Floats(got.X, got.Y, got.Walkx, got.Walky));
                Assert.Equal("walk", got.Actiontype);
                // A second read is empty, so getheromm hands out each queued sync only once.
                Assert.Empty(m.getheromm("client1b"));

                HeroState st = new HeroState { Id = "client1b", Hp1 = OLFrameMain.floattoint(812.567f), Lv1 = 3, Coin = 150, State = nameof(Nowstate.Hurt), Actionid = "hurtnattack", Transformid = "client0a", SkillId = "nattack", Adhurt = OLFrameMain.floattoint(55.5f), Truehurt = OLFrameMain.floattoint(0.05f) };
                m.ClientMethod("server2#personstatesync|client1b|" + JsonConvert.SerializeObject(st));
                HeroState gs = m.getheromstm("client1b").Single();
                // 812.567 comes back as 812.56, and 0.05 keeps both of its decimals.
                Assert.Equal("812.56 55.5 0.05", Floats(gs.Hp1, gs.Adhurt, gs.Truehurt));
                // Integers and strings pass through unchanged, and State holds the enum name,
                // which parses back to Hurt.
                Assert.Equal(new object[] { 3, 150, Nowstate.Hurt, "hurtnattack", "client0a", "nattack" },
                    new object[] { gs.Lv1, gs.Coin, Enum.Parse<Nowstate>(gs.State), gs.Actionid, gs.Transformid, gs.SkillId });
            }
            finally
            {
                Engine.Reset();
            }
        }

        [Fact]
        public void OnlyTheOwnerStartsTheMatchAndOnlyWhenEverySeatHasAHero()
        {
            Play.Boot().Frames(1);
            using Socket server = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                server.Bind(new IPEndPoint(IPAddress.Loopback, OLStatic.Port));
                // The 300 ms timeout makes received return null when the client has sent nothing.
                server.ReceiveTimeout = 300;
                new GameObject("olgameManager").AddComponent<SocketClient>().ClientConnect("127.0.0.1", OLStatic.Port, m => { });
                Func<string> received = () =>
                {
                    byte[] buf = new byte[4096];
                    try { server.Receive(buf); } catch (SocketException) { return null; }
                    // Each datagram starts with a 4-byte text length; the text is read from byte
                    // 4, and only what follows '#' is kept.
                    return Encoding.UTF8.GetString(buf, 4, BitConverter.ToInt32(buf, 0)).Split('#')[1];
                };
                Assert.Equal("connect", received());
                OLFrameMain.current.GameModelCh = GameModel.ONLine;
                OLFrameMain.current.Room = new Room { Roomid = "client0a" };
                // Sets the local id and a two-seat room, builds the choose panel, and returns each
                // seat's box colour.
                Func<string, string, string, string> boxes = (olid, hero0, hero1) =>
                {
                    OLFrameMain.current.Olid = olid;
                    OLFrameMain.current.Roomseats = new[] { Seat(0, "client0a", 1, hero0), Seat(1, "bot1", 2, hero1) }.Select(JsonConvert.DeserializeObject<RoomSeat>).ToList();
                    ChooseModel cm = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIshow/online/btnchoose")).GetComponent<ChooseModel>();
                    cm.personstateinit();
                    return string.Join(",", cm.tranpersonstate.GetComponentsInChildren<Image>().Select(i => i.color == Color.red ? "red" : "green"));
                };
                // The bot has no hero yet, so its box stays red and nothing is sent.
                Assert.Equal("green,red", boxes("client0a", "yan", ""));
                Assert.Null(received());
                // Every seat has a hero, but the local id isn't the room's id client0a, so the
                // match isn't started.
                Assert.Equal("green,green", boxes("client1b", "yan", "lei"));
                Assert.Null(received());
                Assert.Equal("green,green", boxes("client0a", "yan", "lei"));
                // Only with the local id equal to the room id and every hero set does the game
                // send practiclechange.
                Assert.Equal("practiclechange|client0a|0", received());
            }
            finally
            {
                Engine.Reset();
            }
        }
    }
}
