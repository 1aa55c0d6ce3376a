/*
 * Runs a one-to-four player match: the menu steps before it, the match itself, scoring, respawning
 * and the return to weapon choice, either locally or through Photon. The menu step is the integer
 * state. menuState and certainState move it, hide every active canvas-tagged object and show the
 * Canvas child named menu plus the state; step 5 starts a match through StartMatch and step 6
 * shows the room list. OnSubmit receives every UI submit and acts on the button's tag, writing
 * each player's color and two weapons into per-slot fields that SpawnPlayer later copies onto each
 * new player object. Online, color and weapon picks reach every client through buffered RPCs to
 * takeColor and takeWeapon, and free player slots are kept in the room's players property. Update
 * checks the scores against pointsToWin; win then cycles the map, shows the winner and, five
 * seconds later, reopens the weapon menu for the next match.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using InControl;

/// <summary>
/// Deriving from Photon.MonoBehaviour gives this class the photonView that its RPC calls go
/// through.
/// </summary>
public class gameManager : Photon.MonoBehaviour
{

    /// <summary>
    /// Goals per player slot. addScore raises them, and win zeroes them only after the final tally
    /// is shown.
    /// </summary>
    private int score1, score2, score3, score4;
    public Text scoreText1;
    public Text scoreText2;
    public Text scoreText3;
    public Text scoreText4;
    public Text colorTurnText, weaponTurnText;
    public Text winText;
    public Animator anim;
    public GameObject cellPrefab;
    public GameObject back;
    public GameObject menu0, menu1, menu2, menu3, menu4, menu6, serverlist;
    public GridLayoutGroup grid;
    public GameObject[] playerButtons;
    /// <summary>
    /// Static, so it keeps its value through the scene reload in restart; Awake sets it back to
    /// false for that reason.
    /// </summary>
    public static bool onlineMode = false;
    private int mapInt;
    private bool hosting; 
    int extras;

    /// <summary>
    /// Whether this client may make the current menu choice. Color picks are stored and sent only
    /// while it is true, and for a non-master client it decides whether menuState may leave state
    /// 3.
    /// </summary>
    bool localTurn = true;
    /// <summary>
    /// One-based number of the player whose menu turn it is. Update points the UI input at this
    /// player's controls, and menuState resets it to 1.
    /// </summary>
    int currentPlayer = 1;
    /// <summary>
    /// Which of the current player's two weapons is being picked, 1 or 2.
    /// </summary>
    int weaponNumber = 1;



    /// <summary>
    /// Respawn timers indexed by player number 1 to 4, so index 0 is unused. A value of 0 means the
    /// player is not waiting; any positive value counts up in Update until it passes respawnTime.
    /// </summary>
    float[] playerRespawns = new float[5];
    bool respawnsAllowed = true;
    int respawnTime = 3;
    /// <summary>
    /// Stays 10 until the weapon picks finish, which then set it to players * 5.
    /// </summary>
    int pointsToWin = 10;
    string winString = string.Empty;
    /// <summary>
    /// Chosen colors by player slot, written by OnSubmit locally or by takeColor online.
    /// </summary>
    private Color c1, c2, c3, c4;
    /// <summary>
    /// Weapon names named as w, then weapon number, then player slot: w21 is slot 1's second
    /// weapon. The cd, pb and follow fields on the next lines use the same scheme.
    /// </summary>
    private string w11, w21, w12, w22, w13, w23, w14, w24;
    private float cd11, cd21, cd12, cd22, cd13, cd23, cd14, cd24, pb11, pb21, pb12, pb22, pb13, pb23, pb14, pb24;
    private bool follow11, follow12, follow13, follow14, follow21, follow22, follow23, follow24;
    /// <summary>
    /// Current menu step. 5 means a match is running and 6 means the room list is shown.
    /// </summary>
    private int state;
    public int amountOfMaps = 8;
    /// <summary>
    /// Seconds since the match ended. Update uses it to time the winner text and the return to the
    /// weapon menu.
    /// </summary>
    private float winCounter;
    public int players;
    /// <summary>
    /// Number of the map prefab loaded as "map" plus this value. win cycles it and map buttons set
    /// it.
    /// </summary>
    private int map;
    private bool matchOver;
    /// <summary>
    /// The spawned map instance, or this object itself before the first match so that StartMatch
    /// never destroys the manager.
    /// </summary>
    private GameObject spawnedMap;
    /// <summary>
    /// Set by win and cleared when the weapon menu reopens, so the countdown in Update acts only
    /// once per match end.
    /// </summary>
    private bool weaponSelect;

    /// <summary>
    /// Taken player slots 1 to 4 at indexes 0 to 3. A host sends them as the room property
    /// "players".
    /// </summary>
    private bool[] playersTaken = new bool[4];
    /// <summary>
    /// Lobby id of each local player at index local number minus one, with 0 meaning no player.
    /// Online spawning and the RPCs use these ids in place of local numbers.
    /// </summary>
    int[] playersInLobby = new int[4];

    public bool playing;
    public float playTime;
    /// <summary>
    /// True until the end of the first Update.
    /// </summary>
    public bool firstFrame = true;
    public static float realTimeScale = 1;
    public Slider botSlider;
    /// <summary>
    /// One entry per local player, rebuilt whenever the player count is chosen.
    /// </summary>
    public PlayerInstance[] playerControllers = new PlayerInstance[0];

    /// <summary>
    /// One local player and the gamepad it plays with, if one is attached.
    /// </summary>
    public class PlayerInstance
    {
        InputDevice device;

        public PlayerInstance(InputDevice device)
        {
            this.device = device;
        }

        public InputDevice getDevice()
        {
            return device;
        }
    }

    void Awake()
    {
        // A scene reload keeps the static flag, so each load starts offline. certainState(1) then
        // opens the first menu step.
        onlineMode = false;
        certainState(1);
    }

    void Start()
    {
        // Placeholder for "no map yet", checked in StartMatch.
        spawnedMap = this.gameObject;
    }

    void Update()
    {
        // In the editor, the 0 key gives player 1 a goal.
        if (Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                addScore(1);
            }
        }
        // One match end gives one win: when two players pass pointsToWin in the same frame, the
        // lower player number wins.
        if (!matchOver)
        {
            if (score1 >= pointsToWin)
            {
                win(1);
                winText.color = c1;
            }
            else if (score2 >= pointsToWin)
            {
                win(2);
                winText.color = c2;
            }
            else if (score3 >= pointsToWin)
            {
                win(3);
                winText.color = c3;
            }
            else if (score4 >= pointsToWin)
            {
                win(4);
                winText.color = c4;
            }
        }
        
        if (playing)
        {
            // playTime counts only while a match is being played and is zeroed in StartMatch.
            playTime += Time.deltaTime;
        }
        // While a match is over, every Player object is destroyed each frame, so any player
        // spawned meanwhile is removed as well. With winCounter, the winner text shows after 2
        // seconds and the weapon menu (state 4) opens after 5.
        if (matchOver)
        {
            foreach (Player p in FindObjectsOfType<Player>())
            {
                Destroy(p.gameObject);
            }
            winCounter += Time.deltaTime;
            if (winCounter > 2 && weaponSelect)
            {
                winText.text = winString;
            }
            if (winCounter > 5 && weaponSelect)
            {
                certainState(4);
                weaponSelect = false;
                winText.text = string.Empty;
            }

        }



        // Example: PlayerWaitingToSpawn sets a timer to 0.1. With respawnTime 3, the timer passes
        // 3 about 2.9 seconds later; it is then zeroed and the player spawns. Only slots 1 up to
        // players are checked.
        for (int i = 1; i <= players; i++)
        {

            if (playerRespawns[i] > 0)
            {
                playerRespawns[i] += Time.deltaTime;
            }

            if (playerRespawns[i] > respawnTime)
            {
                playerRespawns[i] = 0;
                SpawnPlayer(i);

            }

            // Zeroed while the match is over, so nobody is still waiting to respawn when the next
            // match starts.
            if (matchOver)
            {
                playerRespawns[i] = 0;
            }
        }

        // Only the press counts: a held key would quit from the first menu of the reloaded scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            restart(true);
        }
             
        // Each frame, the UI input module is set to the current player's axes and submit button,
        // so only that player's controls move through the menus. Online in state 2 this is
        // skipped, except for player 4 while c4 is white.
        if (currentPlayer == 1)
        {
            if (!(onlineMode && state == 2))
            {
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().horizontalAxis = "hm1";
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().verticalAxis = "vm1";
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().submitButton = "vc1";
                localTurn = true;
            }
        }
        if (currentPlayer == 2)
        {
            if (!(onlineMode && state == 2))
            {
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().horizontalAxis = "hm2";
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().verticalAxis = "vm2";
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().submitButton = "vc2";
                localTurn = true;
            }
        }
        if (currentPlayer == 3)
        {
            if (!(onlineMode && state == 2))
            {
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().horizontalAxis = "hm3";
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().verticalAxis = "vm3";
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().submitButton = "vc3";
                localTurn = true;
            }
        }
        if (currentPlayer == 4)
        {
            if ((onlineMode && c4 == Color.white) || !(onlineMode && state == 2))
            {
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().horizontalAxis = "hm4";
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().verticalAxis = "vm4";
                FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>().submitButton = "vc4";
                localTurn = true;
            }
        }
        firstFrame = false;
    }

    /// <summary>
    /// Rumbles the device at that strength for that many seconds, while rumble is on in the options.
    /// </summary>
    public IEnumerator VibrateInSeconds(InputDevice device, float seconds, float strength)
    {
        // A null device, which PlayerInstance holds for a player without a pad, makes the
        // coroutine end at once. It has to be run with StartCoroutine.
        if (options.rumble && device != null)
        {
            device.Vibrate(strength);
            yield return new WaitForSeconds(seconds);
            device.StopVibration();
        }
    }

    void win(int winner)
    {
        // Cycles 1 through amountOfMaps. With 8 maps, map 3 becomes 4 and map 8 wraps to 1.
        if (map < amountOfMaps)
        {
            map++;
        }
        else
        {
            map = 1;
        }
        // Only the master client, online, writes the next map into the room's "map" property.
        if (PhotonNetwork.isMasterClient && onlineMode)
        {
            Hashtable table = new Hashtable();
            table.Add("map", map);
            PhotonNetwork.room.SetCustomProperties(table);
        }
        winString = "PLAYER " + winner + " WINS!";
        anim.SetBool("open", false);
        matchOver = true;
        playing = false;
        // The scores are shown before they are zeroed, so the final tally stays on screen during
        // the countdown.
        ShowScore();
        score1 = 0; score2 = 0; score3 = 0; score4 = 0;
        winCounter = 0f;
        weaponSelect = true;
    }

    public void StartMatch()
    {
        // A local match runs in Photon's offline mode, which cannot start while connected.
        if (!onlineMode)
        {
            // offlineMode can only be switched on while disconnected, so any open connection is
            // closed first.
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Disconnect();
            }
            PhotonNetwork.offlineMode = true;
        }
        ShowScore();
        // Clears the player objects left from before. Online, only this client's own player views
        // are destroyed, because the others belong to other clients.
        foreach (GameObject p in GameObject.FindGameObjectsWithTag("player"))
        {
            if (onlineMode)
            {
                if (p.name.Contains("player") && p.GetPhotonView().isMine)
                {
                    Destroy(p.gameObject);
                }
            }
            else
            {
                Destroy(p);
            }
        }
        Cursor.visible = false;
        matchOver = false;
        playing = true;
        playTime = 0;
        winText.text = string.Empty;
      
        back.SetActive(false);
        anim.SetBool("open", true);
        // Any earlier map is destroyed, but never the placeholder, which is this object.
        if (spawnedMap != this.gameObject)
        {
            Destroy(spawnedMap);
        }
        // Loads the Resources prefab named "map" plus map at the origin.
        spawnedMap = (GameObject)Instantiate(Resources.Load("map" + map), new Vector3(0, 0, 0), Quaternion.identity);
        scoreText1.enabled = true;
        scoreText2.enabled = true;
        // Score texts 3 and 4 show only when there are enough players. With 3 players, texts 1 to
        // 3 are shown.
        scoreText3.enabled = false;
        scoreText4.enabled = false;

        if (players > 2)
        {
            scoreText3.enabled = true;
        }
        if (players > 3)
        {
            scoreText4.enabled = true;
        }
        scoreText1.color = c1;
        scoreText2.color = c2;
        scoreText3.color = c3;
        scoreText4.color = c4;

        // Spawns players 1 up to players.
        for (int i = 1; i < players + 1; i++)
        {
            SpawnPlayer(i);

        }

    }

    public void addScore(int id)
    {
        // An id outside 1 to 4 changes no score, though the texts are still refreshed.
        if (id == 1)
        {
            score1 += 1;
        }
        if (id == 2)
        {
            score2 += 1;
        }
        if (id == 3)
        {
            score3 += 1;
        }
        if (id == 4)
        {
            score4 += 1;
        }
        ShowScore();
    }

    void ShowScore()
    {
        scoreText1.text = score1.ToString();
        scoreText2.text = score2.ToString();
        scoreText3.text = score3.ToString();
        scoreText4.text = score4.ToString();
    }

    void PlayerWaitingToSpawn(int i)
    {
        // Starts at 0.1 rather than 0, because 0 means "not waiting" to the respawn loop in
        // Update.
        playerRespawns[i] = 0.1f;
    }

    void SpawnPlayer(int i)
    {
        int pId = i;
        // The integer Random.Range excludes its maximum, so x falls in -10 to 9 and y in -7 to 6.
        GameObject p = (GameObject)Instantiate(Resources.Load("player"), new Vector3(Random.Range(-10, 10), Random.Range(-7, 7), 0), Quaternion.identity);

        if (onlineMode)
        {
            // Online, local player i takes its color and weapons from its lobby id.
            pId = playersInLobby[i - 1];
        }

        // setControls gets the local number i, so input follows the local player while color and
        // weapons follow pId.
        p.SendMessage("setControls", i);

        // A pId outside 1 to 4 leaves the prefab's own weapon settings.
        switch (pId)
        {
            case 1:
                p.SendMessage("setColor", c1);
                p.GetComponent<Player>().fire1 = w11;
                p.GetComponent<Player>().CD1 = cd11;
                p.GetComponent<Player>().fire2 = w21;
                p.GetComponent<Player>().CD2 = cd21;
                p.GetComponent<Player>().pushback1 = pb11;
                p.GetComponent<Player>().pushback2 = pb21;
                p.GetComponent<Player>().follow1 = follow11;
                p.GetComponent<Player>().follow2 = follow21;
                break;

            case 2:
                p.SendMessage("setColor", c2);
                p.GetComponent<Player>().fire1 = w12;
                p.GetComponent<Player>().CD1 = cd12;
                p.GetComponent<Player>().fire2 = w22;
                p.GetComponent<Player>().CD2 = cd22;
                p.GetComponent<Player>().pushback1 = pb12;
                p.GetComponent<Player>().pushback2 = pb22;
                p.GetComponent<Player>().follow1 = follow12;
                p.GetComponent<Player>().follow2 = follow22;
                break;
            case 3:
                p.SendMessage("setColor", c3);
                p.GetComponent<Player>().fire1 = w13;
                p.GetComponent<Player>().CD1 = cd13;
                p.GetComponent<Player>().fire2 = w23;
                p.GetComponent<Player>().CD2 = cd23;
                p.GetComponent<Player>().pushback1 = pb13;
                p.GetComponent<Player>().pushback2 = pb23;
                p.GetComponent<Player>().follow1 = follow13;
                p.GetComponent<Player>().follow2 = follow23;
                break;
            case 4:
                p.SendMessage("setColor", c4);
                p.GetComponent<Player>().fire1 = w14;
                p.GetComponent<Player>().CD1 = cd14;
                p.GetComponent<Player>().fire2 = w24;
                p.GetComponent<Player>().CD2 = cd24;
                p.GetComponent<Player>().pushback1 = pb14;
                p.GetComponent<Player>().pushback2 = pb24;
                p.GetComponent<Player>().follow1 = follow14;
                p.GetComponent<Player>().follow2 = follow24;
                break;
        }
     

    }



    public void certainState(int i)
    {
        // Jumps to step i by setting i - 1 and stepping forward. certainState(4) gives state 3,
        // then 4. Online, the first rule in menuState can redirect the jump.
        state = i - 1;
        menuState(true);
    }
    public void menuState(bool forward)
    {
       
        // Online, stepping forward from state 1 while not in a room and not hosting goes to the
        // room list (state 6). certainState(6) sets 5 and steps to 6; this call then hides the
        // canvases and shows menu6 again.
        if (onlineMode && state == 1 && forward && !PhotonNetwork.inRoom && !hosting)
        {
            certainState(6);
        }
        else if ((onlineMode && state != 3) || (onlineMode && PhotonNetwork.isMasterClient || localTurn && state == 3 && onlineMode))
        {
            Debug.Log("BYPASS ");
            if (forward)
            {
                state += 1;
            }
            else if (onlineMode && state == 6)
            {
                hosting = false;
                state = 1;
            }
            else if (onlineMode)
            {
                state -= 1;
                if (state == 1)
                {
                    PhotonNetwork.LeaveRoom();
                    hosting = false;
                }
                else if (hosting && state == 2)
                {
                    state = 6;

                }


            }
        }
        else if (!onlineMode)
        {
            if (forward)
            {
                state += 1;
            }
            else
            {
                // Offline, stepping back first resets the buttons of the menu being left while it
                // is still active.
                resetUI();
                state -= 1;
            }
        }
        // FindGameObjectsWithTag finds only active objects, so this hides whatever is shown now.
        foreach (GameObject p in GameObject.FindGameObjectsWithTag("canvas"))
        {
            p.SetActive(false);
        }
      
        if (state == 5)
        {

            StartMatch();




        }
        else
        {
            Cursor.visible = true;
            currentPlayer = 1;

            // A Canvas child named menu plus the number has to exist for every state except 5.
            this.transform.FindChild("Canvas").FindChild("menu" + state).gameObject.SetActive(true);
        }


        if (state == 6)
        {
            // The room list is rebuilt each time state 6 is shown.
            ServerList(false);


        }
        currentPlayer = 1;



    }

    public void OnPhotonPlayerConnected(PhotonPlayer p)
    {
        // Sums the "guests" count that each joining client sets in OnSubmit; the property has to
        // hold an int.
        extras += (int)p.customProperties["guests"];

    }


    public void OnSubmit(UnityEngine.EventSystems.BaseEventData eventData)
    {
        if (eventData.selectedObject.tag == "mode")
        {
            // The player-count buttons are renamed here, and their names are parsed below as the
            // count. With three buttons they read 1, 2, 3 online and 2, 3, 4 offline, so a local
            // match has at least two players.
            if (eventData.selectedObject.name == "0")
            {

                int currentButtonAssign = 1;
                foreach (GameObject b in playerButtons)
                {

                    b.name = currentButtonAssign.ToString();
                    b.GetComponentInChildren<Text>().text = currentButtonAssign.ToString();
                    currentButtonAssign++;

                }

                PhotonNetwork.offlineMode = false;
                onlineMode = true;
                // Connects with the project's Photon settings under the given game version string.
                PhotonNetwork.ConnectUsingSettings("0.0.1.1");
                Debug.Log(PhotonNetwork.connectionStateDetailed);
                // Each host gets its own room name; a second room of the same name could not be made.
                PhotonNetwork.player.name = "GuestHost" + System.Guid.NewGuid().ToString("N").Substring(0, 8);

            }
            else
            {
                int currentButtonAssign = 2;
                foreach (GameObject b in playerButtons)
                {

                    b.name = currentButtonAssign.ToString();
                    b.GetComponentInChildren<Text>().text = currentButtonAssign.ToString();
                    currentButtonAssign++;

                }
                onlineMode = false;
            }
        }

      

        if (eventData.selectedObject.tag == "players")
        {
            players = int.Parse(eventData.selectedObject.name);
            playerControllers = new PlayerInstance[players];
            for (int i = 0; i < players; i++)
            {
                // Each local player gets the pad with the same index. With 3 players and 2 pads,
                // player 3 gets null.
                playerControllers[i] = new PlayerInstance(i < InputManager.Devices.Count ? InputManager.Devices[i] : null);
            }

            if (onlineMode)
            {
                // Publishes the local player count and lobby ids. With 2 players: guests is 2,
                // playersInLobby becomes {1,2,0,0} and ids becomes {1,2}.
                PhotonPlayer cp = PhotonNetwork.player;




                Hashtable table = new Hashtable();
                table.Add("guests", players);

                cp.SetCustomProperties(table);

                for (int i = 1; i < players+1; i++)
                {
                    playersInLobby[i-1] = i;
                }
                // The ids go with this client, so the master can free them when it leaves.
                int[] ids = new int[players];
                System.Array.Copy(playersInLobby, ids, players);
                cp.SetCustomProperties(new Hashtable { { "players", ids } });

                int c = 0;
                foreach (int lobbyId in playersInLobby)
                {
                    Debug.Log(" INDEX" + c + "  VALUE" + lobbyId.ToString());
                    c++;
                }

            }

        }
        // The color, host, map and weapon tags act only on a button that is still interactable.
        if (eventData.selectedObject.GetComponent<Button>().interactable)
        {

            if (eventData.selectedObject.tag == "color")
            {
                // Offline, the button is disabled at once. Online, the takeColor RPC disables it
                // on every client.
                if (!onlineMode)
                {
                    eventData.selectedObject.GetComponent<Button>().interactable = false;
                }
                if (localTurn)
                {
                    switch (currentPlayer)
                    {
                        case 1:
                            c1 = eventData.selectedObject.GetComponent<Image>().color;
                            break;
                        case 2:
                            c2 = eventData.selectedObject.GetComponent<Image>().color;
                            break;
                        case 3:
                            c3 = eventData.selectedObject.GetComponent<Image>().color;
                            break;
                        case 4:
                            c4 = eventData.selectedObject.GetComponent<Image>().color;
                            break;
                    }
                }

                if (onlineMode && localTurn)
                {
                    // AllBuffered runs the call here as well and replays it to clients that join
                    // later. It carries the lobby id, not the local number.
                    photonView.RPC("takeColor", PhotonTargets.AllBuffered, eventData.selectedObject.GetPhotonView().viewID, playersInLobby[currentPlayer - 1]);
                    if (currentPlayer < players)
                    {
                        currentPlayer += 1;
                    }
                    else
                    {
                        // Online, the last local player's color jumps straight to the weapon menu,
                        // state 4.
                        certainState(4);
                        Debug.Log(2);
                    }
                }
                else if(!onlineMode){
                   
                      
                        if (currentPlayer < players)
                        {
                            currentPlayer += 1;
                        }
                        else
                        {
                            // After the last pick, menuState resets currentPlayer to 1, so the
                            // text below reads player 1 again for the next visit.
                            menuState(true);
                        }
                }

                colorTurnText.text = "PLAYER " + currentPlayer + " COLOR";
                if (onlineMode)
                {
                    photonView.RPC("updateColorText", PhotonTargets.OthersBuffered, "PLAYER " + currentPlayer + " COLOR");

                }

            }

            

            if (eventData.selectedObject.tag == "host")
            {
                hosting = true;
                // Jumps to state 3. The hosting flag also changes how menuState steps back and
                // forward online.
                certainState(3);

            }
            if (eventData.selectedObject.tag == "mapSelect")
            {
                if (onlineMode && hosting)
                {
                    // Slots with a lobby id above 0 are marked taken: {1,2,0,0} gives
                    // {true,true,false,false}.
                    for (int i = 0; i < playersTaken.Length;i++ )
                    {
                        if (playersInLobby[i] > 0)
                        {
                            playersTaken[i] = true;
                        }
                        
                    }
                    map = int.Parse(eventData.selectedObject.name);
                    string[] extraProp = new string[2] { "map", "players" };
                    // Creates a visible, open room for 4 players named after this player, with map
                    // and players as room properties that are also listed in the lobby for the
                    // room list.
                    PhotonNetwork.CreateRoom(PhotonNetwork.player.name + " Server", true, true, 4, new ExitGames.Client.Photon.Hashtable { { "map", int.Parse(eventData.selectedObject.name) }, { "players", playersTaken } }, extraProp);
                    Debug.Log("SERVER HOSTED LOCALLY");
                    // hosting is true here, so menuState moves to state 2 and does not redirect to
                    // the room list.
                    certainState(2);
                }
                else
                {
                    map = int.Parse(eventData.selectedObject.name);
                    menuState(true);
                }
            }
            if (eventData.selectedObject.tag == "weapon")
            {

                // The button stays disabled until the player finishes both picks, so one player
                // cannot take the same weapon twice.
                eventData.selectedObject.GetComponent<Button>().interactable = false;
                int weaponHolder;
                if (onlineMode)
                {
                    weaponHolder = playersInLobby[currentPlayer - 1];
                    // AllBuffered also runs takeWeapon on this client, which is how the weapon
                    // gets stored online. takeWeapon does not carry followPlayer, so it is stored below.
                    photonView.RPC("takeWeapon", PhotonTargets.AllBuffered, weaponHolder, weaponNumber, eventData.selectedObject.name, eventData.selectedObject.GetComponent<cooldown>().cd, eventData.selectedObject.GetComponent<cooldown>().pushback);
                }
                else
                {
                    weaponHolder = currentPlayer;
                }
                // For slot 1's first weapon online, only follow11 is written here. Every other
                // slot and weapon also writes all four fields here, besides the RPC.
                switch (weaponHolder)
                {
                    case 1:
                        if (weaponNumber == 1)
                        {
                            if (onlineMode)
                            {
                                follow11 = eventData.selectedObject.GetComponent<cooldown>().followPlayer;
                            }
                            else
                            {
                                w11 = eventData.selectedObject.name;
                                cd11 = eventData.selectedObject.GetComponent<cooldown>().cd;
                                pb11 = eventData.selectedObject.GetComponent<cooldown>().pushback;
                                follow11 = eventData.selectedObject.GetComponent<cooldown>().followPlayer;
                            }

                        }
                        else
                        {
                            w21 = eventData.selectedObject.name;
                            cd21 = eventData.selectedObject.GetComponent<cooldown>().cd;
                            pb21 = eventData.selectedObject.GetComponent<cooldown>().pushback;
                            follow21 = eventData.selectedObject.GetComponent<cooldown>().followPlayer;
                        }
                        break;
                    case 2:
                        if (weaponNumber == 1)
                        {
                            w12 = eventData.selectedObject.name;
                            cd12 = eventData.selectedObject.GetComponent<cooldown>().cd;
                            pb12 = eventData.selectedObject.GetComponent<cooldown>().pushback;
                            follow12 = eventData.selectedObject.GetComponent<cooldown>().followPlayer;
                        }
                        else
                        {
                            w22 = eventData.selectedObject.name;
                            cd22 = eventData.selectedObject.GetComponent<cooldown>().cd;
                            pb22 = eventData.selectedObject.GetComponent<cooldown>().pushback;
                            follow22 = eventData.selectedObject.GetComponent<cooldown>().followPlayer;
                        }
                        break;
                    case 3:
                        if (weaponNumber == 1)
                        {
                            w13 = eventData.selectedObject.name;
                            cd13 = eventData.selectedObject.GetComponent<cooldown>().cd;
                            pb13 = eventData.selectedObject.GetComponent<cooldown>().pushback;
                            follow13 = eventData.selectedObject.GetComponent<cooldown>().followPlayer;
                        }
                        else
                        {
                            w23 = eventData.selectedObject.name;
                            cd23 = eventData.selectedObject.GetComponent<cooldown>().cd;
                            pb23 = eventData.selectedObject.GetComponent<cooldown>().pushback;
                            follow23 = eventData.selectedObject.GetComponent<cooldown>().followPlayer;
                        }
                        break;
                    case 4:
                        if (weaponNumber == 1)
                        {
                            w14 = eventData.selectedObject.name;
                            cd14 = eventData.selectedObject.GetComponent<cooldown>().cd;
                            pb14 = eventData.selectedObject.GetComponent<cooldown>().pushback;
                            follow14 = eventData.selectedObject.GetComponent<cooldown>().followPlayer;
                        }
                        else
                        {
                            w24 = eventData.selectedObject.name;
                            cd24 = eventData.selectedObject.GetComponent<cooldown>().cd;
                            pb24 = eventData.selectedObject.GetComponent<cooldown>().pushback;
                            follow24 = eventData.selectedObject.GetComponent<cooldown>().followPlayer;
                        }
                        break;

                }

                // Example with 2 players: player 2's second pick moves currentPlayer to 3 and
                // weaponNumber to 1, and the weapon buttons except "?" are enabled again.
                if (weaponNumber < 2)
                {
                    weaponNumber += 1;
                }
                else
                {
                    currentPlayer++;
                    weaponNumber = 1;
                    foreach (Button bu in GameObject.Find("menu4").GetComponentsInChildren<Button>())
                    {
                        if (bu.name != "?")
                        {
                            bu.interactable = true;
                        }
                    }
                }
                if (currentPlayer > players)
                {
                    // menuState moves to state 5 and starts the match before pointsToWin is set,
                    // which is fine because Update reads it later. With 3 players it becomes 15.
                    menuState(true);
                    currentPlayer = 1;
                    pointsToWin = players * 5;
                }
                weaponTurnText.text = "PLAYER " + currentPlayer + " WEAPON " + weaponNumber;

            }
        }
        






    }
    public void restart(bool esc)
    {
        // In state 1, Escape or the back button quits. Escape elsewhere reloads the scene; the
        // back button steps back one menu and then resets the buttons of the menu it arrives at.
        if (state == 1)
        {
            Application.Quit();
        }
        else if (esc)
        {
            Application.LoadLevel(Application.loadedLevel);
            if (onlineMode)
            {
                PhotonNetwork.Disconnect();
            }
            Cursor.visible = true;
        }
        else
        {
            Debug.Log("Wuut");
            menuState(false);
            resetUI();
        }
    }
    void resetUI()
    {
        colorTurnText.text = "PLAYER 1 COLOR";
        Debug.Log(99);
        // Resetting while menu0 is shown drops the Photon connection. Menu2 gets all its buttons
        // back, and menu4 gets all except "?".
        if (menu0.activeInHierarchy)
        {
            PhotonNetwork.Disconnect();
            Debug.Log(0);
        }
        if (menu2.activeInHierarchy)
        {
            foreach (Button bu in menu2.GetComponentsInChildren<Button>())
            {

                bu.interactable = true;

            }
        }
        if (menu4.activeInHierarchy)
        {
            foreach (Button bu in menu4.GetComponentsInChildren<Button>())
            {
                if (bu.name != "?")
                {
                    bu.interactable = true;
                }

            }
        }
    }

    void OnGUI()
    {

    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer p)
    {
        Debug.Log("PLAYER: " + p.ID + " LEFT!");
        // Only the master frees the slots. Example: the leaver held ids {1,2} and taken was
        // {T,T,T,F}, so it becomes {F,F,T,F}. Ids outside 1 to 4 are ignored.
        if (PhotonNetwork.isMasterClient) {

            bool[] taken = (bool[])PhotonNetwork.room.customProperties["players"];

            
            
            foreach (int lobbyId in (int[])p.customProperties["players"])
            {
                switch (lobbyId)
                {
                    case 1:
                        taken[0] = false;
                        break;
                    case 2:
                        taken[1] = false;
                        break;
                    case 3:
                        taken[2] = false;
                        break;
                    case 4:
                        taken[3] = false;
                        break;
                }
            }

           
            
             PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "players", taken } });
           int c = 1;
             foreach (bool slotTaken in taken)
             {
                 Debug.Log("PLAYER: "+ c +"  " + slotTaken);
                 c++;
             }
             
        
        }
        


    }

    public void ServerList(bool refresh)
    {
        int len = PhotonNetwork.GetRoomList().Length;
        Debug.Log("?Cells: " + len);
        // Destroy takes effect at the end of the frame, so the children stay and their indexes do
        // not shift during this loop.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Destroy(grid.transform.GetChild(i).gameObject);
        }
       



        if (len > 0)
        {
            foreach (RoomInfo ri in PhotonNetwork.GetRoomList())
            {
                // One cell per room, showing its name and its player count out of the maximum.
                GameObject cell = Instantiate(cellPrefab);
                cell.GetComponent<Button>().interactable = true;
                cell.transform.SetParent(grid.transform);
                cell.transform.FindChild("name").GetComponent<Text>().text = ri.name;
                cell.transform.FindChild("size").GetComponent<Text>().text = ri.playerCount + "/" + ri.maxPlayers;
            }

        }

    }

    void forwardMenuState(bool forward)
    {
        // A non-master client clears localTurn, so menuState will not move it out of state 3. The
        // master is not affected.
        if (!PhotonNetwork.isMasterClient)
        {
            localTurn = false;
        }
        menuState(forward);
    }

    void nextPlayer()
    {

        currentPlayer += 1;
        Debug.Log("PLAYER " + currentPlayer);

    }

    void choseMap(int map_)
    {
        map = map_;
        // Setting localTurn lets even a non-master client step on from state 3.
        localTurn = true;
        menuState(true);
        Debug.Log("CHOSEN MAP " + map);
    }

    [RPC]
    void updateColorText(string s)
    {
        colorTurnText.text = s;
    }

    [RPC]
    void takeWeapon(int player, int weapon, string weaponName, float weaponCD, float weaponPB)
    {
        Debug.Log("PLAYER: " + player + " WEAPON: " + weapon + " IS: " + weaponName + " WITH: " + weaponCD + " CD AND: " + weaponPB + " Pushback");
        switch (player)
        {
            case 1:
                if (weapon == 1)
                {
                    w11 = weaponName;
                    cd11 = weaponCD;
                    pb11 = weaponPB;
                }
                else
                {
                    w21 = weaponName;
                    cd21 = weaponCD;
                    pb21 = weaponPB;
                }
                break;
            case 2:
                if (weapon == 1)
                {
                    w12 = weaponName;
                    cd12 = weaponCD;
                    pb12 = weaponPB;
                }
                else
                {
                    w22 = weaponName;
                    cd22 = weaponCD;
                    pb22 = weaponPB;
                }
                break;
            case 3:
                if (weapon == 1)
                {
                    w13 = weaponName;
                    cd13 = weaponCD;
                    pb13 = weaponPB;
                }
                else
                {
                    w23 = weaponName;
                    cd23 = weaponCD;
                    pb23 = weaponPB;
                }
                break;
            case 4:
                if (weapon == 1)
                {
                    w14 = weaponName;
                    cd14 = weaponCD;
                    pb14 = weaponPB;
                }
                else
                {
                    w24 = weaponName;
                    cd24 = weaponCD;
                    pb24 = weaponPB;
                }
                break;
        }

    }

    [RPC] 
    void updateScoreText(int players)
    {
        scoreText3.enabled = true;
        scoreText3.color = c3;
        if (players > 3)
        {
            scoreText4.enabled = true;
            scoreText4.color = c4;
        }

    }

    /// <summary>
    /// id is a PhotonView id on a color button. Its Image color becomes the color for slot player,
    /// and the button is disabled for everyone.
    /// </summary>
    [RPC]
    void takeColor(int id, int player)
    {
       

        // A slot outside 1 to 4 stores no color, though the button is still disabled.
        switch (player)
        {
            case 1:
                c1 = PhotonView.Find(id).gameObject.GetComponent<Image>().color;
                Debug.Log("PLAYER 1 Color taken!" + PhotonView.Find(id).gameObject.GetComponent<Image>().color.ToString());
                break;
            case 2:
                c2 = PhotonView.Find(id).gameObject.GetComponent<Image>().color;
                Debug.Log("PLAYER 2 Color taken!" + PhotonView.Find(id).gameObject.GetComponent<Image>().color.ToString());
                break;
            case 3:
                c3 = PhotonView.Find(id).gameObject.GetComponent<Image>().color;
                Debug.Log("PLAYER 3 Color taken!" + PhotonView.Find(id).gameObject.GetComponent<Image>().color.ToString());
            

            break;
            case 4:
                c4 = PhotonView.Find(id).gameObject.GetComponent<Image>().color;
                Debug.Log("PLAYER 4 Color taken!" + PhotonView.Find(id).gameObject.GetComponent<Image>().color.ToString());
                break;

        }

        PhotonView.Find(id).gameObject.GetComponent<Button>().interactable = false;
        Debug.Log(" 1 " + c1.ToString() + " 2 " + c2.ToString() + " 3 " + c3.ToString() + " 4 4 " + c4.ToString());
    }
}
