/*
 * Runs a grid level editor: a cursor held in screen pixels, driven by the mouse or the right
 * stick, carries a half-transparent ghost of the chosen block, snapped to whole world units, and
 * clicks, drags and the right button place or delete blocks. Each placed block is also recorded in
 * currentMap, a Map of Block entries found by position. save writes that map as JSON to a
 * .sqbrwlMap file under Application.dataPath/maps, and load rebuilds the scene from such a file by
 * instantiating the prefab that matches each blockType. With mirroring on, placements and
 * deletions are also applied at x reflected about the column x = 5. UI buttons reach the class
 * through OnSubmit, which dispatches on the selected object's tag, and through the public menu and
 * popup toggles. Update works in a fixed order: cursor input first, then an early return while the
 * load or database popup is open, then ghost tracking, placing and deleting.
 */
using UnityEngine;
using System.Collections;
using InControl;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine.EventSystems;

public class levelEditor : MonoBehaviour
{

    /// <summary>
    /// Parent of every placed block; Awake reads its "Default" child for the starting layout, and
    /// load and clear parent new blocks here.
    /// </summary>
    public GameObject mapBase;
    public GameObject savePopUp;
    public GameObject loadPopUp;
    public GameObject cellPrefab;
    public GameObject grid;
    public GameObject blockMenu;
    public GameObject hazardMenu;
    public GameObject databasePopup;
    public GameObject b1x1, b3x3, b5x5, bsaw;
    /// <summary>
    /// Last snapped world cell the drag branch of Update handled; a block is painted only when the
    /// cursor's rounded cell differs from it, so holding the button still never stacks blocks on
    /// one cell.
    /// </summary>
    Vector3 prevMousePos;
    bool _keyPressed = false;
    /// <summary>
    /// True only while the overwrite coroutine's three-second window runs; a save in that window
    /// overwrites instead of checking for an existing file.
    /// </summary>
    bool overwriteBool = false;
    
    /// <summary>
    /// Name, without extension, of the map last picked in the load list; load, upload and delete
    /// act on it and do nothing while it is empty.
    /// </summary>
    string selectedMapIO = string.Empty;


    public GameObject selectableButton;
    
    public float height = 1;
    public float width = 35;
    /// <summary>
    /// Tint for ghosts, which take its RGB with alpha fixed at 0.5; placed blocks are reset to
    /// opaque white.
    /// </summary>
    public Color color = Color.white;
    /// <summary>
    /// Lower-cased text of the last build button. It names the prefab under Resources/mapEditor
    /// and, with a leading "b", the blockType, so a button reading "3x3" gives prefab "3x3" and
    /// type b3x3. Empty means no block is chosen yet, which stops ghost respawning and drag
    /// painting.
    /// </summary>
    string currentBlockString = string.Empty;
    /// <summary>
    /// Ghost following the cursor; a click places this very object and spawns a fresh ghost, and
    /// right-button deletion is centred on it.
    /// </summary>
    GameObject targetedGobj;
    /// <summary>
    /// Ghost at the reflected cell, kept only while mirrorObjects is on.
    /// </summary>
    GameObject targetedGobjMirror;

    /// <summary>
    /// Name of the map last loaded or saved; saving under this name overwrites without the prompt.
    /// </summary>
    string lastLoadedOrSavedMap = string.Empty;

    bool mirrorObjects = true;
    /// <summary>
    /// Cursor in screen pixels, not world units; every world use goes through Camera.main. It
    /// starts at the screen centre.
    /// </summary>
    Vector3 cursorPosition;

    public Text mapSaveName;

    Vector2 origo = new Vector2(-12, 12);

    /// <summary>
    /// Set once the mouse moves and cleared only when the right stick passes 0.25, so the device
    /// used last drives the cursor.
    /// </summary>
    bool mouseMoving = false;
    /// <summary>
    /// World x of the mirror axis: a cell at x is mirrored to 2 * middle - x, so x 2 goes to 8 and
    /// x 5 to itself.
    /// </summary>
    float middle = 5f;

    public GameObject loadDelete;
    public AudioSource au;
    public Text saveText;
    /// <summary>
    /// saveText is set to this colour on each save, and Update fades its alpha from there.
    /// </summary>
    public Color saveTextStartColor;
    /// <summary>
    /// Saved form of a level. Only the tiles list is serialised, and JsonIgnore keeps each Block's
    /// scene object out of the file.
    /// </summary>
    public class Map
    {
        public List<Block> tiles = new List<Block>();

        /// <summary>
        /// Linear search with exact float equality, so a block is found only at the very
        /// coordinates it was stored with; callers pass rounded cells. Returns null when no block
        /// is there.
        /// </summary>
        public Block getTileAt(Vector2 pos)
        {
            
            foreach (Block tile in tiles)
            {
                
                if (tile.x == pos.x && tile.y == pos.y)
                {
                    return tile;
                }
            }

            return null;

        }

        /// <summary>
        /// Keeps at most one block per cell: an existing block with the same x and y is dropped
        /// first, then the new one is appended. The break ends the loop right after Remove, because
        /// continuing to enumerate a changed List throws. The replaced block's GameObject is not
        /// destroyed here.
        /// </summary>
        public void setTile(Block tile)
        {
            Debug.Log("BLOCK SET: " + tile.x);
            foreach (Block b in tiles)
            {
                if (b.x == tile.x && b.y == tile.y)
                {
                    
                    tiles.Remove(b);
                    break;
                }
            }
           
           
            tiles.Add(tile);
        }

        /// <summary>
        /// Removes and returns the first block at exactly pos, or returns null. Returning straight
        /// after Remove stops the enumeration over the changed list. Destroying the GameObject is
        /// left to the caller.
        /// </summary>
        public Block removeTile(Vector2 pos)
        {
            Debug.Log("REMOVE: " + pos);
            foreach (Block tile in tiles)
            {
                if (tile.x == pos.x && tile.y == pos.y)
                {
                    tiles.Remove(tile);
                    return tile;
                }
            }
            return null;
        }

    }

    /// <summary>
    /// One placed tile: its world cell, its kind for rebuilding, and the scene object, which exists
    /// only at run time.
    /// </summary>
    public class Block
    {
        public float x, y;
        public blockType type;
        [JsonIgnore]
        public GameObject go;
    }

    /// <summary>
    /// Replaced as a whole by load; clear only swaps its tiles list.
    /// </summary>
    Map currentMap = new Map();
    /// <summary>
    /// Member names are a build button's text with a leading "b", and addBlockToMap parses them by
    /// name. Newtonsoft writes enums as numbers by default, so reordering the members changes what
    /// existing map files load as.
    /// </summary>
    public enum blockType
    {
        b1x1,
        b3x3,
        b5x5,
        bsaw
        
    }

    /// <summary>
    /// Pixels per frame the cursor moves at full right-stick deflection.
    /// </summary>
    private int speed = 2;



    /// <summary>
    /// Seconds since a letter key or mouse move reset it; stick steps are applied only while it
    /// exceeds 9, and pushing the stick sets it to 10.
    /// </summary>
    float mouseResetCounter = 10f;
    /// <summary>
    /// Registers each child of mapBase's "Default" object as a b5x5 tile, so the starting layout
    /// counts as occupied and is destroyed by clear and load like any placed block. Awake runs
    /// before any Update, so the map is filled before input is handled.
    /// </summary>
    void Awake()
    {
        Cursor.visible = true;
        Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        
        cursorPosition = new Vector3(Screen.width / 2, Screen.height / 2);


        prevMousePos = new Vector3(Mathf.Round(mouse.x), Mathf.Round(mouse.y), 0);

           int children = mapBase.transform.FindChild("Default").childCount;
        Debug.Log("DEFAULT: " + children);
        for (int i = 0; i < children; ++i)
        {
            GameObject b = mapBase.transform.FindChild("Default").GetChild(i).gameObject;
            addBlockToMap(b,true);
        }

    }

    
    void Start()
    {
        
    }
    bool checkCursor(bool mouse, Vector3 newPos)
    {
        if(!mouse)
        {
            Vector3 checkCamCords = Camera.main.ScreenToWorldPoint(newPos);

            if (checkCamCords.x < -12)
            {
                cursorPosition.x += 2;
                return true;
            }
            if (checkCamCords.x > 22)
            {
                cursorPosition.x -= 2;
                return true;
            }
            if (checkCamCords.y > 10)
            {
                cursorPosition.y -= 2;
                return true;
            }
            if (checkCamCords.y < -10)
            {
                cursorPosition.y += 2;
                return true;
            }

        }
        else
        {
            Vector3 checkCamCords = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            if(checkCamCords.x < -12 || checkCamCords.x > 22 || checkCamCords.y > 10 || checkCamCords.y < -10)
            {
                cursorPosition = new Vector3(Screen.width / 2, Screen.height / 2);
                return true;
            }

        }

        return false;

    }

    /// <summary>
    /// Holding any letter from A to Z sets mouseResetCounter to 0, so stick values below the 0.25
    /// threshold do not move the cursor for the next 9 seconds; pushing the stick past 0.25 ends
    /// that at once.
    /// </summary>
    private void CheckForKeyboard()
    {
        if (Input.GetKey(KeyCode.A)
          || Input.GetKey(KeyCode.B)
          || Input.GetKey(KeyCode.C)
          || Input.GetKey(KeyCode.D)
          || Input.GetKey(KeyCode.E)
          || Input.GetKey(KeyCode.F)
          || Input.GetKey(KeyCode.G))
        {
            mouseResetCounter = 0f;
        }
        if (Input.GetKey(KeyCode.H)
          || Input.GetKey(KeyCode.I)
          || Input.GetKey(KeyCode.J)
          || Input.GetKey(KeyCode.K)
          || Input.GetKey(KeyCode.L)
          || Input.GetKey(KeyCode.M)
          || Input.GetKey(KeyCode.N)
          || Input.GetKey(KeyCode.O))
        {
            mouseResetCounter = 0f;
        }
        if (Input.GetKey(KeyCode.P)
          || Input.GetKey(KeyCode.Q)
          || Input.GetKey(KeyCode.R)
          || Input.GetKey(KeyCode.S)
          || Input.GetKey(KeyCode.T)
          || Input.GetKey(KeyCode.U)
          || Input.GetKey(KeyCode.V))
        {
            mouseResetCounter = 0f;
        }
        if (Input.GetKey(KeyCode.W)
          || Input.GetKey(KeyCode.X)
          || Input.GetKey(KeyCode.Y)
          || Input.GetKey(KeyCode.Z))
        {
            mouseResetCounter = 0f;
        }
        
    }


    void Update()
    {
        // Fades the save notice: alpha drops by 1 per second of frame time until save restores the
        // colour.
        saveText.color = new Color(saveText.color.r, saveText.color.g, saveText.color.b, saveText.color.a - (Time.deltaTime * 1f));
        mouseResetCounter += Time.deltaTime;

        CheckForKeyboard();

         // Leaves the editor for the game scene; changes not yet saved to a file are dropped with
         // the scene.
         if (InputManager.ActiveDevice.MenuWasPressed
            || Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("game");
        }

         // Reselects selectableButton whenever nothing is selected, so controller navigation and
         // submit always have a target.
         if (EventSystem.current.currentSelectedGameObject == null)
         {
             EventSystem.current.SetSelectedGameObject(selectableButton);
         }

        Vector2 rightStick = InputManager.ActiveDevice.RightStick.Value;

        if (rightStick.magnitude > 0.25f)
        {
            mouseMoving = false;
            mouseResetCounter = 10f;
        }

         // Mouse motion above 0.1 hands the cursor to the mouse. Otherwise the stick moves it by
         // speed pixels per frame; a stick at (0.5, -1) moves it 1 pixel right and 2 down.
         if (Mathf.Abs(Input.GetAxis("mouse x")) > 0.1f || Mathf.Abs(Input.GetAxis("mouse y")) > 0.1f)
         {
             mouseMoving = true;
         }
         else
         {
             
                 float stepX = rightStick.x * speed;
                 float stepY = rightStick.y * speed;
                 Vector3 newCursorValues = new Vector3(cursorPosition.x + stepX, cursorPosition.y + stepY); 


                 // The bounds test uses the position from before this frame's step, so the cursor
                 // can take one step past the editing area (world x -12 to 22, y -10 to 10) before
                 // the next frame puts it back at the screen centre.
                 if (mouseResetCounter > 9f)
                 {
                     Vector3 checkCamCords = Camera.main.ScreenToWorldPoint(cursorPosition);

                     if (checkCamCords.x < -12 || checkCamCords.x > 22 || checkCamCords.y > 10 || checkCamCords.y < -10)
                     {
                         cursorPosition = new Vector3(Screen.width / 2, Screen.height / 2);
                     }
                     else
                     {
                         cursorPosition = newCursorValues;

                     }

                 }

             
         }
       
        
         // While the mouse drives the cursor, it follows the pointer directly and zeroing the
         // counter keeps stick steps from applying.
         if (mouseMoving)
         {

             mouseResetCounter = 0f;

             if (mouseResetCounter < 9f)
             {

                 cursorPosition = Input.mousePosition;
             }

         }

         // While the load list or the database popup is open, nothing below runs: no ghost
         // tracking, placing or deleting.
         if (loadPopUp.activeSelf || databasePopup.activeSelf)
         {
             return;
         }

         if (Input.GetKeyDown(KeyCode.A))
         {
             Debug.LogError(currentMap.tiles.Count);
         }

        if (targetedGobj != null)
        {

            // Ghosts snap by rounding, so a world point of (3.6, -1.4) puts the ghost at (4, -1).
            Vector3 pos = Camera.main.ScreenToWorldPoint(cursorPosition);
            targetedGobj.transform.position = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), 0);

            if (mirrorObjects)
            {
                if (targetedGobjMirror == null)
                {
                    // Created on demand, out of view at x -20, when mirroring is switched on while
                    // a block is held.
                    targetedGobjMirror = (GameObject)Instantiate(Resources.Load("mapEditor/" + currentBlockString), new Vector3(-20, 0, 0), Quaternion.identity);

                    targetedGobjMirror.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0.5f);
                    targetedGobjMirror.GetComponent<SpriteRenderer>().sortingOrder = 0;
                }

                // With middle 5, a cursor cell of x -3 gives diff 8 and a mirror x of 13.
                float diff = middle - Mathf.Round(pos.x);

                targetedGobjMirror.transform.position = new Vector3(middle + diff, Mathf.Round(pos.y), 0);


            }

        }
        // Turning mirroring off drops the mirror ghost; the block above recreates it if mirroring
        // comes back on while a block is held.
        if (!mirrorObjects)
        {
            if (targetedGobjMirror != null)
            {
                Destroy(targetedGobjMirror);
            }
        }

      


        // A click places the held ghost only when the ray at the cursor hits nothing and the
        // cursor lies inside checkBoundaries' area.
        if (Input.GetMouseButtonDown(0) || InputManager.ActiveDevice.LeftTrigger.WasPressed)
        {



            if (!CastRay(false) && !checkBoundaries())
            {
                Debug.LogError(1);
                if (targetedGobj != null)
                {
                    au.PlayOneShot(au.clip, 1f);
                    // The ghost itself becomes the placed block: parented to mapBase, moved to
                    // layer 9, made opaque and registered. A new ghost is spawned below.
                    targetedGobj.transform.parent = mapBase.transform;
                    
                    targetedGobj.layer = 9;
                    targetedGobj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

                    addBlockToMap(targetedGobj,false);
                    
                }

                if (targetedGobjMirror != null)
                {
                    Debug.LogError(1);
                    // When the mirror lands on the same cell as the original (the centre column) or
                    // on a cell that holds a block, the ghost is destroyed instead of being placed.
                    if (targetedGobjMirror.transform.position != targetedGobj.transform.position && currentMap.getTileAt(targetedGobjMirror.transform.position) == null)
                    {
                        Debug.LogError(2);
                        targetedGobjMirror.transform.parent = mapBase.transform;
                       
                        targetedGobjMirror.layer = 9;
                        targetedGobjMirror.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

                        addBlockToMap(targetedGobjMirror,false);
                    }
                    else
                    {
                        if (targetedGobjMirror != null)
                        {
                            Destroy(targetedGobjMirror);
                        }
                    }
                }
                
               

                Debug.Log("Holding");
                if (currentBlockString != string.Empty)
                {
                    // Fresh ghosts start at x -20 and move to the cursor on the next Update that
                    // tracks them.
                    targetedGobj = (GameObject)Instantiate(Resources.Load("mapEditor/" + currentBlockString), new Vector3(-20, 0, 0), Quaternion.identity);

                    targetedGobj.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0.5f);
                    targetedGobj.GetComponent<SpriteRenderer>().sortingOrder = 0;


                    if (mirrorObjects)
                    {

                        targetedGobjMirror = (GameObject)Instantiate(Resources.Load("mapEditor/" + currentBlockString), new Vector3(-20, 0, 0), Quaternion.identity);

                        targetedGobjMirror.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0.5f);
                        targetedGobjMirror.GetComponent<SpriteRenderer>().sortingOrder = 0;


                    }
                }
            }

        }
        // Painting while held: each time the cursor enters a new whole-unit cell, a block is
        // spawned directly at that cell without using the ghost. Moving within one cell does
        // nothing, because prevMousePos already equals it.
        if (Input.GetMouseButton(0) || InputManager.ActiveDevice.LeftTrigger.IsPressed)
        {
            
            Vector3 mousePosVector = Camera.main.ScreenToWorldPoint(cursorPosition);

            if (new Vector3(Mathf.Round(mousePosVector.x), Mathf.Round(mousePosVector.y), 0) != prevMousePos)
            {


                prevMousePos = new Vector3(Mathf.Round(mousePosVector.x), Mathf.Round(mousePosVector.y), 0);

                

                    if (currentBlockString != string.Empty && !CastRay(false) && !checkBoundaries())
                    {
                        au.PlayOneShot(au.clip, 1f);
                        GameObject block = (GameObject)Instantiate(Resources.Load("mapEditor/" + currentBlockString), prevMousePos, Quaternion.identity);
                        block.transform.parent = mapBase.transform;

                        
                        block.layer = 9;

                        addBlockToMap(block,false);
                        block.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);



                        if (mirrorObjects)
                        {
                            float diff = middle - Mathf.Round(prevMousePos.x);

                            // A cell on the centre column maps onto itself (x 5 gives 5), so no
                            // second block is spawned there and the same cell is not registered
                            // twice. Nor is one spawned on a mirror cell that holds a block.
                            if (middle + diff != prevMousePos.x && currentMap.getTileAt(new Vector2(middle + diff, prevMousePos.y)) == null)
                            {
                                Debug.LogError("SAME POSITION!!");
                                GameObject block2 = (GameObject)Instantiate(Resources.Load("mapEditor/" + currentBlockString), new Vector3(middle + diff, prevMousePos.y, 0), Quaternion.identity);
                                block2.transform.parent = mapBase.transform;

                                addBlockToMap(block2,false);

                                block2.layer = 9;
                                block2.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);


                            }


                        }
                    }
                Debug.Log("New mouse: " + prevMousePos);
            }
        }
        else if (Input.GetMouseButton(1) || InputManager.ActiveDevice.RightTrigger.IsPressed)
        {
            CastRay(true);
            Debug.Log("Right Click!");
        }
    }


    /// <summary>
    /// Records a scene object as a Block at its current position. With init the type is always
    /// b5x5, which the default layout uses. Otherwise the type is parsed from currentBlockString,
    /// so "saw" becomes bsaw, and Enum.Parse throws for text that names no member. setTile then
    /// replaces any block recorded at that exact position.
    /// </summary>
    void addBlockToMap(GameObject block,bool init)
    {
        Block b = new Block();
        b.x = block.transform.position.x;
        b.y = block.transform.position.y;
        b.go = block;
       
      
        blockType type;
        if(init)
        {
            type = blockType.b5x5;
        }
        else
        {
            type = (blockType)System.Enum.Parse(typeof(blockType), "b" + currentBlockString);
        }


        b.type = type;

        Debug.Log(type.ToString());

        currentMap.setTile(b);
    }

    /// <summary>
    /// Drops the tile at the object's x and y, since the Vector2 conversion discards z; nothing
    /// happens if none is recorded there. The caller destroys the object.
    /// </summary>
    void removeBlockFromMap(GameObject block)
    {
        
        currentMap.removeTile(block.transform.position);
        
    }



    /// <summary>
    /// With delete false, reports whether the 2D ray at the cursor hits a collider, which is how
    /// placement refuses occupied spots. With delete true it always returns false and instead
    /// destroys every collider's object near the held ghost, and near the mirror ghost while
    /// mirroring, removing its tile as well.
    /// </summary>
    bool CastRay(bool delete)
    {
        Ray ray = Camera.main.ScreenPointToRay(cursorPosition);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

     
        if (hit)
        {
            Debug.DrawLine(ray.origin, hit.point);
            Debug.Log("Hit object: " + hit.collider.transform.name);

            if (!delete)
            {
                return true;
            }
        }

       
        if (delete && targetedGobj != null)
        {
            // The radius covers the held block's footprint plus a small margin: floor(scale/2) +
            // 0.3. A 5-wide block gives 2.3 and a 1-wide block gives 0.3. Nothing is deleted until a
            // block is held; targetedGobjMirror is needed too while mirroring is on.
            Collider2D[] objs = Physics2D.OverlapCircleAll(targetedGobj.transform.position, Mathf.Floor(targetedGobj.transform.localScale.x / 2) + 0.3f);
           
            if (mirrorObjects)
            {
                Collider2D[] objsMirror = Physics2D.OverlapCircleAll(targetedGobjMirror.transform.position, Mathf.Floor(targetedGobjMirror.transform.localScale.x / 2) + 0.3f);

                
                foreach (var obj in objsMirror)
                {
                    if (obj != null)
                    {
                        au.PlayOneShot(au.clip, 1f);
                        Debug.Log("Hit," + obj.transform.name);
                        obj.GetComponent<SpriteRenderer>().color = Color.blue;
                        removeBlockFromMap(obj.gameObject);
                        Destroy(obj.gameObject);

                    }
                }
            }

            // Both overlap lists are gathered before any Destroy, and Destroy takes effect at the
            // end of the frame, so an object inside both circles is handled twice; the second
            // removeTile finds nothing and returns null.
            foreach (var obj in objs)
            {
                if (obj != null)
                {
                    Debug.Log("Hit," + obj.transform.name);
                    obj.GetComponent<SpriteRenderer>().color = Color.blue;
                    removeBlockFromMap(obj.gameObject);
                    Destroy(obj.gameObject);
                }
            }
        
        }

        return false;
    }

    /// <summary>
    /// True when the cursor's world point lies outside x -12.5 to 22.5 or y -10.5 to 10.5. That is
    /// half a unit beyond cells -12..22 and -10..10, so the points that round to the edge cells
    /// stay placeable: x 22.4 is allowed and rounds to 22, while x 22.6 is refused.
    /// </summary>
    bool checkBoundaries()
    {
        Vector3 pf = Camera.main.ScreenToWorldPoint(cursorPosition);
        

        float xMax = 22.5f;
        float xMin = -12.5f;
        float yMax = 10.5f;
        float yMin = -10.5f;

        if (pf.x < xMin || pf.x > xMax || pf.y > yMax || pf.y < yMin)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Update creates or destroys the mirror ghost on the next frame to match the new setting.
    /// </summary>
    public void mirrorChanged()
    {
        mirrorObjects = !mirrorObjects;
        Debug.Log("MIRRR: " + mirrorObjects);
    }

    /// <summary>
    /// Dispatches a UI submit on the selected object's tag. Every tag is tested, but an object has
    /// one tag, so at most one branch runs.
    /// </summary>
    public void OnSubmit(BaseEventData eventData)
    {
        if (eventData.selectedObject.tag == "editor")
        {
            Application.LoadLevel("game");
        }
        // Picking a map moves the load/delete buttons onto the chosen entry and remembers its
        // displayed name for them.
        if (eventData.selectedObject.tag == "mapSelect")
        {
            loadDelete.SetActive(true);
            loadDelete.transform.position = eventData.selectedObject.transform.position;
            Debug.Log("LOADING: " + eventData.selectedObject.transform.FindChild("Text").GetComponent<Text>().text);
            selectedMapIO = eventData.selectedObject.transform.FindChild("Text").GetComponent<Text>().text;
        }
        if (eventData.selectedObject.tag == "load")
        {
            if (selectedMapIO != string.Empty)
            {
                load(selectedMapIO);
            }

            loadDelete.SetActive(false);
        }

        if (eventData.selectedObject.tag == "upload")
        {
            if (selectedMapIO != string.Empty)
            {
                // Passes the chosen map name to the MapDataBaseController found in the scene;
                // FindObjectOfType returns null if there is none.
                FindObjectOfType<MapDataBaseController>().Upload(selectedMapIO);
            }
        }
        if (eventData.selectedObject.tag == "Delete")
        {
            if (selectedMapIO != string.Empty)
            {
                string path = Application.dataPath + "/maps/";


                // A missing file throws FileNotFoundException out of this handler, leaving the
                // list as it was.
                if (!File.Exists(path + selectedMapIO + ".sqbrwlMap"))
                {
                    throw new FileNotFoundException("File does not exists, cannot delete");
                }

                File.Delete(path + selectedMapIO + ".sqbrwlMap");

                Debug.Log("SUCCESFULLED DELETE: " + Application.dataPath + "/maps/" + selectedMapIO + ".sqbrwlMap");
                 // The load list is open here, so the first call closes it and clears
                 // selectedMapIO, and the second reopens it with a fresh file list that no longer
                 // shows the deleted map.
                 activateLoadPopUp();
                 activateLoadPopUp();
                 loadDelete.SetActive(false);
            }
        }
        if (eventData.selectedObject.tag == "buildBlock")
        {
            loadPopUp.SetActive(false);
            loadDelete.SetActive(false);
            if (targetedGobj != null)
            {
                Destroy(targetedGobj);
                
            }
            if (targetedGobjMirror != null)
            {
                Destroy(targetedGobjMirror);

            }
            // The button text, lower-cased, becomes the block id for prefab loading and type
            // parsing. The earlier ghosts are destroyed first, so ghosts of the old choice do not
            // remain.
            string s = eventData.selectedObject.GetComponentInChildren<Text>().text.ToLower();
            Debug.Log("Spawn: " + s);
            currentBlockString = s;
            // Spawned at cursorPosition, which is in screen pixels; Update moves it to the snapped
            // world cell on the next frame that tracking runs.
            targetedGobj = (GameObject)Instantiate(Resources.Load("mapEditor/" + s), cursorPosition, Quaternion.identity);

            targetedGobj.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0.5f);
            targetedGobj.GetComponent<SpriteRenderer>().sortingOrder = 0;

            if (mirrorObjects)
            {
                targetedGobjMirror = (GameObject)Instantiate(Resources.Load("mapEditor/" + s), cursorPosition, Quaternion.identity);

                targetedGobjMirror.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0.5f);
                targetedGobjMirror.GetComponent<SpriteRenderer>().sortingOrder = 0;

            }

            
        }

        

    }

    /// <summary>
    /// Switches between the block and hazard palettes. Only descendants on layer 0 are shown or
    /// hidden, so objects on other layers stay as they are, and the search includes inactive
    /// children. If the Blocks panel is showing, the block content is hidden and the hazard menu
    /// root is shown; otherwise the block content is shown and the hazard menu hidden.
    /// </summary>
    public void activateBlockMenu()
    {
        if(loadPopUp.activeSelf)
        {
            loadPopUp.SetActive(false);
            loadDelete.SetActive(false);
        }

        if(hazardMenu.activeSelf)
        {
            hazardMenu.SetActive(false);
            selectedMapIO = string.Empty;
        }

        
        if (blockMenu.transform.FindChild("Blocks").gameObject.activeSelf)
        {
            foreach (Transform t in blockMenu.GetComponentsInChildren(typeof(Transform), true))
            {
                if(t.gameObject.layer == 0)
                {
                    t.gameObject.SetActive(false);
                }
            }
            // blockMenu is activated again after the loop, so it stays active even if it is itself
            // on layer 0 and the loop hid it.
            blockMenu.SetActive(true);
            selectedMapIO = string.Empty;
            hazardMenu.gameObject.SetActive(true);
        }
        else
        {
            foreach (Transform t in blockMenu.GetComponentsInChildren(typeof(Transform), true))
            {
                if (t.gameObject.layer == 0)
                {
                    t.gameObject.SetActive(true);
                }
            }
            hazardMenu.SetActive(false);
        }
    }

    /// <summary>
    /// Counterpart of activateBlockMenu for hazards: hides blockMenu, then either hides the layer-0
    /// hazard content and brings blockMenu back, or shows the hazard content and keeps blockMenu
    /// hidden.
    /// </summary>
    public void activateHazardMenu()
    {
        if (loadPopUp.activeSelf)
        {
            loadPopUp.SetActive(false);
            loadDelete.SetActive(false);
        }

        if (blockMenu.activeSelf)
        {
            blockMenu.SetActive(false);
            selectedMapIO = string.Empty;
        }

        if (hazardMenu.transform.FindChild("Hazards").gameObject.activeSelf)
        {
            foreach (Transform t in hazardMenu.GetComponentsInChildren(typeof(Transform), true))
            {
                if(t.gameObject.layer == 0)
                {
                    t.gameObject.SetActive(false);
                }
            }
            blockMenu.SetActive(true);
            selectedMapIO = string.Empty;
        }
        else
        {
            foreach (Transform t in hazardMenu.GetComponentsInChildren(typeof(Transform), true))
            {
                if(t.gameObject.layer == 0)
                {
                    t.gameObject.SetActive(true);
                }
            }
            blockMenu.SetActive(false);
        }
    }


    /// <summary>
    /// Destroys each recorded block's object and empties the map. With overRideClear false it also
    /// destroys objects tagged "def", instantiates the Default prefab from Resources at mapBase's
    /// origin and registers its children as b5x5 tiles, giving a fresh default layout. load passes
    /// true because the file supplies the layout.
    /// </summary>
    public void clear(bool overRideClear)
    {
        foreach (Block tile in currentMap.tiles)
        {
            if(tile.go != null)
            {
                Destroy(tile.go);
            }
        }

        // Emptied after the loop, not inside it, because changing the list while it is being
        // enumerated throws.
        currentMap.tiles = new List<Block>();

        if (!overRideClear)
        {
            GameObject[] gObjs = GameObject.FindGameObjectsWithTag("def");

            foreach (var gObj in gObjs)
            {
                Destroy(gObj);
            }

            GameObject mapObj = (GameObject)Instantiate(Resources.Load("Default"), new Vector3(0, 0, 0), Quaternion.identity);
            mapObj.transform.SetParent(mapBase.transform);

            mapObj.transform.localPosition = new Vector3(0, 0, 0);

            int children = mapObj.transform.childCount;
            Debug.Log("DEFAULT: " + children);
            for (int i = 0; i < children; ++i)
            {
                GameObject b = mapObj.transform.GetChild(i).gameObject;
                addBlockToMap(b,true);
            }
        }
    }
    /// <summary>
    /// Returns the first "CustomN", counting from 1, that has no .sqbrwlMap file in the maps
    /// folder; with Custom1 and Custom2 saved, it returns Custom3.
    /// </summary>
    string mapNameGenerator()
    {
        int customName = 1;
        string nameString = "Custom" + customName;
        string path = Application.dataPath + "/maps/";
        while (File.Exists(path + nameString + ".sqbrwlMap"))
        {
            customName++;
            nameString = "Custom" + customName;
            Debug.Log("Mapname: " + nameString);
        }

        Debug.Log("Mapname Return: " + nameString);
        return nameString;

    }
    /// <summary>
    /// Saves currentMap as indented JSON to maps/&lt;name&gt;.sqbrwlMap, taking the name from
    /// mapSaveName and generating one when it is blank. An existing file whose name differs from
    /// the last loaded or saved map starts the overwrite prompt instead of writing. A second press
    /// within its three seconds reaches save(true) through overwriteBool.
    /// </summary>
    public void save(string fName)
    {
        string mapNameText = mapSaveName.text;

        if (overwriteBool)
        {
            save(true);
            return;
        }

        string path = Application.dataPath + "/maps";

        if(string.IsNullOrEmpty(mapNameText) || mapNameText.Trim().Length == 0)
        {
            Debug.Log("EmptyString: Making one for you!");
            mapNameText = mapNameGenerator();
            Debug.Log("NEW MAPNAME! " + mapNameText);
            path = path + "/" + mapNameText + ".sqbrwlMap";
            Debug.Log(path);
            if (File.Exists(path) && lastLoadedOrSavedMap != mapNameText)
            {
                Debug.LogError("File Already Exists!");
                StartCoroutine(overwrite());
                return;
            }
        }
        

        // The path is rebuilt from the folder alone, dropping the file name added in the
        // blank-name branch, and the folder is created on the first save.
        path = Application.dataPath + "/maps";
        Debug.LogError("PATH: " + path);

        if(!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
            Debug.Log("Dir Created! at: " + path);
        }
       
                string json = JsonConvert.SerializeObject(currentMap, Formatting.Indented);
                path = path + "/" + mapNameText + ".sqbrwlMap";
                Debug.Log(path);
                if (File.Exists(path) && lastLoadedOrSavedMap != mapNameText)
                {
                    Debug.LogError("File Already Exists!");
                    StartCoroutine(overwrite());
                    return;
                }

                File.WriteAllText(path, json);
                lastLoadedOrSavedMap = mapNameText;
                Debug.Log("SAVE SUCESSFUL! SAVED MAP: " + mapNameText + ".sqbrlMap");
        
        // Restoring the notice colour restarts its fade in Update.
        saveText.color = saveTextStartColor;
                EventSystem.current.SetSelectedGameObject(selectableButton);
                // Calling the toggle twice leaves the load list open or closed as it was, and when
                // it is open, the second call rebuilds it so the new file appears.
                activateLoadPopUp();
                activateLoadPopUp();
       
    }
    /// <summary>
    /// Writes currentMap under mapSaveName's text with no existence check. It then sets the save
    /// button label back to "SAVE", restarts the save notice, and sends setALot with 2 to the main
    /// camera's components.
    /// </summary>
    public void save(bool overWrite)
    {
        string path = Application.dataPath + "/maps";

                string json = JsonConvert.SerializeObject(currentMap, Formatting.Indented);
                path = path + "/" + mapSaveName.text + ".sqbrwlMap";

                File.WriteAllText(path, json);
                lastLoadedOrSavedMap = mapSaveName.text;
               savePopUp.GetComponentInChildren<Button>().transform.GetComponentInChildren<Text>().text = "SAVE";
              
                Debug.Log("OVERWRITE SAVE SUCESSFUL! SAVED MAP: " + mapSaveName.text + ".sqbrlMap");
                
            
        saveText.color = saveTextStartColor;
               Camera.main.SendMessage("setALot", 2f);
                activateLoadPopUp();
                activateLoadPopUp();


    }

    /// <summary>
    /// Opens a three-second window in which the save button reads "OVERWRITE?" and overwriteBool is
    /// true; afterwards both return to normal. Each save that finds a clash starts another run of
    /// this coroutine.
    /// </summary>
    IEnumerator overwrite()
    {
        overwriteBool = true;
        savePopUp.GetComponentInChildren<Button>().transform.GetComponentInChildren<Text>().text = "OVERWRITE?";
        yield return new WaitForSeconds(3);
        overwriteBool = false;
        savePopUp.GetComponentInChildren<Button>().transform.GetComponentInChildren<Text>().text = "SAVE";
    }

    /// <summary>
    /// Polls once per frame until Y, which overwrites through save(true), or N, which stops without
    /// saving; the loop also ends if _keyPressed is set.
    /// </summary>
    public IEnumerator WaitForInput()
    {
        while (!_keyPressed)
        {
            
           
            if (Input.GetKey(KeyCode.Y))
            {
                save(true);
                break;
            }
            else if (Input.GetKey(KeyCode.N))
            {
                Debug.Log("No Overweite");
                break;
            }
            
            print("Awaiting key input.");
            yield return 0;
        }
    }

    /// <summary>
    /// Writes content as given, with no serialisation, to Resources/maps, a different folder from
    /// the maps folder that load and the load list read.
    /// </summary>
    public void save(string fName, string content)
    {
        string path = Application.dataPath + "/Resources/maps/";

        File.WriteAllText(path + fName + ".sqbrwlMap", content);

        Debug.Log("SAVE SUCESSFUL! SAVED MAP: " + fName + ".sqbrlMap With: " + content);

    }

    /// <summary>
    /// Closes the load list and collapses whichever palette is showing. Hiding Blocks shows the
    /// hazard menu root; then, if Hazards is showing, it is hidden and blockMenu is shown. The save
    /// popup itself is not toggled here.
    /// </summary>
    public void activateSavePopUp()
    {
        if (loadPopUp.activeSelf)
        {
            loadPopUp.SetActive(false);
            loadDelete.SetActive(false);
            selectedMapIO = string.Empty;
        }
        if (blockMenu.transform.FindChild("Blocks").gameObject.activeSelf)
        {
            blockMenu.transform.FindChild("Blocks").gameObject.SetActive(false);
           
            hazardMenu.SetActive(true);
        }

        if (hazardMenu.transform.FindChild("Hazards").gameObject.activeSelf)
        {
            hazardMenu.transform.FindChild("Hazards").gameObject.SetActive(false);
          
            blockMenu.SetActive(true);
            selectedMapIO = string.Empty;
        }
    }

    /// <summary>
    /// Reads maps/&lt;fName&gt;.sqbrwlMap, and ReadAllText throws if the file is missing. An empty
    /// file returns before anything is cleared.
    /// </summary>
    public void load(string fName)
    {
        string content;

        content = File.ReadAllText(Application.dataPath + "/maps/" + fName + ".sqbrwlMap");
       


        if(content == string.Empty)
        {
            return;
        }

        // Passing true skips the default layout, so only the file's blocks remain.
        clear(true);

        // Deserialising gives tiles with no scene objects, since go is not saved; the loop creates
        // one per tile from the prefab fields and links it back.
        currentMap = JsonConvert.DeserializeObject<Map>(content);
        foreach (Block b in currentMap.tiles)
        {
            
            GameObject goType;

            switch (b.type)
            {
                case blockType.b1x1:
                    goType = b1x1;
                    break;
                case blockType.b3x3:
                    goType = b3x3;
                    break;
                case blockType.b5x5:
                     goType = b5x5;
                    break;

                case blockType.bsaw:
                      goType = bsaw;
                      break;

                // Any value outside the enum falls back to the 1x1 prefab.
                default:
                     goType = b1x1;
                    break;
            }
            Vector3 objPos = new Vector3(b.x, b.y, 0);
            GameObject newObj = Instantiate(goType, objPos, Quaternion.identity) as GameObject;

            newObj.transform.parent = mapBase.transform;

            newObj.layer = 9;
            b.go = newObj;
        }

        // Puts the name in the save field and marks it as last used, so saving straight back
        // overwrites this file without the prompt.
        savePopUp.GetComponentInChildren<InputField>().text = fName;

        lastLoadedOrSavedMap = fName;
        loadPopUp.SetActive(false);

    }

    /// <summary>
    /// Toggles the load list. Closing also hides the load/delete buttons and forgets the chosen
    /// map. Opening rebuilds the grid: old entries are destroyed and one button is added per
    /// .sqbrwlMap file in maps. GetFiles throws if the folder does not exist yet.
    /// </summary>
    public void activateLoadPopUp()
    {
        if (loadPopUp.activeSelf)
        {
            loadPopUp.SetActive(false);
            loadDelete.SetActive(false);
            selectedMapIO = string.Empty;
        }
        else
        {
            loadPopUp.SetActive(true);

            Button[] btns = grid.GetComponentsInChildren<Button>();

            // The old buttons are gathered before the new ones are added, and Destroy takes effect
            // at the end of the frame, so only the old entries are removed.
            foreach (var bt in btns)
            {
                Destroy(bt.gameObject);
            }

            DirectoryInfo dir = new DirectoryInfo(Application.dataPath + "/maps/");
            FileInfo[] info = dir.GetFiles();

            foreach (FileInfo f in info)
            {
                if(!f.Name.EndsWith(".meta"))
                {
                    if(f.Name.EndsWith(".sqbrwlMap"))
                    {
                        GameObject b = Instantiate(cellPrefab);
                        b.GetComponent<Button>().interactable = true;
                        b.transform.SetParent(grid.transform);
                        // The shown name is the file name without its extension, so a map name
                        // containing a dot shows, and loads, under its full name.
                        b.transform.FindChild("Text").GetComponent<Text>().text = Path.GetFileNameWithoutExtension(f.Name);
                    }

                }
            }
        }
    }
}
