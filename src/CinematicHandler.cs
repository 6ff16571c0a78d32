/*
 * Plays a four-step cinematic by sliding the main camera, then loads another scene; the skip
 * button loads it at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CinematicHandler : MonoBehaviour
{

    /// <summary>
    /// Counts advances; the load starts once this reaches exactly four.
    /// </summary>
    private int count;
    private bool isLoading;
    void Update()
    {
        if (Input.GetButtonDown("GoNextCinematic"))
        {
            // Each step shifts the camera 20 units along x, so after four presses it sits 80 units
            // from its start.
            GameObject.FindGameObjectWithTag("MainCamera").transform.position += new Vector3(20, 0);
            count++;
        }

        if (count == 4 && !isLoading)
        {
            Debug.Log("cinematic over");
            // isLoading keeps the load, finished or skipped, from starting again on later frames.
            isLoading = true;
            LoadMenu();
        }

        if (Input.GetButtonDown("SkipCinematic") && !isLoading)
        {
            Debug.Log("skipped");
            isLoading = true;
            LoadMenu();
        }

        void LoadMenu()
        {
            SceneManager.LoadSceneAsync(1);  

        }
    }
    
    
}
