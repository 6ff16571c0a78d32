using UnityEngine;
using Unity.Netcode;
using System;
using System.IO;
using Saving;
using System.Linq;
using UnityEngine.SceneManagement;

/*
 *  Enregistre la partie (on call juste save() quelque part pour sauvegarder)
 *  (la principale utilité est là dans le player)
 */

namespace Saving
{

    /// <summary>
    /// Keeps the current checkpoint's zone and number in network variables so the host can write
    /// them when it leaves.
    /// </summary>
    public class SaveHandler : NetworkBehaviour
    {
        //Ici on trouve le spawnpoint actuel des joueurs pour l'enregistrer
        public NetworkVariable<int> zone = new NetworkVariable<int>();
        public NetworkVariable<int> numero = new NetworkVariable<int>();
        public GameObject spawnPoint;
        // Set while Save retries, so a path that stays unwritable is tried twice, not without end.
        private bool retrying;
        private void Update()
        {
            var s = SceneManager.GetActiveScene();
            // Menu scenes have no spawn points to track.
            if(s.name == "Menu" || s.name == "PauseMenu"){
                return;
            }
            // An unset spawnPoint throws here. The catch then takes the first tagged spawn point
            // whose number equals the stored one; zone is not compared.
            try{
                if (spawnPoint.GetComponent<SpawnPoint>().numero != numero.Value || spawnPoint.GetComponent<SpawnPoint>().zone != zone.Value) {
                    (zone.Value, numero.Value) = (spawnPoint.GetComponent<SpawnPoint>().zone,spawnPoint.GetComponent<SpawnPoint>().numero);
                    Debug.Log($"updated save value : {(spawnPoint.GetComponent<SpawnPoint>().zone,spawnPoint.GetComponent<SpawnPoint>().numero)}");
                }
            }catch{
                GetComponent<SaveHandler>().spawnPoint = GameObject.FindGameObjectsWithTag("SpawnPoint").First(sp => sp.gameObject.GetComponent<SpawnPoint>().numero == numero.Value);
            }
        }



        // Enregistre une partie dans le dossier.
        public void Save(){
            // File layout is a header line, then zone, then number, e.g. "NDOT SAVE FILE\n2\n5".
            string filepath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ndot", "save.ndot");
            string filetext = "";
            filetext += "NDOT SAVE FILE\n";
            filetext += zone.Value;
            filetext += "\n"; 
            filetext += numero.Value;
            
            try{
                using (StreamWriter writer = new StreamWriter(filepath))
                {
                    writer.Write(filetext);
                }
            } catch {
                try{System.IO.File.Create(filepath).Dispose();}
                catch{System.IO.Directory.CreateDirectory(Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ndot", "data"));}
                if (!retrying)
                {
                    retrying = true;
                    Save();
                    retrying = false;
                }
            }
        }
        public void Save(int newZone, int newNumero){
            (zone.Value, numero.Value) = (newZone, newNumero);
            Save();
        }


    }
}
