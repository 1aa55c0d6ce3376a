// Stands in for one other Photon client on the cloud, played by the host: it makes a room, joins the
// local room and leaves it, and keeps the RPCs that reach it.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

public static class PhotonPeerClient
{
    /// <summary>RPCs that reached this client, as "viewID method(arguments)", buffered ones first on joining.</summary>
    public static readonly List<string> received = new List<string>();
    public static PhotonPlayer player { get; private set; }
    static Room room;

    public static bool CreateRoom(string name)
    {
        if (PhotonNetwork.cloud.Exists(r => r.name == name)) return false;
        Leave();
        room = new Room { name = name, maxPlayers = 4 };
        player = new PhotonPlayer("Peer");
        room.Add(player);
        PhotonNetwork.cloud.Add(room);
        return true;
    }

    /// <summary>Joins the local client's room as a player named name bringing guests local players.</summary>
    public static bool Join(string name, int guests)
    {
        Room target = PhotonNetwork.room;
        if (target == null || target == room || !PhotonNetwork.cloud.Contains(target) || !target.open || target.playerCount >= target.maxPlayers)
            return false;
        Leave();
        room = target;
        player = new PhotonPlayer(name);
        player.SetCustomProperties(new Hashtable { { "guests", guests }, { "players", Enumerable.Range(1, guests).ToArray() } });
        room.Add(player);
        received.AddRange(room.buffered);
        PhotonNetwork.SendMonoMessage("OnPhotonPlayerConnected", player);
        return true;
    }

    public static bool Leave()
    {
        if (room == null) return false;
        Room left = room;
        room = null;
        left.Remove(player);
        if (left.playerCount == 0) PhotonNetwork.cloud.Remove(left);
        if (left == PhotonNetwork.room) PhotonNetwork.SendMonoMessage("OnPhotonPlayerDisconnected", player);
        return true;
    }

    /// <summary>The cloud's room list as this client's lobby shows it: name, players/max and the lobby-listed properties.</summary>
    public static IEnumerable<string> RoomList() => PhotonNetwork.cloud.Where(r => r.visible).Select(r => r.Listed()).Select(i => i.name + " "
        + i.playerCount + "/" + i.maxPlayers + string.Concat(i.customProperties.Select(p => " " + p.Key + "=" + (p.Value is System.Array a ? string.Join(",", a.Cast<object>()) : p.Value))));

    internal static void Receive(Room from, string call)
    {
        if (from != null && from == room) received.Add(call);
    }
}
