/*
 * Holds a scene-assigned crate list that child WaterTile components search by name.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;


namespace Objects
{
    public class Water : MonoBehaviour
    {
        [SerializeField]public List<GameObject> Crates;

        
    }
}
