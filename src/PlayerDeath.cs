/*
 * Handles a player's death across the network. The owner sets isDead on touching a Mushroom, Wasp
 * or Laser, and the host then saves through SaveHandler and reloads the active scene through the
 * network scene manager. The owner writes isDead and the host writes stopDying, so a remote owner
 * learns to clear isDead by watching stopDying.
 */
using Saving;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerDeath : NetworkBehaviour
{
    private NetworkVariable<bool> isDead = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone,NetworkVariableWritePermission.Owner);
    private NetworkVariable<bool> stopDying = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone,NetworkVariableWritePermission.Server);

    // Update is called once per frame
    void Update()
    {
        if (IsHost)  
        {
            if(stopDying.Value == true)
            {
                // stopDying is cleared on the host's next Update, so it stays raised for about one
                // host frame.
                stopDying.Value = false;
            }
        }
        
        // Runs on each host frame in which isDead is still true, until the owner's reset reaches
        // the host.
        if (isDead.Value == true && IsHost)
        {
            GameObject.FindGameObjectWithTag("Save").gameObject.GetComponent<SaveHandler>().Save();
            Debug.Log("died");
            NetworkManager.SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
            if (IsOwner)
            {
                isDead.Value = false;
            }
            else
            {
                stopDying.Value = true;
            }
        }
        if (IsOwner)
        {
            if (stopDying.Value == true)
            {
                isDead.Value = false;
            }
            
        }
    }
    
    void OnTriggerEnter2D(Collider2D other) {
        // Only the owner writes isDead, so only the owner's own trigger marks its player dead.
        if(IsOwner && (other.gameObject.CompareTag("Mushroom") || other.gameObject.CompareTag("Wasp") || other.gameObject.CompareTag("Laser")))
        {
            isDead.Value = true;
        }
    }
}
