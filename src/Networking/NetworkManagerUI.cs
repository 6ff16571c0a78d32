/*
 * Drives the main menu for a small local-network session: it shows and hides menu panels, starts a
 * host or a client, and lets the host load the saved zone for everyone. Start makes sure a
 * NetworkManager exists and stops any running session, and Awake wires each button. The host
 * button shows its address as an eight-character code from IPDetector, and the join button decodes
 * the typed code back into an address before starting the client. The flags _inOption,
 * _isConnected and _isClientConnected record which screen the back button must undo. Update caps
 * the session at the host plus one client and rebinds the sound slider and fullscreen toggle.
 */
using System;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Unity.Netcode.Transports.UTP;
using System.Net.Sockets;
using TMPro;
using Networking;
using Saving;
using SceneManagement = UnityEngine.SceneManagement;



namespace Networking
{ 
public class NetworkManagerUI : NetworkBehaviour
{
    [SerializeField] private Button hostBtn;
    [SerializeField] private GameObject host;
    
    [SerializeField] private Button clientBtn;
    [SerializeField] private GameObject client;

    [SerializeField] private Button optionBtn;
    [SerializeField] private GameObject option;

    [SerializeField] private Button backBtn;
    [SerializeField] private GameObject back;

    [SerializeField] private Button joinBtn;
    [SerializeField] private GameObject join;
    [SerializeField] private Button leaveBtn;
    [SerializeField] private GameObject leave;
    [SerializeField] private Button playBtn;
    [SerializeField] private GameObject play;
    [SerializeField] private GameObject title;
    [SerializeField] private TextMeshProUGUI IP;
    [SerializeField] private GameObject ip;
    [SerializeField] private TextMeshProUGUI Input;
    [SerializeField] private GameObject input;

    [SerializeField] private GameObject networkManager;

    [SerializeField] private GameObject trueTitle;

    [SerializeField] private Slider soundSld;
    [SerializeField] private GameObject sound;

    [SerializeField] private Toggle fullscreenTgl;
    [SerializeField] private GameObject fullscreen;

    [SerializeField] private AudioSource audioSrc;

    
    /// <summary>
    /// This is set only when Start spawns the NetworkManager prefab; otherwise it stays null.
    /// </summary>
    private GameObject networkManagerInstance;
    

    /// <summary>
    /// True while the sound and fullscreen settings are open, so the back button closes them
    /// instead of leaving a session.
    /// </summary>
    private bool _inOption;

    /// <summary>
    /// Set when this menu started a host; the back button then disconnects the client and shuts the
    /// host down.
    /// </summary>
    private bool _isConnected;

    /// <summary>
    /// Set on entering the join screen, before any connection is made; the back button clears it.
    /// </summary>
    private bool _isClientConnected;

    
    
    /// <summary>
    /// Runs after Awake. It spawns the prefab only when no object carries the NetworkManager tag,
    /// then shuts down any session the singleton was running, so the menu starts offline.
    /// </summary>
    private void Start()
    {
        var noGameObject = true;

        foreach (var gameObject in GameObject.FindObjectsByType<GameObject>(FindObjectsSortMode.None))
        {
            if (gameObject.CompareTag("NetworkManager"))
            {
                noGameObject = false;
            }
        }

        if (noGameObject)
        {
            networkManagerInstance = Instantiate(networkManager);
        }

        NetworkManager.Singleton.Shutdown();

        // The slider starts at the volume of the object named Audio Source. When that object is
        // missing, audioSrc keeps its inspector value; when found, audioSrc is overwritten with
        // its AudioSource lookup.
        var audioObject = GameObject.Find("Audio Source");
        if (audioObject != null)
        {
            audioSrc = audioObject.GetComponent<AudioSource>();
            if (audioSrc == null)
            {
                Debug.Log("pas d'audio source");
                return;
            }
            soundSld.value = audioSrc.volume;
            return;
        }
        Debug.Log("pas de gameobject avec ce nom");
    }

    /// <summary>
    /// Listeners are attached once here, before Start runs; the bare blocks below only scope each
    /// registration.
    /// </summary>
    private void Awake()
    {
        leaveBtn.onClick.AddListener(Application.Quit);
        
        playBtn.onClick.AddListener(() =>
        {
            
            // Only the host loads a scene, so a client's press does nothing.
            // NetworkManager.SceneManager carries connected clients into the loaded scene.
            if (IsHost)
            {
                var saveObj = GameObject.FindGameObjectWithTag("Save");
                // This keeps the save object alive through the Single-mode load below, which would
                // otherwise unload it with this scene.
                DontDestroyOnLoad(saveObj);
                var scene = "";

                // Reads zone and numero from .ndot/save.ndot in the user's home folder into the
                // save object's network variables. Any exception from the read, the parse or the
                // component lookups falls back to Zone 1.
                try
                {
                    (saveObj.GetComponent<SaveHandler>().zone.Value, saveObj.GetComponent<SaveHandler>().numero.Value) =
                        Parser.ParseFileToData(
                            System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ndot", "save.ndot"));
                    
                    // Zones 1 to 4 map to their scenes; any other value, such as 0 or 5, loads
                    // TestScene rather than Zone 1.
                    scene = saveObj.GetComponent<SaveHandler>().zone.Value switch
                    {
                        1 => "Zone 1",
                        2 => "Zone 2",
                        3 => "Zone 3",
                        4 => "Zone 4",
                        _ => "TestScene"
                    };
                }
                catch
                {
                    scene = "Zone 1";
                }

                NetworkManager.SceneManager.LoadScene(
                    scene,
                    SceneManagement.LoadSceneMode.Single);
            }
        });
        

        {
            // The host starts first, then the title panels are swapped for the play, back and
            // address displays.
            hostBtn.onClick.AddListener(() =>
            {
                NetworkManager.Singleton.StartHost();
                _isConnected = true;
                host.SetActive(false);
                client.SetActive(false);
                title.SetActive(false);
                leave.SetActive(false);

                play.SetActive(true);
                back.SetActive(true);

                ip.SetActive(true);

                trueTitle.SetActive(false);

                option.SetActive(false);

                // Each octet encodes to two characters, so a four-octet address yields exactly
                // eight, the length the join decoder reads; PadLeft only acts on a shorter result.
                IP.text = IPDetector.FormatIP(IPDetector.GetIp()).PadLeft(8, '0');
                
            });
        }

        {
            // This only opens the address entry. No connection starts until the join button is
            // pressed, even though _isClientConnected is set now.
            clientBtn.onClick.AddListener(() =>
            {
                _isClientConnected = true;

                host.SetActive(false);

                client.SetActive(false);

                title.SetActive(false);

                leave.SetActive(false);

                join.SetActive(true);

                input.SetActive(true);

                back.SetActive(true);

                option.SetActive(false);

                trueTitle.SetActive(false);
            });
        }

        {
            // Opens the sound and fullscreen settings; _inOption tells the back button to close
            // them.
            optionBtn.onClick.AddListener(() =>
            {
                _inOption = true;
                host.SetActive(false);
                client.SetActive(false);
                option.SetActive(false);
                title.SetActive(false);
                leave.SetActive(false);
                back.SetActive(true);

                trueTitle.SetActive(false);

                sound.SetActive(true);

                fullscreen.SetActive(true);
            });
        }

        {
            joinBtn.onClick.AddListener(() =>
            {
                var ip = "";
                for (var i = 0; i < 8; ++i)
                {
                    if (i % 2 == 0)
                    {
                        // Input.text must hold at least eight characters, or indexing past its end
                        // throws. Skipping A drops the leading zero, so A5 decodes to 5 rather
                        // than 05.
                        if (Input.text[i] - 65 != 0)
                        {
                            ip += (Input.text[i] - 65).ToString();
                        }
                    }
                    else
                    {
                        ip += Input.text[i];
                        if (i != 7)
                        {
                            ip += ".";
                        }
                    }
                }

                // The address must be set on the transport before StartClient reads it; the port
                // stays as configured on the transport.
                NetworkManager.GetComponent<UnityTransport>().ConnectionData.Address = ip;
                NetworkManager.Singleton.StartClient();
                
                join.SetActive(false);

                input.SetActive(false);

                trueTitle.SetActive(false);
            });
        }

        {

            // Undoes whichever screen is open, checking _inOption first and then whether this menu
            // is hosting.
            backBtn.onClick.AddListener(() =>
            {
                if (_inOption)
                {
                    _inOption = false;
                    // While hosting or after entering the join screen, only the options button is
                    // shown again. From the title screen, the whole title menu returns and the
                    // settings panels hide.
                    if (_isConnected || _isClientConnected)
                    {
                        option.SetActive(true);
                    }
                    else
                    {
                        host.SetActive(true);

                        client.SetActive(true);
                        
                        leave.SetActive(true);

                        option.SetActive(true);

                        title.SetActive(true);
                        
                        back.SetActive(false);

                        trueTitle.SetActive(true);


                        sound.SetActive(false);

                        fullscreen.SetActive(false);
                    }
                    
                }
                else
                {
                    if (_isConnected)
                    {
                        // ConnectedClientsIds includes the host's own id at index 0, so index 1 is
                        // the one client Update allows; it is disconnected before the host shuts
                        // down.
                        if (NetworkManager.ConnectedClientsIds.Count > 1)
                        {
                            NetworkManager.DisconnectClient(NetworkManager.ConnectedClientsIds[1]);
                        }
                        NetworkManager.Singleton.Shutdown();

                        _isConnected = false;
                        

                        host.SetActive(true);

                        join.SetActive(false);

                        client.SetActive(true);

                        input.SetActive(false);
                        
                        ip.SetActive(false);
                        
                        play.SetActive(false);

                        title.SetActive(true);

                        back.SetActive(false);

                        leave.SetActive(true);

                        trueTitle.SetActive(true);

                        option.SetActive(true);
                    }
                    else
                    {
                        
                        // Reached from the join screen whether or not join was pressed. Shutdown
                        // stops the client if StartClient ran, and the menu returns to the title.
                        NetworkManager.Singleton.Shutdown();
                        _isClientConnected = false;

                        join.SetActive(false);

                        ip.SetActive(false);

                        input.SetActive(false);

                        host.SetActive(true);

                        client.SetActive(true);

                        title.SetActive(true);

                        back.SetActive(false);

                        leave.SetActive(true);

                        trueTitle.SetActive(true);

                        option.SetActive(true);
                    }
                }
            });
        }
    }

    /// <summary>
    /// This runs every frame on host and clients alike, but only a hosting menu trims connections.
    /// </summary>
    public void Update()
    {
        if (_isConnected)
        {
            if (IsHost)
            {
                // Index 0 is the host itself and index 1 the first client; ids from index 2 on are
                // disconnected, capping the session at two players.
                if (NetworkManager.ConnectedClientsIds.Count > 2)
                {
                    for (int i = 2; i < NetworkManager.ConnectedClientsIds.Count; ++i)
                    {
                        NetworkManager.DisconnectClient(NetworkManager.ConnectedClientsIds[i]);
                    }
                }
            }
        }

        // Update runs every frame, so each listener replaces the last one instead of adding to it.
        if (soundSld is not null)
        {
            soundSld.onValueChanged.RemoveAllListeners();
            // The volume goes straight to the audioSrc chosen in Start, when it is set.
            soundSld.onValueChanged.AddListener((volume =>
            {
                Debug.Log("sound");
                if (audioSrc is not null)
                {
                    audioSrc.volume = volume;
                }

            }));
        }

        if (fullscreenTgl is not null)
        {
            // Logs every frame while the toggle field is assigned.
            Debug.Log("fullscreen");

            fullscreenTgl.onValueChanged.RemoveAllListeners();
            fullscreenTgl.onValueChanged.AddListener((isOn =>
                {
                    Fullscreenonoff(isOn);
                }));
            
        }
    }

    /// <summary>
    /// Makes the window fullscreen exactly when the toggle is on.
    /// </summary>
    public void Fullscreenonoff(bool isOn)
    {
        if (isOn == false)
        {
            Screen.fullScreen = false;
        }
        else
        {
            Screen.fullScreen = true;
        }
    }
}
}
