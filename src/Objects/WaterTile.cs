/*
 * Replaces a water tile with newTile once a crate rests on it. On the host, OnTriggerStay2D sets
 * the shared isInWater flag for a Crate-tagged overlap, while every peer stores that crate in
 * _crate. FixedUpdate then hides the crate, shows newTile and deactivates this tile. CollideWith
 * detects crates by a short raycast instead and tallies crateNb.
 */
using Unity.Netcode;
using UnityEngine;

namespace Objects
{
    public class WaterTile : NetworkBehaviour
    {
        public NetworkVariable<bool> isInWater;
        [SerializeField] GameObject newTile;
        public NetworkVariable<int> crateNb = new NetworkVariable<int>(0);
        GameObject _crate;
        
        private void FixedUpdate()
        {
            // _crate is set only in OnTriggerStay2D, so a peer whose trigger has not yet recorded
            // the crate waits for it.
            if (isInWater.Value && _crate != null)
            {
                _crate.SetActive(false);
                newTile.SetActive(true);
                // An inactive object gets no further FixedUpdate or trigger callbacks, so the swap
                // runs once.
                this.gameObject.SetActive(false);
            }
        }
        

        void CollideWith()
        {
            
            Collider2D isCollided =
                Physics2D.Raycast(transform.position - new Vector3(0, 1), transform.position + new Vector3(0, 1), 1.0f).collider;
            
            Debug.DrawLine(transform.position - new Vector3(0, 1), transform.position + new Vector3(0, 1));
            if (IsHost && isCollided is not null && isCollided.CompareTag("CrateCollision"))
            {
                
                isInWater.Value = true;
                // crateNb grows by one for each Crates entry before the first entry whose name
                // matches the hit crate's Crate._gameObject name. With Crates A, B, C and C hit,
                // it grows by 2; with no match, it grows by the list length. It is never reset, so
                // repeated calls add up.
                foreach (GameObject crate in gameObject.GetComponentInParent<Water>().Crates)
                {
                    if (crate.name == isCollided.gameObject.GetComponentInParent<Crate>()._gameObject.name)
                    {
                        return;
                    }
                    crateNb.Value++;
                }
                
            }
        }
        
        
        private void OnTriggerStay2D(Collider2D other)
        {
            if (IsHost && other.CompareTag("Crate"))
            {
                isInWater.Value = true;
                _crate = other.gameObject;

                return;
            }
            if (other.CompareTag("Crate"))
            {
                _crate = other.gameObject;
            }
        }
        
    }
}
