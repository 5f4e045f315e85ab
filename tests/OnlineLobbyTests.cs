/*
 * Tests for the online lobby, played against a live UDP host on loopback. Raw acts as an extra
 * client. It opens with a connect datagram, then sends each message as a 4-byte length followed by
 * the UTF-8 text "id|counter#command|args", and it reads replies by their command. Until steps
 * frames while replies arrive on the socket threads. The two tests that open real sockets call
 * Engine.Reset in finally, so the next test can bind the same port. The remaining tests feed
 * SocketClientMethod by hand, open a room panel before its room exists, or check the framing and
 * hundredths helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Host;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class OnlineLobbyTests
    {
        /// <summary>A second player on loopback speaking the game's datagrams: length, then "id|counter#command|args".</summary>
        internal sealed class Raw : IDisposable
        {
            /// <summary>
            /// Connecting the UDP socket fixes its remote endpoint, so Send and Receive need no
            /// address and only take datagrams from the game's port.
            /// </summary>
            private readonly Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            /// <summary>
            /// Per-client message counter placed between the id and the '#'; each Send uses it
            /// once.
            /// </summary>
            private int n;
            public string Id;

            /// <summary>
            /// No id exists yet, so the connect request is tagged with the current ticks; the reply
            /// "connect|&lt;id&gt;" supplies Id. If no reply comes within 3 s, Receive returns null
            /// and the Split throws, failing the test.
            /// </summary>
            public Raw()
            {
                s.Connect(new IPEndPoint(IPAddress.Loopback, OLStatic.Port));
                s.Send(OLFrameMain.GetDataBytesWithLengthInfo(DateTime.Now.Ticks + "#connect"));
                Id = Receive("connect").Split('|')[1];
            }

            /// <summary>
            /// Post-increment, so the first message after connecting carries counter 0.
            /// </summary>
            public void Send(string msg) => s.Send(OLFrameMain.GetDataBytesWithLengthInfo(Id + "|" + n++ + "#" + msg));

            /// <summary>The next reply "command|..." (others are skipped), or null after the timeout.</summary>
            public string Receive(string command, int ms = 3000)
            {
                // One deadline covers the whole call, so skipped replies count against the same
                // timeout.
                DateTime end = DateTime.Now.AddMilliseconds(ms);
                byte[] buf = new byte[4096];
                while (DateTime.Now < end)
                {
                    // The socket timeout is set to the time left, at least 1 ms, because a
                    // ReceiveTimeout of 0 would block forever.
                    s.ReceiveTimeout = Math.Max(1, (int)(end - DateTime.Now).TotalMilliseconds);
                    try
                    {
                        s.Receive(buf);
                    }
                    catch (SocketException)
                    {
                        // A timed-out receive throws; the loop then ends once the deadline has
                        // passed.
                        continue;
                    }
                    // The prefix gives the payload length in bytes, so trailing buffer bytes are
                    // ignored; the sender part before '#' is dropped, e.g.
                    // "server3#findroom|client2c" becomes "findroom|client2c".
                    string body = Encoding.UTF8.GetString(buf, 4, BitConverter.ToInt32(buf, 0)).Split('#')[1];
                    // Replies with other commands are thrown away here and cannot be received
                    // later.
                    if (body.Split('|')[0] == command) return body;
                }
                return null;
            }

            public void Dispose() => s.Close();
        }

        // Frames until the condition holds (the replies come on the socket threads), at most about 5 s.
        internal static void Until(Driver d, Func<bool> cond)
        {
            // At most 500 rounds of one frame plus a 10 ms sleep, about 5 s; the final Assert
            // fails the test if the condition never held.
            for (int i = 0; i < 500 && !cond(); i++)
            {
                d.Frames(1);
                Thread.Sleep(10);
            }
            Assert.True(cond());
        }

        /// <summary>
        /// An empty seat shows "id" in its txtid text, which the tests use to see a seat freed.
        /// </summary>
        private static string Seat(string side, int i) => Driver.Find<Text>(side + "/roomseat(Clone)[" + i + "]/txtid").text;

        /// <summary>
        /// Seat payload for the host's room client0a; Type is 1 for a player and 2 for a bot here.
        /// </summary>
        private static string Seatjson(int seatno, string id, int type) =>
            JsonConvert.SerializeObject(new RoomSeat { Roomid = "client0a", Seatno = seatno, Id = id, Type = type });

        [Fact]
        public void HostListsRoomsOwnsARoomWhereAPlayerSitsAndBotsComeAndGo()
        {
            Driver d = Play.Menu();
            try
            {
                d.Execute("click btnolgame");
                d.Wait(0.6f);
                Assert.Equal("olConnect", Engine.ActiveScene);
                Assert.Equal("sound: menu_music", Play.Lines.Last());
                d.Execute("click btnhost");
                // The host takes the first id, client0a, so the two Raw clients then get client1b
                // and client2c.
                Until(d, () => OLFrameMain.current.Olid == "client0a" && Engine.ActiveScene == "olMenu");
                using Raw b = new Raw(), c = new Raw();
                Assert.Equal(new[] { "client1b", "client2c" }, new[] { b.Id, c.Id });

                // Two open rooms are two entries; an owner leaving removes its room.
                b.Send("createroom|client1b|{}|4");
                c.Send("createroom|client2c|{}|4");
                Func<string> titles = () => string.Join(",", Driver.Walk().Select(e => e.Value.GetComponent<RoomListModel>()).Where(r => r != null).Select(r => r.title.text));
                // Titles are joined in list order, so this also checks that the rooms are listed
                // in creation order.
                Until(d, () => titles() == "client1b的房间,client2c的房间");
                b.Send("leftroom|client1b|client1b");
                Until(d, () => titles() == "client2c的房间");

                d.Execute("click btncreate");
                d.Frames(1);
                d.Execute("click olmodel(Clone)[0]");
                Until(d, () => Driver.Find<RoomModel>("btnroom(Clone)") != null);
                d.Frames(2);
                RoomModel room = RoomModel.current;
                Assert.Equal("mode_classic", room.modelpic.sprite.name);
                Assert.Equal("经典模式 2V2", room.modelmsg.text);
                Assert.Equal(new[] { 2, 2 }, new[] { room.redch.childCount, room.bluech.childCount });
                Assert.True(room.btnstart.gameObject.activeSelf);
                b.Send("findroom|1");
                // The host's own room now appears after client2c's, and the closed room of
                // client1b is gone.
                Assert.Equal("findroom|client2c,client0a", b.Receive("findroom"));

                b.Send("joinroom|client0a|client1b");
                Assert.Contains("level_classic", b.Receive("joinroom"));
                b.Send("setroomseat|client0a|client1b|" + Seatjson(2, "client1b", 1));
                Assert.Contains("client1b", b.Receive("setroomseat"));
                Until(d, () => Seat("bluech", 0) == "client1b");

                d.Execute("click redch/roomseat(Clone)[1]/btnbot");
                Until(d, () => Seat("redch", 1) == "bot1");
                Assert.Contains("bot1", b.Receive("setroomseat"));
                d.Frames(1);
                d.Execute("click btnbotclose");
                Until(d, () => Seat("redch", 1) == "id");
                // After the bot is closed, the next seat broadcast no longer lists it.
                Assert.DoesNotContain("bot1", b.Receive("setroomseat"));

                b.Send("leftroom|client0a|client1b");
                Assert.Equal("leftroom|1", b.Receive("leftroom"));
                Until(d, () => Seat("bluech", 0) == "id");
                d.Execute("click btnexit");
                Until(d, () => Driver.Find<MainModel>("btnmain(Clone)") != null);
                b.Send("findroom|1");
                Assert.Equal("findroom|client2c", b.Receive("findroom"));

                d.Execute("click btnclose");
                d.Wait(0.6f);
                Assert.Equal("Menu", Engine.ActiveScene);
                // Leaving the online menu must also tear down the client socket.
                Assert.True(SocketClient.instance == null);
            }
            finally
            {
                Engine.Reset();
            }
        }

        [Fact]
        public void ServerRefusesAFullRoomAddsAndRemovesBotsAndDropsTheRoomWhenItsOwnerLeaves()
        {
            Play.Boot().Frames(1);
            try
            {
                // A bare server with a no-op message callback; rooms here have 2 seats.
                new GameObject("olgameManager").AddComponent<SocketServer>().ServerInit(OLStatic.Port, m => { });
                using Raw r1 = new Raw(), r2 = new Raw(), r3 = new Raw();
                r1.Send("createroom|client0a|{}|2");
                Assert.Equal("createroom|client0a", r1.Receive("createroom"));
                r1.Send("joinroom|client0a|client0a");
                Assert.Equal("joinroom|client0a|{}", r1.Receive("joinroom"));

                r1.Send("addbotroom|client0a|bot1|" + Seatjson(1, "bot1", 2));
                Assert.Contains("bot1", r1.Receive("setroomseat"));
                r2.Send("findroom|1");
                // Owner plus bot fill the 2-seat room, so it is not listed and a join gets no
                // reply within 300 ms.
                Assert.Equal("findroom|", r2.Receive("findroom"));
                r2.Send("joinroom|client0a|client1b");
                Assert.Null(r2.Receive("joinroom", 300));

                r1.Send("removebotroom|client0a|bot1");
                Assert.Equal("setroomseat|[]", r1.Receive("setroomseat"));
                r2.Send("joinroom|client0a|client1b");
                Assert.Equal("joinroom|client0a|{}", r2.Receive("joinroom"));

                r1.Send("leftroom|client0a|client0a");
                Assert.Equal("leftroom|1", r1.Receive("leftroom"));
                // When the owner leaves, every occupant is told and the room disappears from
                // findroom.
                Assert.Equal("leftroom|1", r2.Receive("leftroom"));
                r3.Send("findroom|1");
                Assert.Equal("findroom|", r3.Receive("findroom"));
            }
            finally
            {
                Engine.Reset();
            }
        }

        [Fact]
        public void ClientDropsADatagramWhoseIdItHasSeen()
        {
            Play.Boot().Frames(1);
            SocketClientMethod m = new GameObject("m").AddComponent<SocketClientMethod>();
            // The second datagram repeats the id server7, so it is dropped, a line is logged, and
            // Rooms keeps "a".
            m.ClientMethod("server7#findroom|a");
            m.ClientMethod("server7#findroom|b");
            Assert.Equal("a", OLFrameMain.current.Rooms);
            Assert.Contains("客户端存在server7", Play.Lines);
            m.ClientMethod("server8#findroom|b");
            Assert.Equal("b", OLFrameMain.current.Rooms);
        }

        [Fact]
        public void ClientJoiningItsOwnRoomWithNoRoomStoredTakesTheRoomFromTheReply()
        {
            Play.Boot().Frames(1);
            SocketClientMethod m = new GameObject("m").AddComponent<SocketClientMethod>();
            OLFrameMain.current.Olid = "client0a";
            // The client has no Room stored yet, so it takes the room from the reply, which also
            // sets the frame's game model.
            m.ClientMethod("server1#joinroom|client0a|" + JsonConvert.SerializeObject(new Room { Roomid = "client0a", Modelname = "level_brawl", Type = 1 }));
            Assert.Equal("client0a", OLFrameMain.current.Room.Roomid);
            Assert.Equal("level_brawl", Frame.FrameMain.current.GameModel);
        }

        [Fact]
        public void RoomPanelOpenedBeforeItsRoomIsSetFillsInOnceItIs()
        {
            Driver d = Play.Boot();
            d.Frames(1);
            OLFrameMain.current.GameModelCh = GameModel.ONLine;
            RoomModel room = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIshow/online/btnroom")).GetComponent<RoomModel>();
            d.Frames(1);
            // setroommessage runs before Room is set; the panel must fill in on a later frame once
            // it is assigned.
            room.setroommessage();
            OLFrameMain.current.Room = new Room { Roomid = "client0a", Modelname = "level_classic", Length = 4 };
            d.Wait(0.2f);
            Assert.Equal("经典模式 2V2", room.modelmsg.text);
            Assert.Equal(new[] { 2, 2 }, new[] { room.redch.childCount, room.bluech.childCount });
        }

        [Fact]
        public void FrameIsLengthThenUtf8AndPositionsAreHundredths()
        {
            // Two CJK characters take 3 UTF-8 bytes each, plus 2 for "|1": a length prefix of 8.
            byte[] frame = OLFrameMain.GetDataBytesWithLengthInfo("房间|1");
            Assert.Equal(8, BitConverter.ToInt32(frame, 0));
            Assert.Equal("房间|1", Encoding.UTF8.GetString(frame, 4, frame.Length - 4));
            // Positions are sent as hundredths cut toward zero: 1.999 gives 199, and -0.015 (-1.5
            // hundredths) gives -1.
            Assert.Equal(199, OLFrameMain.floattoint(1.999f));
            Assert.Equal(-1, OLFrameMain.floattoint(-0.015f));
            // Decoding divides by 100, so 199 comes back as 1.99.
            Assert.Equal(1.99f, OLFrameMain.inttofloat(199), 4);
        }
    }
}
