/*
 * Teleports every player to newSpawnPoint once exactly four are inside this trigger. The enter and
 * exit handlers count Player-tagged colliders and, on the host, set canTp when the count is four;
 * Spawn also sets it directly. The host's Update then stores newSpawnPoint in SaveHandler, flags
 * each player's IsTping with the target position, and clears canTp so the move fires once.
 */
using System.Linq;
using Movements;
using Saving;
using Unity.Netcode;
using UnityEngine;

public class TP : NetworkBehaviour
{
    [SerializeField] public GameObject newSpawnPoint;
    public NetworkVariable<bool> canTp = new(false);
    
    private int playersNbr = 0;

    void Update()
    {
        
        try
        {
            // While the player named Dog is grabbed, teleporting waits. If no Dog exists, First
            // throws and the catch lets Update go on.
            if (GameObject.FindGameObjectsWithTag("Player").First(player => player.name == "Dog").GetComponentInParent<Movements.Movements>().isGrabbed.Value)
            {
                return;
            }
        }
        catch
        {
            //pass
        }
        
        if (canTp.Value && IsHost)
        {
            GameObject.FindGameObjectWithTag("Save").GetComponent<SaveHandler>().spawnPoint = newSpawnPoint;

            foreach (var playerObject in GameObject.FindGameObjectsWithTag("Player"))
            {
                playerObject.gameObject.GetComponentInParent<IsTping>().isTping.Value = true;
                playerObject.gameObject.GetComponentInParent<IsTping>().spawnPoint.Value =
                    newSpawnPoint.gameObject.transform.position;
            }

            // Clearing it stops the teleport from repeating on following frames.
            canTp.Value = false;
        }
    }
    
    void OnTriggerEnter2D(Collider2D other)
    {
        
        if (other.gameObject.CompareTag("Player"))
        {
            playersNbr++;
        }

        // playersNbr is enters minus exits; teleporting is armed only at exactly four. Only the
        // server writes canTp, so the count a client keeps from its own triggers is not written.
        if (IsHost)
        {
            canTp.Value = playersNbr == 4;
        }
    }
    
    void OnTriggerExit2D(Collider2D other)
    {
        
        if (other.gameObject.CompareTag("Player"))
        {
            playersNbr--;
        }

        if (IsHost)
        {
            canTp.Value = playersNbr == 4;
        }
    }
    
}
