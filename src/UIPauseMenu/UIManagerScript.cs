using Saving;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace UIPauseMenu
{
    /*
     *  Gère les boutons des menus
     */
    public class UIManagerScript : NetworkBehaviour
    {
        [SerializeField] private Slider soundSld;
        [SerializeField] private GameObject sound;
        [SerializeField] private Toggle fullscreenTgl;
        [SerializeField] private GameObject fullscreen;
        [SerializeField] private Button resumeBtn;
        [SerializeField] private GameObject resume;
        [SerializeField] private Button leaveBtn;
        [SerializeField] private GameObject leave;
        [SerializeField] private GameObject networkManager;
        [SerializeField] private NetworkObject canvas;
        public bool b;
        [SerializeField] private AudioSource audioSrc;
        // Start is called before the first frame update
        void Start()
        {   
            // Only the server spawns, so the host spawns the canvas's NetworkObject and the pause
            // menu exists in the networked session.
            if (IsHost)
            {
                canvas.Spawn();
            }
            // The volume slider starts at the volume of the scene object named "Audio Source";
            // without that object the slider keeps its own value.
            GameObject audioObject = GameObject.Find("Audio Source");
            if(audioObject != null)
            {
                audioSrc = audioObject.GetComponent<AudioSource>();
                if(audioSrc == null)
                {
                    Debug.Log("pas d'audio source");
                return;
                }
            soundSld.value = audioSrc.volume;
            }
            else
            {
                Debug.Log("pas de gameobject avec ce nom");
            }
            
        }
        /// <summary>
        /// Sets fullscreen to match the toggle's state.
        /// </summary>
        public void fullscreenonoff(bool isOn){
            if (isOn is false){
                Screen.fullScreen = false;
            }else{
                Screen.fullScreen = true;
            }
        }
        //Updates pour régisser les boutons
        // Update is called once per frame
        void Update()
        {
            
            // Update runs every frame, so each listener replaces the last one instead of adding to it.
            if (soundSld is not null)
            {
                soundSld.onValueChanged.RemoveAllListeners();
                soundSld.onValueChanged.AddListener(delegate (float volume) {
                    Debug.Log("sound");
                    if(audioSrc is not null)
                    {
                        audioSrc.volume = volume;
                    }
                });
            }
                
            if (fullscreenTgl is not null)
            {
                Debug.Log("fullscreen");
                fullscreenTgl.onValueChanged.RemoveAllListeners();
                fullscreenTgl.onValueChanged.AddListener(delegate (bool isOn) {
                   fullscreenonoff(isOn);
                });
            }
                
            resumeBtn.onClick.RemoveAllListeners();
            resumeBtn.onClick.AddListener(delegate() {
                SceneManager.UnloadSceneAsync("PauseMenu");
            });
            leaveBtn.onClick.RemoveAllListeners();
            // The host saves the checkpoint first, then loads Menu through the network scene
            // manager so connected clients follow.
            if (IsHost)
            {
                leaveBtn.onClick.AddListener(delegate() {
                    GameObject.FindGameObjectWithTag("Save").GetComponent<SaveHandler>().Save();
                    NetworkManager.SceneManager.LoadScene("Menu", LoadSceneMode.Single);
                });
                // Returning here means only clients reach the player count below.
                return;
            }
            else
            {
                // A client shuts down its own connection before loading Menu locally.
                leaveBtn.onClick.AddListener(delegate() {
                    NetworkManager.Singleton.Shutdown();
                    SceneManager.LoadScene("Menu", LoadSceneMode.Single);
                });
            }

            //If there are no player we go back to Menu
            int playerCount = 0;
            //On récupère les players actifs
            GameObject[] allGameObjects = FindObjectsByType<GameObject>(FindObjectsSortMode.None);
            //On check chaque objet si c'est un player
            foreach (GameObject go in allGameObjects)
            {
                // Only objects tagged Player count; when none are left, the client returns to
                // Menu.
                if (go.CompareTag("Player"))
                {
                    playerCount += 1;
                }
            }
            //Si il n'y a aucun player qui traine on retourne au menu
            if (playerCount == 0)
            {
                SceneManager.LoadScene("Menu", LoadSceneMode.Single);
            }   
            
        }
    }
}
