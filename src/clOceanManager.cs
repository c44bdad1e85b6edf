/*
 * Keeps a pool of 50 ocean tiles laid end to end along z and recycles them ahead of the camera.
 * Awake builds the pool and lays the tiles out in 10 unit steps starting at z -20. Each Update
 * moves any tile that fell far behind the camera to the slot past the farthest tile, gives it the
 * requested mesh type and raises a static flag for other code to read. tipVirtualIndex counts
 * every slot used so far, so a recycled tile always lands at -20 plus 10 times that count.
 */
using UnityEngine;

public class clOceanManager : MonoBehaviour
{
    [HeaderAttribute("Prefabs")]
    public GameObject oceanTilePrefab;

    [HeaderAttribute("Ocean tiles")]
    public GameObject[] oceanTiles;

    public const int cOCEAN_TILES_COUNT = 50;
    public const float cOCEAN_TILE_LENGTH = 10;
    public static Vector3 cDEFAULT_BIRTH_POS = new Vector3(0, 0, -20);

    [HeaderAttribute("Data")]
    public int tipVirtualIndex;

    public int backTileIndex;
    public int frontTileIndex;

    [HeaderAttribute("TileType")]
    public int requestedTileType;

    private clOceanTile[] oceanTileScripts;

    public static clOceanManager instance;

    public static bool newEnemyRequestFlag = false;


    private void Awake()
    {
        instance = this; 
        CreateTiles();
        // Needs CreateTiles first, because the reset walks the arrays it fills.
        ResetTilesToDefaultPosition();
    }

    public void RequestTileType(int t)
    {
        requestedTileType = t;
    }

    private void CreateTiles() {
        oceanTiles = new GameObject[cOCEAN_TILES_COUNT];
        oceanTileScripts = new clOceanTile[cOCEAN_TILES_COUNT];

        for (int i=0; i<cOCEAN_TILES_COUNT; i++) {

            GameObject newTile = Instantiate(oceanTilePrefab);
            newTile.name = "oceanTile " + i;
            newTile.transform.parent = this.transform;
            oceanTiles[i] = newTile;

            oceanTileScripts[i] = newTile.GetComponent<clOceanTile>();
        }
    }

    public void ResetTilesToDefaultPosition() {
        for (int i = 0; i < cOCEAN_TILES_COUNT; i++) {
            oceanTiles[i].transform.localPosition = cDEFAULT_BIRTH_POS + new Vector3(0, 0, cOCEAN_TILE_LENGTH * i);
            oceanTileScripts[i].SetMeshIndex(3);
        }

        // After a reset the tiles fill slots 0 to 49 at z -20 to 470, so the first recycled tile
        // takes slot 50 at z 480.
        tipVirtualIndex = cOCEAN_TILES_COUNT;
        backTileIndex = 0;
        frontTileIndex = 49;
    }

    private void Update()
    {
        float currentFrontCamZ = clGameRefs.pMainCamera.pTransform.position.z;

        // A loop rather than an if, so a large camera jump recycles several tiles in one frame.
        // With the back tile at -20, recycling starts once the camera's z passes 40.
        while (oceanTiles[backTileIndex].transform.position.z + cOCEAN_TILE_LENGTH < (currentFrontCamZ - 50f)) {
            oceanTiles[backTileIndex].transform.position = cDEFAULT_BIRTH_POS + new Vector3(0, 0, cOCEAN_TILE_LENGTH * tipVirtualIndex);

            oceanTileScripts[backTileIndex].SetMeshIndex(requestedTileType);
            frontTileIndex = backTileIndex;

            float  minTransZ = oceanTiles[backTileIndex].transform.position.z;
            int nextMinIdx = backTileIndex;

            // The new back tile is whichever remaining tile has the smallest z, found by a full
            // scan.
            for (int i=0; i<cOCEAN_TILES_COUNT; i++) {
                if (i != backTileIndex) {
                    if (oceanTiles[i].transform.position.z < minTransZ) {
                        minTransZ = oceanTiles[i].transform.position.z;
                        nextMinIdx = i;
                    }
                }
            }


            backTileIndex = nextMinIdx;
            tipVirtualIndex++;
            newEnemyRequestFlag = true;

        }
    }

}
