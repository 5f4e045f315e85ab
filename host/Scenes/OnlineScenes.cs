// Stand-in for the editor-made scenes and prefabs (not the game's own files): built in code for the engine stand-in.
using Menu;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The online scenes olConnect, olMenu and olPractice (the Practice scene's objects) with the prefabs they load (UIshow/online/...).</summary>
    public static class OnlineScenes
    {
        public static void Register()
        {
            Engine.RegisterScene("olConnect", () =>
            {
                Ui.MainCamera();
                Transform canvas = Ui.Canvas();
                OLMenuMain main = new GameObject("OLMenuMain").AddComponent<OLMenuMain>();
                main.btnexit = Ui.Button(canvas, "btnexit", "返回");
                main.leftmenu = Ui.Obj(canvas, "leftmenu").transform;
                main.btnhost = Ui.Button(main.leftmenu, "btnhost", "创建主机");
                main.btnclent = Ui.Button(main.leftmenu, "btnclent", "加入主机");
                main.btnserver = Ui.Button(main.leftmenu, "btnserver", "开启服务器");
                main.modleparent = Ui.Obj(canvas, "modleparent").transform;
            });
            // The scene's own btnclose (back to Menu) comes before the panels, so "click btnclose" finds it.
            Engine.RegisterScene("olMenu", () =>
            {
                Ui.MainCamera();
                Transform canvas = Ui.Canvas();
                OLMenuRoom room = new GameObject("OLMenuRoom").AddComponent<OLMenuRoom>();
                room.btnclose = Ui.Button(canvas, "btnclose", "返回");
                room.btnchose = Ui.Obj(canvas, "btnchose").transform;
            });
            // The online match has the same objects as the offline one.
            Engine.RegisterScene("olPractice", PracticeScene.Build);

            Engine.BeginAssets();
            // The server and the client on one object; SocketClient keeps it across scenes and adds its two helpers.
            GameObject manager = new GameObject("olgameManager");
            manager.AddComponent<SocketServer>();
            manager.AddComponent<SocketClient>();
            Resources.Register("UIshow/online/olgameManager", manager);

            GameObject server = new GameObject("btnServer");
            server.AddComponent<ServerModel>().btnclose = Ui.Button(server.transform, "btnclose", "关闭服务器");
            Resources.Register("UIshow/online/btnServer", server);

            // The client panel: an address (port 7778), or an address and a port.
            GameObject client = new GameObject("btnclient");
            ClientModel cm = client.AddComponent<ClientModel>();
            cm.connecttran = Ui.Obj(client.transform, "connecttran").transform;
            cm.inputipjy = Ui.Input(cm.connecttran, "inputipjy");
            cm.btnjyconnect = Ui.Button(cm.connecttran, "btnjyconnect", "连接");
            cm.inputgyip = Ui.Input(cm.connecttran, "inputgyip");
            cm.inputgyport = Ui.Input(cm.connecttran, "inputgyport");
            cm.btngyconnect = Ui.Button(cm.connecttran, "btngyconnect", "端口连接");
            cm.btndisconnect = Ui.Button(client.transform, "btndisconnect", "断开");
            Resources.Register("UIshow/online/btnclient", client);

            GameObject btnmain = new GameObject("btnmain");
            MainModel mm = btnmain.AddComponent<MainModel>();
            mm.btnclose = Ui.Button(btnmain.transform, "btnclose", "断开");
            mm.btncreate = Ui.Button(btnmain.transform, "btncreate", "创建房间");
            mm.roomlists = Ui.Obj(btnmain.transform, "roomlists").transform;
            Resources.Register("UIshow/online/btnmain", btnmain);

            GameObject create = new GameObject("createroom");
            CreateRoomModel crm = create.AddComponent<CreateRoomModel>();
            crm.btnclose = Ui.Button(create.transform, "btnclose", "关闭");
            crm.modelstran = Ui.Obj(create.transform, "modelstran").transform;
            Resources.Register("UIshow/online/createroom", create);

            // One mode button: its Image shows the mode picture, titleshow its name.
            GameObject olmodel = new GameObject("olmodel");
            olmodel.AddComponent<Image>();
            OLModel om = olmodel.AddComponent<OLModel>();
            om.btnon = olmodel.AddComponent<Button>();
            om.titleshow = Ui.Text(olmodel.transform, "titleshow");
            Resources.Register("UIshow/online/olmodel", olmodel);

            GameObject roomlist = new GameObject("roomlist");
            RoomListModel rl = roomlist.AddComponent<RoomListModel>();
            rl.title = Ui.Text(roomlist.transform, "title");
            rl.btnjoin = Ui.Button(roomlist.transform, "btnjoin", "加入");
            Resources.Register("UIshow/online/roomlist", roomlist);

            // The room: mode picture and name, red seats on the left, blue on the right.
            GameObject btnroom = new GameObject("btnroom");
            RoomModel rm = btnroom.AddComponent<RoomModel>();
            rm.modelpic = Ui.Image(btnroom.transform, "modelpic");
            rm.modelmsg = Ui.Text(btnroom.transform, "modelmsg");
            rm.redch = Ui.Obj(btnroom.transform, "redch").transform;
            rm.bluech = Ui.Obj(btnroom.transform, "bluech").transform;
            rm.btnexit = Ui.Button(btnroom.transform, "btnexit", "离开");
            rm.btnstart = Ui.Button(btnroom.transform, "btnstart", "开始");
            Resources.Register("UIshow/online/btnroom", btnroom);

            GameObject seat = new GameObject("roomseat");
            RoomseatModel rs = seat.AddComponent<RoomseatModel>();
            rs.txtid = Ui.Text(seat.transform, "txtid", "id");
            rs.btnjoin = Ui.Button(seat.transform, "btnjoin", "坐下");
            rs.btnbot = Ui.Button(seat.transform, "btnbot", "电脑");
            rs.btnbotclose = Ui.Button(seat.transform, "btnbotclose", "移除电脑");
            Resources.Register("UIshow/online/roomseat", seat);

            // The hero choice in the room: the tiles, the chosen hero's picture and name, one state box per seat, the lock button.
            GameObject choose = new GameObject("btnchoose");
            ChooseModel cho = choose.AddComponent<ChooseModel>();
            cho.chooseview = Ui.Obj(choose.transform, "chooseview").transform;
            cho.transelect = Ui.Image(choose.transform, "transelect").transform;
            Ui.Text(cho.transelect, "Text");
            cho.tranpersonstate = Ui.Obj(choose.transform, "tranpersonstate").transform;
            cho.btnlock = Ui.Button(choose.transform, "btnlock", "锁定");
            Resources.Register("UIshow/online/btnchoose", choose);

            // One seat's state box (its picture lets show list it with its colour) and the seat's id.
            GameObject personstate = new GameObject("personstate");
            personstate.AddComponent<Image>().sprite = new Sprite("personstate");
            Ui.Text(personstate.transform, "Text");
            Resources.Register("UIshow/online/personstate", personstate);
            Engine.EndAssets();
        }
    }
}
