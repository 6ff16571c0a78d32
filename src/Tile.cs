/*
 * Component for the tile prefab that GridManager spawns; its Start and Update are empty.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
