using Saving;
using Unity.Netcode;
using UnityEngine.SceneManagement;
using UnityEngine;

public class TPZone : NetworkBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        // The trigger fires on every peer, but only the server writes the save and loads scenes.
        if (IsHost && other.CompareTag("Player"))
        {
            var nextLevel = "";
            // Zones chain 1 to 2 to 3 to 4, then Menu; any other scene name leads to TestScene.
            switch (SceneManager.GetActiveScene().name)
            {
                case "Zone 1":
                    nextLevel = "Zone 2";
                    break;
                case "Zone 2":
                    nextLevel = "Zone 3";
                    break;
                case "Zone 3":
                    nextLevel = "Zone 4";
                    break;
                case "Zone 4":
                    nextLevel = "Menu";
                    break;
                default:
                    nextLevel = "TestScene";
                    break;
            }
            
            // Resets the saved spawn number so the next level starts at spawn point 0, and clears the
            // tracked checkpoint so SaveHandler looks up checkpoint 0 instead of copying the old one back.
            GameObject.FindGameObjectWithTag("Save").GetComponent<SaveHandler>().numero.Value = 0;
            GameObject.FindGameObjectWithTag("Save").GetComponent<SaveHandler>().spawnPoint = null;
            // Netcode's scene manager loads on the server and brings connected clients along.
            NetworkManager.SceneManager.LoadScene(nextLevel, LoadSceneMode.Single);
        }
    }
    
}
