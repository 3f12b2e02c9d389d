/*
 * Builds and maintains a path of floor tiles on an integer x/z grid from a ring of 30 pooled
 * TileControllers, hiding the oldest tile whenever a new one is placed. Start lays a fixed opening
 * path. After that, PutNextTile (probing with physics raycasts) or NextNewAlg (scanning the pooled
 * tiles' stored coordinates) picks a random free neighbour of the most recent tile that keeps
 * clear of the rest of the path, and raises the new tile from below. Each placement takes a rising
 * tile number and re-sorts render queues by position. The number and direction queries at the end
 * let other code follow the path in placement order.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using static SphereController;

/// <summary>
/// Scene singleton whose Awake builds the tile pool and scatters decorative low tiles; the members
/// that read tileControllers rely on Awake having run first.
/// </summary>
public class TileManager : MonoBehaviour
{
    /// <summary>
    /// Colour every pooled tile gets in Awake and the target of GrayInTiles, while
    /// StandardTileColor is the target of GrayOutTiles.
    /// </summary>
    public Color GrayedTileColor;
    public Color StandardTileColor;

    public static TileManager Instance { get; private set; }

    public GameObject tilePrefab;
    public GameObject lowTilePrefab;
    public GameObject lowTile2Prefab;
    /// <summary>
    /// Number of the last placed tile; placement pre-increments it, so numbers start at 1 and 0 is
    /// free to mean no tile.
    /// </summary>
    public int currentTileNumber = 0;

    /// <summary>
    /// Created in Awake; Start adds three entries and NextNewAlg adds one per tile it places, while
    /// PutNextTile adds none.
    /// </summary>
    public Queue<SphereController.Direction> ballMovingDirections;

    /// <summary>
    /// Fixed ring of pooled tiles filled once by StartPool, so at most tilesAmount tiles of the
    /// path can be visible at once.
    /// </summary>
    private TileController[] tileControllers = new TileController[tilesAmount];
    /// <summary>
    /// Index in tileControllers of the most recently placed tile; Next advances it before use, so
    /// the first placement lands in index 1, not 0.
    /// </summary>
    private int currentTile;
    private const int tilesAmount = 30;
    /// <summary>
    /// How many lowTilePrefab and lowTile2Prefab copies RandomLowTiles scatters during Awake.
    /// </summary>
    public int lowTilesCount;
    public int lowTiles2Count;

    /// <summary>
    /// Starts one tween per pooled tile, hidden ones included, moving _MainColor to
    /// StandardTileColor over time seconds; the getter reads the material each time, so the tween
    /// starts from whatever colour the tile currently has.
    /// </summary>
    public void GrayOutTiles(float time)
    {
        foreach (var tc in tileControllers)
        {
            DOTween.To(() => tc.child.GetComponent<Renderer>().material.GetColor("_MainColor"), (pNewValue) => tc.child.GetComponent<Renderer>().material.SetColor("_MainColor", pNewValue), StandardTileColor, time).SetEase(Ease.InOutQuad);
        }
    }

    /// <summary>
    /// Counterpart of GrayOutTiles that tweens each tile toward GrayedTileColor, the colour Awake
    /// assigns at start.
    /// </summary>
    public void GrayInTiles(float time)
    {
        foreach (var tc in tileControllers)
        {
            DOTween.To(() => tc.child.GetComponent<Renderer>().material.GetColor("_MainColor"), (pNewValue) => tc.child.GetComponent<Renderer>().material.SetColor("_MainColor", pNewValue), GrayedTileColor, time).SetEase(Ease.InOutQuad);
        }
    }

    /// <summary>
    /// Sets the colour at once, with no tween.
    /// </summary>
    private void SetTileColor(TileController tc, Color color)
    {
        tc.child.GetComponent<Renderer>().material.SetColor("_MainColor", color);
    }

    private void Awake()
    {
        // A duplicate destroys its GameObject and leaves the first as the Instance, but still runs
        // setup.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
            Instance = this;
        // StartPool must run before the colour loop below and before Start, since both dereference
        // entries of tileControllers.
        StartPool();
        RandomLowTiles();
        // Created here so that Start, which Unity calls after Awake, can enqueue into it.
        ballMovingDirections = new Queue<SphereController.Direction>();

        foreach (var tc in tileControllers)
        {
            tc.child.GetComponent<Renderer>().material.SetColor("_MainColor", GrayedTileColor);
        }
    }

    /// <summary>
    /// Ranks active tiles by larger z first, then smaller x, and writes the rank to the controller
    /// and as 2000 plus rank to the tile's material. Example: active tiles at (0,3), (-1,3) and
    /// (0,0) rank (-1,3)=0, (0,3)=1 and (0,0)=2, so (0,0) draws last with queue 2002.
    /// </summary>
    void SortRenderQueue()
    {
        var active = new List<TileController>();
        foreach (var controller in tileControllers)
        {
            if (controller.gameObject.activeSelf)
            {
                active.Add(controller);
            }
        }
        var ordered = active.OrderByDescending(tc => tc.z).ThenBy(tc => tc.x).ToList();
        for (int i = 0; i < ordered.Count; i++)
        {
            ordered[i].renderQueue = i;
            // Renderer.material gives each renderer its own material instance, so every tile's
            // queue is set independently within Unity's opaque Geometry range starting at 2000.
            ordered[i].child.GetComponent<Renderer>().material.renderQueue = 2000 + i;
        }
    }

    /// <summary>
    /// Lays 17 fixed tiles with no rise animation; they take numbers 1 to 17 and pool indices 1 to
    /// 17.
    /// </summary>
    void Start()
    {
        PutTile(0, 0);
        PutTile(0, 1);
        PutTile(0, 2);
        PutTile(0, 3);
        PutTile(-1, 3);
        PutTile(-2, 3);
        PutTile(-3, 3);
        PutTile(-3, 2);
        PutTile(-3, 1);
        PutTile(-3, 0);
        PutTile(-3, -1);
        PutTile(-3, -2);
        PutTile(-3, -3);
        PutTile(-2, -3);
        PutTile(-1, -3);
        PutTile(0, -3);
        PutTile(1, -3);
        // do inicjalizacji
        ballMovingDirections.Enqueue(SphereController.Direction.Left);
        ballMovingDirections.Enqueue(SphereController.Direction.Back);
        ballMovingDirections.Enqueue(SphereController.Direction.Right);
    }

    /// <summary>
    /// When run as a coroutine, tries to place a tile every 0.01 seconds indefinitely; a failed
    /// PutNextTile leaves the path unchanged, so the next try repeats the same search.
    /// </summary>
    IEnumerator SpawnTileCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.01f);
            PutNextTile();
        }
    }

    /// <summary>
    /// Grid-based choice of the next tile that reads only the stored x/z of active pooled tiles,
    /// with no physics. A direction is a candidate when its cell is empty, checkIfAvailable1
    /// passes, the three cells one step further out are empty, and checkIfAvailable10 passes for
    /// both the candidate and the cell beyond it. Codes are 1 left, 2 forward, 3 right and 4 back.
    /// </summary>
    public void NextNewAlg()
    {
        var currentT = tileControllers[currentTile];
        int x = currentT.x;
        int z = currentT.z;
        var available = new List<int>();
        
        int nextPosX, nextPosZ;
        nextPosX = x - 1;
        nextPosZ = z;
        // Example for left from (0,0): (-1,0) must be empty, and so must (-2,-1), (-2,0) and
        // (-2,1), so nothing sits directly beyond the new tile or diagonally past it.
        if (tileControllers.Where(tc => tc.z == nextPosZ && tc.x == nextPosX && tc.gameObject.activeSelf).Count() == 0 && checkIfAvailable1(nextPosX, nextPosZ))
        {
            int nPX = nextPosX - 1, nPZ = nextPosZ - 1, nPZ2 = nextPosZ, nPZ3 = nextPosZ + 1;
            if (tileControllers.Where(tc => (tc.x == nPX && tc.z == nPZ && tc.gameObject.activeSelf) || (tc.x == nPX && tc.z == nPZ2 && tc.gameObject.activeSelf) || (tc.x == nPX && tc.z == nPZ3 && tc.gameObject.activeSelf)).Count() == 0)
            {
                if (checkIfAvailable10(nextPosX, nextPosZ) && checkIfAvailable10(nextPosX - 1, nextPosZ))
                    available.Add(1);
            }
        }
        nextPosX = x + 1;
        nextPosZ = z;
        if (tileControllers.Where(tc => tc.z == nextPosZ && tc.x == nextPosX && tc.gameObject.activeSelf).Count() == 0 && checkIfAvailable1(nextPosX, nextPosZ))
        {
            int nPX = nextPosX + 1, nPZ = nextPosZ - 1, nPZ2 = nextPosZ, nPZ3 = nextPosZ + 1;
            if (tileControllers.Where(tc => (tc.x == nPX && tc.z == nPZ && tc.gameObject.activeSelf) || (tc.x == nPX && tc.z == nPZ2 && tc.gameObject.activeSelf) || (tc.x == nPX && tc.z == nPZ3 && tc.gameObject.activeSelf)).Count() == 0)
            {
                if (checkIfAvailable10(nextPosX, nextPosZ) && checkIfAvailable10(nextPosX + 1, nextPosZ))
                    available.Add(3);
            }
        }
        nextPosX = x;
        nextPosZ = z + 1;
        if (tileControllers.Where(tc => tc.z == nextPosZ && tc.x == nextPosX && tc.gameObject.activeSelf).Count() == 0 && checkIfAvailable1(nextPosX, nextPosZ))
        {
            int nPZ = nextPosZ + 1, nPX = nextPosX - 1, nPX2 = nextPosX, nPX3 = nextPosX + 1;
            if (tileControllers.Where(tc => (tc.x == nPX && tc.z == nPZ && tc.gameObject.activeSelf) || (tc.x == nPX2 && tc.z == nPZ && tc.gameObject.activeSelf) || (tc.x == nPX3 && tc.z == nPZ && tc.gameObject.activeSelf)).Count() == 0)
            {
                if (checkIfAvailable10(nextPosX, nextPosZ) && checkIfAvailable10(nextPosX, nextPosZ + 1))
                    available.Add(2);
            }
        }
        nextPosX = x;
        nextPosZ = z - 1;
        if (tileControllers.Where(tc => tc.z == nextPosZ && tc.x == nextPosX && tc.gameObject.activeSelf).Count() == 0 && checkIfAvailable1(nextPosX, nextPosZ))
        {
            int nPZ = nextPosZ - 1, nPX = nextPosX - 1, nPX2 = nextPosX, nPX3 = nextPosX + 1;
            if (tileControllers.Where(tc => (tc.x == nPX && tc.z == nPZ && tc.gameObject.activeSelf) || (tc.x == nPX2 && tc.z == nPZ && tc.gameObject.activeSelf) || (tc.x == nPX3 && tc.z == nPZ && tc.gameObject.activeSelf)).Count() == 0)
            {
                if (checkIfAvailable10(nextPosX, nextPosZ) && checkIfAvailable10(nextPosX, nextPosZ - 1))
                    available.Add(4);
            }
        }

        // With no candidate nothing is placed or enqueued, currentTile stays put, and the next
        // call retries from the same tile.
        if (available.Count == 0)
        {
            return;
        }

        // The chosen code moves the coordinates and records the matching ball direction, keeping
        // ballMovingDirections in step with the tiles this method places.
        int i = Random.Range(0, available.Count);
        switch (available[i])
        {
            case 1: 
                x--;
                ballMovingDirections.Enqueue(Direction.Left);
                break;
            case 2:
                z++;
                ballMovingDirections.Enqueue(Direction.Forward);
                break;
            case 3:
                x++;
                ballMovingDirections.Enqueue(Direction.Right);
                break;
            case 4:
                z--;
                ballMovingDirections.Enqueue(Direction.Back);
                break;
        }

        PutTileFromBottom(x, z);
    }

    /// <summary>
    /// Looks along the row and column through (nextX, nextZ) for active tiles within 10 cells on
    /// each side, not counting the cell itself, and passes when at least two of the four arms are
    /// clear. Example: tiles 3 cells left and 5 cells forward leave right and back clear, so it
    /// returns true; a third blocked arm would make it false.
    /// </summary>
    bool checkIfAvailable10(int nextX, int nextZ)
    {
        int minX = nextX - 10, maxX = nextX + 10, minZ = nextZ - 10, maxZ = nextZ + 10;
        var every = 0;
        if (tileControllers.Where(tc => tc.x >= minX && tc.x < nextX && tc.z == nextZ && tc.gameObject.activeSelf).Count() == 0)
            every++;
        if (tileControllers.Where(tc => tc.x <= maxX && tc.x > nextX && tc.z == nextZ && tc.gameObject.activeSelf).Count() == 0)
            every++;
        if (tileControllers.Where(tc => tc.z >= minZ && tc.z < nextZ && tc.x == nextX && tc.gameObject.activeSelf).Count() == 0)
            every++;
        if (tileControllers.Where(tc => tc.z <= maxZ && tc.z > nextZ && tc.x == nextX && tc.gameObject.activeSelf).Count() == 0)
            every++;
        return every >= 2;
    }

    /// <summary>
    /// Counts how many of the four edge neighbours of (nextX, nextZ) hold an active tile and passes
    /// with at most one. From NextNewAlg the current tile touches the candidate and, when active,
    /// is that one, so any other touching tile rejects the candidate.
    /// </summary>
    bool checkIfAvailable1(int nextX, int nextZ)
    {
        int minX = nextX - 1, maxX = nextX + 1, minZ = nextZ - 1, maxZ = nextZ + 1;
        var every = 0;
        if (tileControllers.Where(tc => tc.x == minX && tc.z == nextZ && tc.gameObject.activeSelf).Count() > 0)
            every++;
        if (tileControllers.Where(tc => tc.x == maxX && tc.z == nextZ && tc.gameObject.activeSelf).Count() > 0)
            every++;
        if (tileControllers.Where(tc => tc.z == minZ && tc.x == nextX && tc.gameObject.activeSelf).Count() > 0)
            every++;
        if (tileControllers.Where(tc => tc.z == maxZ && tc.x == nextX && tc.gameObject.activeSelf).Count() > 0)
            every++;
        return every <= 1;
    }

    /// <summary>
    /// Physics-based choice of the next tile. For each direction, the adjacent cell must have
    /// nothing within 1 unit, and from that cell four 10-unit rays must hit at most two colliders,
    /// none closer than 1 unit. Example: for the left candidate, a hit 6 units forward with the
    /// other three rays clear gives number 1 and bl false, so code 1 is added.
    /// </summary>
    public void PutNextTile()
    {
        var currentT = tileControllers[currentTile];
        int x = currentT.x;
        int z = currentT.z;
        currentT.myBoxCollider.enabled = false; // disable so Raycast doesn't hit the source
        var available = new List<int>();
        // left
        if (!Physics.Raycast(currentT.transform.position, Vector3.left, 1))
        {
            int number = 0;
            var bl = false;
            // number counts arms with any hit within 10 units, and bl flags a hit within 1 unit,
            // that is, something right next to the candidate cell.
            if (Physics.Raycast(currentT.transform.position + Vector3.left, Vector3.forward, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.left, Vector3.forward, 1))
                    bl = true;
                number++;
            }
            if (Physics.Raycast(currentT.transform.position + Vector3.left, Vector3.left, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.left, Vector3.left, 1))
                    bl = true;
                number++;
            }
            // This ray points back at the current tile, which cannot count because its collider
            // was disabled above.
            if (Physics.Raycast(currentT.transform.position + Vector3.left, Vector3.right, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.left, Vector3.right, 1))
                    bl = true;
                number++;
            }

            if (Physics.Raycast(currentT.transform.position + Vector3.left, Vector3.back, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.left, Vector3.back, 1))
                    bl = true;
                number++;
            }
            if (number <= 2 && !bl) available.Add(1);
        }
        // forward
        if (!Physics.Raycast(currentT.transform.position, Vector3.forward, 1))
        {
            int number = 0;
            var bl = false;
            if (Physics.Raycast(currentT.transform.position + Vector3.forward, Vector3.forward, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.forward, Vector3.forward, 1))
                    bl = true;
                number++;
            }
            if (Physics.Raycast(currentT.transform.position + Vector3.forward, Vector3.left, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.forward, Vector3.left, 1))
                    bl = true;
                number++;
            }
            if (Physics.Raycast(currentT.transform.position + Vector3.forward, Vector3.right, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.forward, Vector3.right, 1))
                    bl = true;
                number++;
            }

            if (Physics.Raycast(currentT.transform.position + Vector3.forward, Vector3.back, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.forward, Vector3.back, 1))
                    bl = true;
                number++;
            }
            if (number <= 2 && !bl) available.Add(2);
        }
        // right
        if (!Physics.Raycast(currentT.transform.position, Vector3.right, 1))
        {
            int number = 0;
            var bl = false;
            if (Physics.Raycast(currentT.transform.position + Vector3.right, Vector3.forward, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.right, Vector3.forward, 1))
                    bl = true;
                number++;
            }
            if (Physics.Raycast(currentT.transform.position + Vector3.right, Vector3.left, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.right, Vector3.left, 1))
                    bl = true;
                number++;
            }
            if (Physics.Raycast(currentT.transform.position + Vector3.right, Vector3.right, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.right, Vector3.right, 1))
                    bl = true;
                number++;
            }

            if (Physics.Raycast(currentT.transform.position + Vector3.right, Vector3.back, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.right, Vector3.back, 1))
                    bl = true;
                number++;
            }
            if (number <= 2 && !bl) available.Add(3);
        }
        // back
        if (!Physics.Raycast(currentT.transform.position, Vector3.back, 1))
        {
            int number = 0;
            var bl = false;
            if (Physics.Raycast(currentT.transform.position + Vector3.back, Vector3.forward, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.back, Vector3.forward, 1))
                    bl = true;
                number++;
            }
            if (Physics.Raycast(currentT.transform.position + Vector3.back, Vector3.left, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.back, Vector3.left, 1))
                    bl = true;
                number++;
            }
            if (Physics.Raycast(currentT.transform.position + Vector3.back, Vector3.right, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.back, Vector3.right, 1))
                    bl = true;
                number++;
            }
            if (Physics.Raycast(currentT.transform.position + Vector3.back, Vector3.back, 10))
            {
                if (Physics.Raycast(currentT.transform.position + Vector3.back, Vector3.back, 1))
                    bl = true;
                number++;
            }
            if (number <= 2 && !bl) available.Add(4);
        }

        // If every neighbour failed the strict test, the fallback only asks for 10 clear units
        // straight ahead; if even that finds nothing, the collider is restored and no tile is
        // placed.
        if (available.Count <= 0)
        {
            if (!Physics.Raycast(currentT.transform.position + Vector3.left, Vector3.left, 10)) available.Add(1);
            if (!Physics.Raycast(currentT.transform.position + Vector3.forward, Vector3.forward, 10)) available.Add(2);
            if (!Physics.Raycast(currentT.transform.position + Vector3.right, Vector3.right, 10)) available.Add(3);
            if (!Physics.Raycast(currentT.transform.position + Vector3.back, Vector3.back, 10)) available.Add(4);
        }
        if (available.Count == 0)
        {
            currentT.myBoxCollider.enabled = true;
            return;
        }

        int i = Random.Range(0, available.Count);
        switch (available[i])
        {
            case 1: x--;
                break;
            case 2: z++;
                break;
            case 3: x++;
                break;
            case 4: z--;
                break;
        }
        // Re-enabled before placing, so the next call's rays detect this tile again.
        currentT.myBoxCollider.enabled = true;
        PutTileFromBottom(x, z);
    }

    /// <summary>
    /// Places a tile instantly; only Start uses it, for the opening path. Both placers take the
    /// next pooled tile, reset it with SetUp, move it to (x, 0, z), give it the next number, then
    /// re-sort render queues.
    /// </summary>
    private void PutTile(int x, int z)
    {
        var t = Next();
        t.SetUp();
        t.transform.position = new Vector3(x, 0, z);
        t.Show(x, z, ++currentTileNumber);
        SortRenderQueue();
    }

    /// <summary>
    /// Same as PutTile but reveals the tile through ShowFromBottom; both tile-choosing methods
    /// place through this one.
    /// </summary>
    private void PutTileFromBottom(int x, int z)
    {
        var t = Next();
        t.SetUp();
        t.transform.position = new Vector3(x, 0, z);
        t.ShowFromBottom(x, z, ++currentTileNumber);
        SortRenderQueue();
    }

    /// <summary>
    /// Advances the ring index with wraparound from 29 to 0, so tile number n+30 reuses the object
    /// that held number n.
    /// </summary>
    private TileController Next()
    {
        currentTile++;
        if (currentTile >= tilesAmount) currentTile = 0;
        // A still-active tile here is the oldest on the path; it is hidden and reused for this
        // placement.
        if (tileControllers[currentTile].gameObject.activeSelf) 
        {
            tileControllers[currentTile].gameObject.SetActive(false);
        }
        return tileControllers[currentTile];
    }

    /// <summary>
    /// Returns the tile one ring slot before currentTile, wrapping from slot 0 to slot 29.
    /// </summary>
    private TileController Previos()
    {
        if (currentTile == 0) return tileControllers[29];
        return tileControllers[currentTile - 1];
    }

    /// <summary>
    /// Instantiates the tiles as children of this object and calls SetUp on each; Awake runs it
    /// before anything reads tileControllers.
    /// </summary>
    private void StartPool()
    {
        for (int i = 0; i < tilesAmount; i++)
        {
            var go = Instantiate(tilePrefab);
            go.transform.SetParent(transform);
            tileControllers[i] = go.GetComponent<TileController>();
            tileControllers[i].SetUp();
            tileControllers[i].renderQueue = i;
        }
    }

    /// <summary>
    /// Scatters decorative tiles that are neither pooled nor parented: integer x and z from -50 to
    /// 49, since the int overload of Random.Range excludes its maximum, and a float height between
    /// -2 and -1.
    /// </summary>
    void RandomLowTiles()
    {
        for (int i = 0; i < lowTilesCount; i++) {
            int x = UnityEngine.Random.Range(-50, 50);
            int z = UnityEngine.Random.Range(-50, 50);
            Instantiate(lowTilePrefab, new Vector3(x, UnityEngine.Random.Range(-2f, -1f), z), Quaternion.identity);
        }

        for (int i = 0; i < lowTiles2Count; i++)
        {
            int x = UnityEngine.Random.Range(-50, 50);
            int z = UnityEngine.Random.Range(-50, 50);
            Instantiate(lowTile2Prefab, new Vector3(x, UnityEngine.Random.Range(-2f, -1f), z), Quaternion.identity);
        }
    }

    public int GetTileNumber(int x, int z)
    {
        // Only active tiles count, so a position whose tile has been hidden for reuse reads as
        // empty.
        var last = tileControllers.Where(t => t.x == x && t.z == z && t.gameObject.activeSelf).FirstOrDefault();
        // Returns 0 when no tile on the path sits at (x, z); since real numbers start at 1, 0 means
        // empty.
        if (last == null) return 0;
        return last.tileNumber;
    }

    /// <summary>
    /// Walks through later tile numbers and returns the direction of the first tile that leaves the
    /// axis of travel. Example with the opening path and previousDirection Forward from tile 1 at
    /// (0,0): tiles 2 to 4 keep x at 0, and tile 5 is at (-1,3), so it returns Left. It expects
    /// tileNumber to be on a pooled tile, because last is dereferenced directly.
    /// </summary>
    public Direction NextDirection(int tileNumber, Direction previousDirection)
    {
        var last = tileControllers.Where(tc => tc.tileNumber == tileNumber).FirstOrDefault();
        var found = false;
        while (!found)
        {
            tileNumber++;
            var currentTile= tileControllers.Where(tc => tc.tileNumber == tileNumber).FirstOrDefault();
            // Reaching a number no pooled tile holds, such as one past the newest, ends the walk
            // with a random turn perpendicular to previousDirection. A previousDirection such as
            // None matches neither branch below, so it always ends here with Forward or Back.
            if (currentTile == null)
            {
                if (previousDirection == Direction.Forward || previousDirection == Direction.Back)
                    return UnityEngine.Random.value > 0.5f ? Direction.Right : Direction.Left;
                else
                    return UnityEngine.Random.value > 0.5f ? Direction.Forward : Direction.Back;
            }

            if (previousDirection == Direction.Forward || previousDirection == Direction.Back)
            {
                if (currentTile.x != last.x)
                    return currentTile.x > last.x ? Direction.Right : Direction.Left;
            }
            if (previousDirection == Direction.Right || previousDirection == Direction.Left)
            {
                if (currentTile.z != last.z)
                    return currentTile.z > last.z ? Direction.Forward : Direction.Back;
            }
        }
        return Direction.None;
    }

    /// <summary>
    /// Matches pooled tiles whether or not they are active and returns the first one with that
    /// number, or null.
    /// </summary>
    public TileController TileByNumber(int tileNumber)
    {
        return tileControllers.Where(tc => tc.tileNumber == tileNumber).FirstOrDefault();
    }

    /// <summary>
    /// Returns the direction of the neighbour holding the highest tile number above tileNumber,
    /// checking Forward, Right, Back and Left. It returns None if the tile is missing or no
    /// neighbour is higher. Example: for tile 5 of the opening path at (-1,3), the neighbours read
    /// 0, 4, 0 and 6, so the result is Left.
    /// </summary>
    public Direction HighestNumberDirection(int tileNumber)
    {
        var prevTile = TileByNumber(tileNumber);
        if (prevTile == null) return Direction.None;
        Direction bestDir = Direction.None;
        int bestNumber = tileNumber;
        if (GetTileNumber(prevTile.x, prevTile.z + 1) > bestNumber)
        {
            bestDir = Direction.Forward;
            bestNumber = GetTileNumber(prevTile.x, prevTile.z + 1);
        }
        if (GetTileNumber(prevTile.x + 1, prevTile.z) > bestNumber)
        {
            bestDir = Direction.Right;
            bestNumber = GetTileNumber(prevTile.x + 1, prevTile.z);
        }
        if (GetTileNumber(prevTile.x, prevTile.z - 1) > bestNumber)
        {
            bestDir = Direction.Back;
            bestNumber = GetTileNumber(prevTile.x, prevTile.z - 1);
        }
        if (GetTileNumber(prevTile.x - 1, prevTile.z) > bestNumber)
        {
            bestDir = Direction.Left;
            bestNumber = GetTileNumber(prevTile.x - 1, prevTile.z);
        }
        return bestDir;
    }
}
