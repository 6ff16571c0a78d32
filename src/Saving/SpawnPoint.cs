/*
 * Holds a zone and number that identify a spawn point, and exposes the world x and y of sp's
 * transform.
 */
using UnityEngine;
using Unity.Netcode;

namespace Saving {
    public class SpawnPoint : NetworkBehaviour
    {
        public int zone;
        public int numero;

        [SerializeField] private GameObject sp;

        public float x
        {
            get { return sp.transform.position.x; }
        }
        public float y
        {
            get { return sp.transform.position.y; }
        }



    }
}
