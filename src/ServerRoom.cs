/*
 * Holds one room's data as plain fields: id, message, limit, player and bot id lists, and player
 * and bot seat maps keyed by string. The constructor creates empty lists and maps, so every
 * collection starts out non-null. The setters still accept any replacement, null included.
 */
using System.Collections.Generic;

public class ServerRoom 
{
    private string roomMessage;
    //房间id
    private string roomid;

    //玩家列表id
    private List<string> pls;
    //bot列表id
    private List<string> bots;
    //玩家座位set
    private MapT<string, string> plsseat;
    //Bot座位set
    private MapT<string, string> botsseat;
    private int limit;
    public ServerRoom()
    {
        pls = new List<string>();
        bots = new List<string>();
        plsseat = new MapT<string, string>();
        botsseat = new MapT<string, string>();
    }
    public string Roomid { get => roomid; set => roomid = value; }
    /// <summary>
    /// The setters replace the whole collection, so any caller still holding the old list keeps
    /// editing that old one.
    /// </summary>
    public List<string> Pls { get => pls; set => pls = value; }
    public List<string> Bots { get => bots; set => bots = value; }
    public string RoomMessage { get => roomMessage; set => roomMessage = value; }
    /// <summary>
    /// Limit exposes the limit field; nothing here enforces it against the list sizes.
    /// </summary>
    public int Limit { get => limit; set => limit = value; }
    public MapT<string, string> Plsseat { get => plsseat; set => plsseat = value; }
    public MapT<string, string> Botsseat { get => botsseat; set => botsseat = value; }
}
