// Stands in for PUN 1.x's PhotonNetwork, with the Photon cloud it talks to kept in this process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    internal static readonly List<Room> cloud = new List<Room>();
    static bool online, offline;

    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline) return;
            if (value && online)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            offline = value;
            room = null;
        }
    }

    public static bool connected => online || offline;
    public static ConnectionState connectionStateDetailed => connected ? ConnectionState.Connected : ConnectionState.Disconnected;
    public static PhotonPlayer player { get; } = new PhotonPlayer("");
    public static Room room { get; private set; }
    public static bool inRoom => room != null;
    public static bool isMasterClient => offline || inRoom && room.master == player;

    /// <summary>
    /// This connects at once and raises no callback, unlike PUN, which connects asynchronously and
    /// reports the result later through callbacks.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (online)
        {
            Debug.LogError("ConnectUsingSettings() failed. Can only connect while disconnected.");
            return false;
        }
        offlineMode = false;
        online = true;
        return true;
    }

    /// <summary>
    /// The room exists and is joined as soon as this returns, with no OnCreatedRoom or OnJoinedRoom
    /// sent, unlike PUN, where creating a room is an asynchronous server operation that ends in
    /// those callbacks.
    /// </summary>
    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        string why = !connected ? "not connected" : inRoom ? "already in a room"
            : cloud.Exists(r => r.name == roomName) ? "a room named " + roomName + " exists" : null;
        if (why != null)
        {
            Debug.LogError("CreateRoom failed: " + why);
            return false;
        }
        room = new Room { name = roomName, visible = isVisible, open = isOpen, maxPlayers = maxPlayers, lobbyProperties = propsToListInLobby ?? new string[0] };
        room.SetCustomProperties(customRoomProperties);
        room.Add(player);
        if (online) cloud.Add(room);
        return true;
    }

    public static bool LeaveRoom()
    {
        if (room == null) return false;
        room.Remove(player);
        if (room.playerCount == 0) cloud.Remove(room);
        player.ID = -1;
        room = null;
        return true;
    }

    public static void Disconnect()
    {
        LeaveRoom();
        online = false;
        offline = false;
    }

    public static RoomInfo[] GetRoomList() => online ? cloud.Where(r => r.visible).Select(r => r.Listed()).ToArray() : new RoomInfo[0];

    /// <summary>Calls the method of that name, if it has one, on every active script, as PUN's callbacks do.</summary>
    internal static void SendMonoMessage(string methodName, params object[] args)
    {
        foreach (UnityEngine.MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            MethodInfo m = Engine.Methods(script.GetType(), methodName).FirstOrDefault();
            if (m != null) Invoke(m, script, m.GetParameters().Length == 0 ? null : args);
        }
    }

    internal static void Invoke(MethodInfo m, object script, object[] args)
    {
        try { m.Invoke(script, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    }
}
