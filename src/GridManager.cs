/*
 * Spawns a grid of tile prefabs at startup, centered on the origin with 3 units between tiles.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class GridManager : MonoBehaviour
{
    [SerializeField] private int _width;

    [SerializeField] private int _height;

    [SerializeField] private Tile _tilePrefab;
    
    
    private void Start()
    {
        GenerateGrid();
    }
    
    private void GenerateGrid()
    {
        // Integer division sets the bounds: _width 4 gives x = -6, -3, 0, 3, and _width 3 gives
        // -4, -1, 2.
        for (int x = -_width * 3 / 2; x < _width * 3 / 2; x += 3)
        {
            for (int y = -_height * 3 / 2; y < _height * 3 / 2; y += 3)
            {
                var spawnedTile = Instantiate(_tilePrefab, new Vector3(x, y), Quaternion.identity);
                spawnedTile.name = $"Tile{x}_{y}";
            }
        }
        
        
    }
}
