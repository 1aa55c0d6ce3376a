/*
 * Exercises the online path over Photon. It covers going online, the server list, hosting, colour
 * and weapon picks sent as RPCs, score text, joins and leaves, disconnecting, and the networked
 * components' serialization. Online walks the menus to the server list with a given number of
 * local players, and Hosting continues from there to host on a chosen map. Remote peers are driven
 * by host commands such as "peer join" and "peer room". PhotonPeerClient.received records the RPCs
 * a peer got as strings, and the tests compare against those strings.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests
{
    const string Menus = "GameManager/Canvas/";

    /// <summary>Online with that many local players: the server list is open.</summary>
    static gameManager Online(int players = 2, params string[] then)
    {
        Play.Start("game");
        // Button menu0/0 selects online mode, and the players argument is the button name
        // submitted on menu1, so Online(2) submits menu1/2.
        Play.Run("frames 200", "submit " + Menus + "menu1/menu0/0", "submit " + Menus + "menu1/" + players);
        Play.Run(then);
        return Play.Get<gameManager>("GameManager");
    }

    /// <summary>
    /// Hosting always uses two local players; map is the menu3 button submitted after host.
    /// </summary>
    static gameManager Hosting(int map = 3) => Online(2, "submit " + Menus + "menu6/host", "submit " + Menus + "menu3/" + map);

    static string Text(string path) => Play.Get<Text>(Menus + path).text;

    [Fact]
    public void GoingOnlineConnectsNumbersThePlayersFromOneAndSetsTheLobbySlots()
    {
        Online();
        Assert.True(PhotonNetwork.connected);
        // Going online relabels the player-count buttons as 1, 2 and 3.
        Assert.Equal(new[] { "1", "2", "3" }, new[] { "1", "2", "3" }.Select(n => Text("menu1/" + n + "/Text")));
        // The local Photon player carries a guests count of 2 and the slot numbers 1 and 2 for its
        // two local players.
        Assert.Equal(2, PhotonNetwork.player.customProperties["guests"]);
        Assert.Equal(new[] { 1, 2 }, (int[])PhotonNetwork.player.customProperties["players"]);
    }

    [Fact]
    public void ServerListShowsOneCellPerRoomAndClearsOldCells()
    {
        Play.Start("game");
        // The peer's room exists before the menus run, so the list has exactly one entry.
        Play.Run("peer room X", "frames 200", "submit " + Menus + "menu1/menu0/0", "submit " + Menus + "menu1/2");
        gameManager gm = Play.Get<gameManager>("GameManager");
        Assert.True(Host.Find(Menus + "menu6").activeInHierarchy);
        Play.Run("frames 1");
        Assert.Equal("X", Text("menu6/grid/cell(Clone)/name"));
        // The size cell reads 1/4 for the one-member room.
        Assert.Equal("1/4", Text("menu6/grid/cell(Clone)/size"));
        Play.Run("peer leave", "peer room Z");
        // After the peer leaves room X and creates Z, ServerList(true) rebuilds the grid. A child
        // count of one shows the old cell was removed, not just added to.
        gm.ServerList(true);
        Play.Run("frames 1");
        Assert.Equal(1, Host.Find(Menus + "menu6/grid").transform.childCount);
        Assert.Equal("Z", Text("menu6/grid/cell(Clone)/name"));
    }

    [Fact]
    public void HostingMakesTheRoomThenColoursAreTakenForEveryoneAndStepTheTurn()
    {
        // Another host's room is already listed.
        Online();
        // A room with a GuestHost name is already listed. Single below then proves the hosted room
        // got a different name that still fits the pattern.
        PhotonPeerClient.CreateRoom("GuestHost Server");
        Play.Run("submit " + Menus + "menu6/host", "submit " + Menus + "menu3/3");
        Room room = PhotonNetwork.room;
        Assert.Matches("^GuestHost.+ Server$", room.name);
        Assert.True(room.visible && room.open);
        Assert.Equal(4, room.maxPlayers);
        RoomInfo listed = PhotonNetwork.GetRoomList().Single(r => r.name == room.name);
        Assert.Equal(3, listed.customProperties["map"]);
        // The host's two local players fill the first two of four slots, and the map property
        // holds the menu3 choice.
        Assert.Equal(new[] { true, true, false, false }, (bool[])listed.customProperties["players"]);
        Assert.True(Host.Find(Menus + "menu2").activeInHierarchy);

        // The peer joins with one player after red is picked. It receives the buffered takeColor
        // and the turn-text update, in that order.
        Play.Run("submit " + Menus + "menu2/red", "peer join Y 1");
        Assert.False(Play.Get<Button>(Menus + "menu2/red").interactable);
        Assert.Equal("PLAYER 2 COLOR", Text("menu2/turn"));
        Assert.Equal(new[] { "1 takeColor(11, 1)", "1 updateColorText(PLAYER 2 COLOR)" }, PhotonPeerClient.received);
        Play.Run("submit " + Menus + "menu2/blue");
        // With both local players' colours picked, the weapon menu opens.
        Assert.True(Host.Find(Menus + "menu4").activeInHierarchy);
    }

    [Fact]
    public void WeaponsGoThroughTakeWeaponToAllBufferedAndArmTheFighters()
    {
        Hosting(3);
        Play.Run("submit " + Menus + "menu2/red", "submit " + Menus + "menu2/blue", "peer join Y 1");
        Play.ChooseWeapons("katana", "rocket");
        // Every weapon pick reaches the peer as a takeWeapon RPC: four in all, for two players
        // times two picks.
        Assert.Contains("1 takeWeapon(1, 1, katana, 0.5, 0)", PhotonPeerClient.received);
        Assert.Equal(4, PhotonPeerClient.received.Count(r => r.Contains("takeWeapon")));
        // Both fighters end with katana as fire1 with follow1 set, and rocket as fire2.
        Assert.Equal(new[] { "katana", "katana" }, Object.FindObjectsOfType<Player>().Select(p => p.fire1));
        Assert.All(Object.FindObjectsOfType<Player>(), p => Assert.True(p.follow1));
        Assert.Equal(new[] { "rocket", "rocket" }, Object.FindObjectsOfType<Player>().Select(p => p.fire2));
    }

    [Fact]
    public void UpdateScoreTextShowsTheTakenColoursAndAWinWritesTheNextMap()
    {
        gameManager gm = Hosting(3);
        Play.Run("peer join Y 1");
        // The RPCs are called on the photonView directly. After updateScoreText(4), score3 and
        // score4 are enabled and score3 carries the colour asserted as blue.
        gm.photonView.RPC("takeColor", PhotonTargets.AllBuffered, 13, 3);
        gm.photonView.RPC("updateScoreText", PhotonTargets.All, 4);
        Assert.True(Play.Get<Text>(Menus + "score3").enabled && Play.Get<Text>(Menus + "score4").enabled);
        Assert.Equal(new Color(0.2f, 0.4f, 1), Play.Get<Text>(Menus + "score3").color);
        Assert.Equal(new[] { "1 takeColor(13, 3)", "1 updateScoreText(4)" }, PhotonPeerClient.received);

        // Ten points wins for player 1 here, and one frame later the room's map property has moved
        // from 3 to 4.
        for (int i = 0; i < 10; i++) gm.addScore(1);
        Play.Run("frames 1");
        Assert.Equal(4, PhotonNetwork.room.customProperties["map"]);
    }

    [Fact]
    public void AJoiningPlayerAddsItsGuestsAndALeavingOneFreesItsSlots()
    {
        gameManager gm = Hosting();
        Play.Run("peer join Y 1");
        // The private extras field is read by reflection; a peer bringing one player sets it to 1.
        Assert.Equal(1, typeof(gameManager).GetField("extras", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gm));
        Play.Run("peer leave");
        // After the peer leaves, the listed room marks only the second slot as taken.
        Assert.Equal(new[] { false, true, false, false }, (bool[])PhotonNetwork.GetRoomList().Single().customProperties["players"]);
    }

    [Fact]
    public void LeavingTheServerListTheRoomOrTheGameDisconnects()
    {
        // Three exits are checked in turn: back on the server list, back on the colour menu in a
        // hosted room, and Escape on menu1 while connected. Each leaves the client disconnected,
        // and none requests quit.
        Online(2, "click " + Menus + "menu6/back");
        Assert.True(Host.Find(Menus + "menu1").activeInHierarchy);
        Assert.False(PhotonNetwork.connected);

        Play.Run("submit " + Menus + "menu1/menu0/0", "submit " + Menus + "menu1/2", "submit " + Menus + "menu6/host",
            "submit " + Menus + "menu3/1", "click " + Menus + "menu2/back");
        Assert.True(Host.Find(Menus + "menu1").activeInHierarchy);
        Assert.False(PhotonNetwork.inRoom || PhotonNetwork.connected);

        Play.Run("submit " + Menus + "menu1/menu0/0", "submit " + Menus + "menu1/2", "key Escape");
        Assert.False(PhotonNetwork.connected);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void NetworkedObjectsSerializeGlideLaunchAndSplat()
    {
        Play.Start("game");
        // Offline mode lets PhotonViews and RPCs run without a server.
        PhotonNetwork.offlineMode = true;
        GameObject mine = new GameObject("mine");
        mine.AddComponent<PhotonView>();
        networkCharacter owner = mine.AddComponent<networkCharacter>();
        mine.transform.position = new Vector3(2, 3, 0);
        mine.transform.rotation = Quaternion.Euler(0, 0, 90);
        var write = new PhotonStream(true, null);
        owner.OnPhotonSerializeView(write, new PhotonMessageInfo());
        // Writing sends position then rotation, in that order, which is what the reading side
        // below consumes.
        Assert.Equal(new object[] { new Vector3(2, 3, 0), Quaternion.Euler(0, 0, 90) }, write.ToArray());

        GameObject copy = new GameObject("copy");
        // A separate ownerId puts this view on the receiving side of the stream.
        copy.AddComponent<PhotonView>().ownerId = 7;
        networkCharacter remote = copy.AddComponent<networkCharacter>();
        Play.Run("frames 1");
        remote.OnPhotonSerializeView(new PhotonStream(false, write.ToArray()), new PhotonMessageInfo());
        Play.Run("frames 1");
        // One frame after the update x is only 0.3 of the way to 2, so the copy glides. Sixty
        // frames later it has arrived, and rotation matches.
        Assert.Equal(0.3f, copy.transform.position.x, 3);
        Play.Run("frames 60");
        Assert.Equal(2, copy.transform.position.x, 2);
        Assert.Equal(Quaternion.Euler(0, 0, 90), copy.transform.rotation);

        GameObject weapon = new GameObject("weapon");
        weapon.AddComponent<rpcStartScript>();
        GameObject shot = new GameObject("shot");
        shot.transform.SetParent(weapon.transform);
        Rigidbody2D rig = shot.AddComponent<Rigidbody2D>();
        rig.gravityScale = 0;
        // rpcStart receives a rotation, two numbers and the child's name. One frame later the
        // weapon has that rotation and the shot child moves with positive x and y velocity.
        weapon.AddComponent<PhotonView>().RPC("rpcStart", PhotonTargets.All, Quaternion.Euler(0, 90, 0), 500, 200, "shot");
        Play.Run("frames 1");
        Assert.Equal(Quaternion.Euler(0, 90, 0), weapon.transform.rotation);
        Assert.True(rig.velocity.x > 0 && rig.velocity.y > 0);
    }
}
