/*
 * Teleports a networked player to spawnPoint through a two-variable handshake. The server raises
 * isTping, and the owner moves itself. The owner then clears isTping directly if it is the host,
 * or otherwise sets its own stopTping, which the host reads to clear isTping. Other peers make the
 * dog and human colliders triggers while a teleport is pending.
 */
using Movements;
using Unity.Netcode;
using UnityEngine;

public class IsTping : NetworkBehaviour
{
    public NetworkVariable<bool> isTping = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone,NetworkVariableWritePermission.Server);
    public NetworkVariable<bool> stopTping = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone,NetworkVariableWritePermission.Owner);
    public NetworkVariable<Vector3> spawnPoint;

    private void Update()
    {
         if (IsHost)  
         {  
             if(stopTping.Value == true)
             {
                 isTping.Value = false;
             }
             
         } 
        
        if (IsOwner)
        {
            
            // The owner keeps snapping to spawnPoint every frame until it sees isTping cleared,
            // then resets stopTping.
            if (isTping.Value == true)
            {
                transform.position = spawnPoint.Value;
                if (IsHost)
                {
                    isTping.Value = false;
                }
                else
                {
                    stopTping.Value = true;
                }
            }
            else
            {
                stopTping.Value = false;
            }
            
        }
        else
        {
            if (isTping.Value == true)
            {
                
                gameObject.GetComponent<Movements.Movements>().dog.GetComponent<BoxCollider2D>().isTrigger = true;
                gameObject.GetComponent<Movements.Movements>().human.GetComponent<BoxCollider2D>().isTrigger = true;
                
            }
        }
    }
}
