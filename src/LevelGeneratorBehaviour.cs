/*
 * Keeps a square grid of road tiles around the player. Each call creates every missing tile and
 * destroys at most one tile that is out of range. Whenever the tile set changes, GameStory is told
 * to refresh its goal targets. The static accessor exposes this object as the parent for pooled
 * inactive targets.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGeneratorBehaviour : MonoBehaviour
{
    public int m_MapSize = 4;
    public GameObject m_RoadPrefab;
    public SnowMobileBehaviour m_player;
    Vector3 roadTileSize = new Vector3(24f, 0f, 24f);
    Dictionary<TileKey, GameObject> m_ActiveTiles = new Dictionary<TileKey, GameObject>();
    private static GameObject g_LevelGenerator;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        GenerateLevel();
    }

    public void GenerateLevel()
    {
        bool isNewTileGenerated = false;
        Vector3 meCenter = m_player.transform.position;
        Vector3 mapRange = m_MapSize * roadTileSize / 2;

        Vector3 lowCorner = meCenter - mapRange;
        // The cast truncates toward zero. With m_MapSize 4 and 24-unit tiles the range is 48, so a
        // player at (100, 0, 100) gives a low corner of (52, 0, 52) and x = z = 2. The inclusive
        // loops then cover tiles 2 to 6, a 5 by 5 block.
        int x = (int)(lowCorner.x / roadTileSize.x);
        int z = (int)(lowCorner.z / roadTileSize.z);
        int width = m_MapSize;
        int height = m_MapSize;
        HashSet<TileKey> keysInUse = new HashSet<TileKey>();
        for (int i = x; i <= x + width; i++)
        {
            for (int j = z; j <= z + height; j++)
            {
                TileKey key = new TileKey(i, j);
                keysInUse.Add(key);
                if (!m_ActiveTiles.ContainsKey(key))
                {
                    GameObject tile = createNewTile(i, j);
                    m_ActiveTiles.Add(key, tile);
                    isNewTileGenerated = true;
                }
            }
        }

        foreach (TileKey tileKey in m_ActiveTiles.Keys)
        {
            if (!keysInUse.Contains(tileKey))
            {
                GameObject toDelete = m_ActiveTiles[tileKey];
                m_ActiveTiles.Remove(tileKey);
                Destroy(toDelete);
                isNewTileGenerated = true;
                // The loop stops right after the removal because the dictionary cannot keep being
                // enumerated once it has changed. Any further stale tiles are removed on later
                // calls.
                break;
            }
        }

        if (isNewTileGenerated)
        {
            GameStory story = FindObjectOfType<GameStory>();
            story.updateGoalsState();
        }
    }

    private GameObject createNewTile(int x, int z)
    {
        GameObject tile = Instantiate(m_RoadPrefab);
        Vector3 location = calculateTileLocation(x, z);
        tile.transform.position = location;
        return tile;
    }

    private Vector3 calculateTileLocation(int x, int z)
    {
        return new Vector3(x * roadTileSize.x, 0, z * roadTileSize.z);
    }

    internal static GameObject getGlobalInstance()
    {
        if (!g_LevelGenerator)
        {
            var levelGenerator = FindObjectOfType<LevelGeneratorBehaviour>();
            if (!levelGenerator)
            {
                return null;
            }
            g_LevelGenerator = levelGenerator.gameObject;
        }
        return g_LevelGenerator;
    }

    /// <summary>
    /// Grid coordinates used as the dictionary key; default struct equality compares x and z.
    /// </summary>
    struct TileKey
    {
        public readonly int x, z;
        public TileKey(int p1, int p2)
        {
            x = p1;
            z = p2;
        }

        public override string ToString()
        {
            return "(" + x + "," + z + ")";
        }
    }
}
