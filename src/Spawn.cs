/*
 * Finds the teleporter linked to the saved spawn number and arms it so the players are moved
 * there. The coroutine started in Awake tries once per frame: it copies SaveHandler.numero from
 * the Save object, looks for a TP whose newSpawnPoint carries a SpawnPoint with the same numero,
 * and sets that TP's canTp. Any exception, such as no Save object or no matching TP existing yet,
 * is logged and the attempt repeats on the next frame.
 */
using System.Collections;
using System.Linq;
using Saving;
using Unity.Netcode;
using UnityEngine;

public class Spawn : NetworkBehaviour
{
    private NetworkVariable<int> savedNumero = new(0);
    private bool hasSpawned = false;
    void Awake()
    {                  
        Debug.Log("Trying to spawn...");
        StartCoroutine(WaitForTP());
        if (hasSpawned)
        {
            StopCoroutine(WaitForTP());
            
        }
    }

    private IEnumerator WaitForTP()
    {
        // The save's number is copied below only while this still holds 4444, so it is read once
        // and later attempts reuse it.
        savedNumero.Value = 4444;
        while (!hasSpawned)
        {
            

            try
            {
                var saveObject = GameObject.FindGameObjectWithTag("Save");

                if (savedNumero.Value == 4444)
                {
                    savedNumero.Value = saveObject.GetComponent<SaveHandler>().numero.Value;
                }
                
                    var tpObject = GameObject.FindGameObjectsWithTag("TP").First(tp =>
                        tp.GetComponent<TP>().newSpawnPoint.GetComponent<SpawnPoint>().numero ==
                        savedNumero.Value);
                        try
                        {
                            tpObject.GetComponent<TP>().canTp.Value = true;
                        }
                        catch
                        {
                            // pass
                        }
                
                        Debug.Log("Has spawned");
                        hasSpawned = true;
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }


            // Waits one frame between attempts so scene objects have time to appear.
            yield return null;
        }
    }
}
