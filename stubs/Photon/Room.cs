// Stands in for PUN 1.x's RoomInfo, Room and PhotonPlayer: rooms on the in-process cloud, their players
// and custom properties.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomInfo
{
    public string name { get; internal set; }
    public int playerCount { get; internal set; }
    public int maxPlayers { get; internal set; }
    public bool open { get; internal set; } = true;
    public bool visible { get; internal set; } = true;
    public Hashtable customProperties { get; } = new Hashtable();
}

public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly List<string> buffered = new List<string>();
    internal string[] lobbyProperties = new string[0];
    /// <summary>The cloud's properties: copies of what CreateRoom and SetCustomProperties sent.</summary>
    internal readonly Hashtable sent = new Hashtable();
    int actors;

    internal PhotonPlayer master => players.Count > 0 ? players[0] : null;

    public void SetCustomProperties(Hashtable propertiesToSet) { Merge(customProperties, propertiesToSet); Merge(sent, propertiesToSet, true); }

    internal void Add(PhotonPlayer p)
    {
        p.ID = ++actors;
        players.Add(p);
        playerCount = players.Count;
    }

    internal void Remove(PhotonPlayer p)
    {
        players.Remove(p);
        playerCount = players.Count;
    }

    /// <summary>What the lobby's room list shows: only the properties listed in the lobby.</summary>
    internal RoomInfo Listed()
    {
        var info = new RoomInfo { name = name, playerCount = playerCount, maxPlayers = maxPlayers, open = open, visible = visible };
        foreach (string key in lobbyProperties)
            if (sent.ContainsKey(key)) info.customProperties[key] = Copy(sent[key]);
        return info;
    }

    /// <summary>As PUN: only string keys are taken, and a null value removes its key.</summary>
    internal static void Merge(Hashtable into, Hashtable from, bool copy = false)
    {
        if (from == null) return;
        foreach (KeyValuePair<object, object> e in from)
        {
            if (!(e.Key is string)) continue;
            if (e.Value == null) into.Remove(e.Key);
            else into[e.Key] = copy ? Copy(e.Value) : e.Value;
        }
    }

    static object Copy(object value) => value is System.Array a ? a.Clone() : value;
}

public class PhotonPlayer
{
    public string name;
    public int ID { get; internal set; } = -1;
    public Hashtable customProperties { get; } = new Hashtable();

    public PhotonPlayer(string name) { this.name = name; }

    public void SetCustomProperties(Hashtable propertiesToSet) { Room.Merge(customProperties, propertiesToSet); }
}
