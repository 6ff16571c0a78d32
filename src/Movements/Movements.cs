/*
 * Drives a two-player networked character that shows either a dog or a human body and lets the
 * host's character pick up and throw the other one. Start and OnNetworkSpawn set each body and its
 * menu position from hostBeing and clientBeing. Update handles level keys, movement, facing and
 * animation for the owned object only. A Q press on the host runs Grab() then Throw() on both
 * player objects, so the host's object toggles grab while the other object gets isGrabbed or
 * isThrowed. The carried object's owner follows the carrier and, after a throw, jumps once through
 * the isThrowed and stopThrowed handshake.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity.Netcode;
using UnityEngine.SceneManagement;
using UnityEngine.PlayerLoop;
using System;

namespace Movements
{
    public class Movements : NetworkBehaviour
    {
        /// <summary>
        /// Body choice per peer: 0 shows the dog and any other value the human, so by default the
        /// client is the dog and the host the human.
        /// </summary>
        [SerializeField] private NetworkVariable<int> clientBeing = new NetworkVariable<int>(0);
        [SerializeField] private NetworkVariable<int> hostBeing = new NetworkVariable<int>(1);

        /// <summary>
        /// Written only on the host in Start, for a player object whose body value is nonzero.
        /// </summary>
        public NetworkVariable<bool> isHuman;
        
        /// <summary>
        /// Multiplies raw axis input into velocity in Update.
        /// </summary>
        [SerializeField] private NetworkVariable<float> speed = new NetworkVariable<float>(2);
        public NetworkVariable<bool> isWalking = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);
        public NetworkVariable<bool> isGrabbed = new NetworkVariable<bool>();
        /// <summary>
        /// Owner-written. On the host's object it comes from the throw raycasts, and a carried
        /// object copies it from its carrier so the host's Throw check on that object sees the
        /// carrier's result.
        /// </summary>
        public NetworkVariable<bool> canThrow = new NetworkVariable<bool>(true, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);

        /// <summary>
        /// Raised by the host in Throw. The owner applies the jump once and raises stopThrowed, the
        /// host then clears this flag, and stopThrowed is reset.
        /// </summary>
        public NetworkVariable<bool> isThrowed = new NetworkVariable<bool>();
        public NetworkVariable<bool> stopThrowed = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);

        [SerializeField] public GameObject dog;
        [SerializeField] public GameObject human;
        [SerializeField] private Rigidbody2D rb;
        [SerializeField] private Animator animh;
        [SerializeField] private Animator animd;
        private Vector2 movement;
        public bool isTriggered;
        public bool grab;
        /// <summary>
        /// Last object with a Player-tagged collider that overlapped this one; it is kept after the
        /// overlap ends.
        /// </summary>
        public GameObject player;
        public bool a = false;

        private void Start()
        {
            // Body selection runs only in the Menu scene. Each peer picks the host's object body
            // from hostBeing and the client's from clientBeing, whoever owns it, so both machines
            // show the same bodies.
            if (SceneManager.GetActiveScene().name == "Menu")
            {
                if (IsOwner)
                {
                    if (IsHost)
                    {
                        if (hostBeing.Value==0)
                        {
                            dog.SetActive(true);
                            human.SetActive(false);
                            // The hidden body is moved to Ignore Raycast so raycasts pass over it.
                            human.layer = LayerMask.NameToLayer("Ignore Raycast");
                        }
                        else
                        {
                            isHuman.Value = true;
                            dog.SetActive(false);
                            dog.layer = LayerMask.NameToLayer("Ignore Raycast");
                            human.SetActive(true);
                        }
                    }
                    else if (IsClient)
                    {
                        if (clientBeing.Value == 0)
                        {
                            dog.SetActive(true);
                            human.SetActive(false);
                            human.layer = LayerMask.NameToLayer("Ignore Raycast");
                        }
                        else
                        {
                            dog.SetActive(false);
                            dog.layer = LayerMask.NameToLayer("Ignore Raycast");
                            human.SetActive(true);
                        }
                    }
                }
                else
                {
                    if (IsHost)
                    {
                        if (clientBeing.Value == 0)
                        {
                            dog.SetActive(true);
                            human.SetActive(false);
                            human.layer = LayerMask.NameToLayer("Ignore Raycast");
                        }
                        else
                        {
                            // isHuman is written by the server, so the host sets it on the client's copy.
                            isHuman.Value = true;
                            dog.SetActive(false);
                            dog.layer = LayerMask.NameToLayer("Ignore Raycast");
                            human.SetActive(true);
                        }
                    }
                    else if (IsClient)
                    {
                        if (hostBeing.Value == 0)
                        {
                            dog.SetActive(true);
                            human.SetActive(false);
                            human.layer = LayerMask.NameToLayer("Ignore Raycast");
                        }
                        else
                        {
                            dog.SetActive(false);
                            dog.layer = LayerMask.NameToLayer("Ignore Raycast");
                            human.SetActive(true);
                        }
                    }
                }
            }
        }

        public override void OnNetworkSpawn()
        {
            if (IsOwner)
            {
                if (SceneManager.GetActiveScene().name == "Menu")
                {
                    if (IsHost)
                    {
                        // The host's character starts on the left and the client's on the right,
                        // only when spawning in Menu.
                        transform.position = new Vector2(-4.75f, -1.21f);
                    }
                    else
                    {
                        transform.position = new Vector2(5.17f, -1.21f);
                    }
                }
            }
        }

        private void Update()
        {
            
            // Host half of the throw handshake: once the owner reports the jump as applied, the
            // throw flag is dropped.
            if (stopThrowed.Value == true && IsHost)
            {
                isThrowed.Value = false;
            }

            // Resetting here lets a later throw be applied again.
            if (!isThrowed.Value)
            {
                stopThrowed.Value = false;
            }
            // Grab() is tried first. The same press throws only when Grab() starts no new grab and
            // canThrow is true, so Q alternates between pick up and throw. This runs on every
            // instance on the host, owned or not.
            if (IsHost && Input.GetKeyDown(KeyCode.Q) && !Grab() && canThrow.Value==true)
            {
                Throw();
            }

            // Everything below acts on the local player's own object.
            if (!IsOwner)
            {
                return;
            }

            // inGame ends up true only when neither Menu nor PauseMenu is loaded, so gameplay keys
            // are ignored on menus and while paused.
            bool inGame = true;
            int count = SceneManager.sceneCount;
            for (int i = 0; i < count; i++)
            {
                string s = SceneManager.GetSceneAt(i).name;
                if (s == "Menu" || s=="PauseMenu")
                {
                    inGame = false;
                }
            }
            if (inGame && !a)
            {
                if (IsHost)
                {
                    if (Input.GetButtonDown("ResetLevel"))
                    {
                        // The network scene load reloads the level for both peers.
                        NetworkManager.SceneManager.LoadScene(SceneManager.GetActiveScene().name,
                        LoadSceneMode.Single);
                    }
                }
                if (IsHost)
                {
                    if (Input.GetButtonDown("SkipLevel"))
                    {
                        Saving.SaveHandler save = GameObject.FindGameObjectWithTag("Save").GetComponent<Saving.SaveHandler>();
                        // numero climbs by one up to a cap of 10: at 9 it becomes 10, at 10 it
                        // stays, yet the save and reload still happen.
                        if (save.numero.Value < 10)
                        {
                            save.numero.Value++;
                            save.spawnPoint = null;
                        }
                        save.Save();
                        NetworkManager.SceneManager.LoadScene(SceneManager.GetActiveScene().name,
                        LoadSceneMode.Single);
                    }
                }
                if (IsHost)
                {
                    // The host counts among the connected clients, so a count above two means a
                    // third peer joined; the session is shut down and Menu is loaded.
                    if (NetworkManager.ConnectedClientsIds.Count > 2)
                    {
                        NetworkManager.Singleton.Shutdown();
                        NetworkManager.SceneManager.LoadScene("Menu",LoadSceneMode.Single);
                    }
                }
                animh.SetBool("isGrabbing", grab);
                animd.SetBool("isGrabbed", isGrabbed.Value);

                if (isThrowed.Value == true && stopThrowed.Value == false)
                {
                    // The quaternion y is 0 when facing right and 1 after the 180-degree flip, so
                    // the cast maps 0 to +1 and 1 to -1. The dog's rotation was copied from the
                    // carrier while held, so a carrier at (2,0) facing right held it at (2,4), and
                    // the throw moves it to (9,0).
                    int direction = (int)dog.transform.rotation.y;
                    if (direction == 0)
                    {
                        direction = 1;
                    }
                    else
                    {
                        direction = -1;
                    }
                    this.gameObject.transform.position += new Vector3(7*direction, -4);
                    // Marks the jump as done so it is applied once per throw.
                    stopThrowed.Value = true;
                }

                if (isGrabbed.Value) {
                    // GetComponentInParent checks the object itself first, so these read the
                    // carrier's own Movements and Transform. The held object sits 4 units above
                    // the carrier and faces the same way.
                    canThrow.Value = player.GetComponentInParent<Movements>().canThrow.Value;
                    this.gameObject.transform.position = player.GetComponentInParent<Transform>().position + new Vector3(0, 4);

                    dog.transform.rotation = player.GetComponentInParent<Transform>().rotation;

                }

                // A held player gets no movement, pause or facing input.
                if (isGrabbed.Value)
                {
                    return;
                }
                if (!grab && Input.GetKeyDown("escape"))
                {
                    // The pause scene is loaded only locally and additively. Once it is present,
                    // the scene scan above sets inGame to false and gameplay input stops.
                    SceneManager.LoadScene("PauseMenu", LoadSceneMode.Additive);
                }
                float horizontal = Input.GetAxis("Horizontal");
                float vertical = Input.GetAxis("Vertical");
                // A dead zone of ±0.0001 on both axes decides walking, which also drives both
                // animators.
                if (horizontal > -0.0001 && horizontal < 0.0001 && vertical > -0.0001 && vertical < 0.0001)
                {
                    isWalking.Value = false;
                }
                else
                {
                    isWalking.Value = true;
                }
                animh.SetBool("isWalking", isWalking.Value);
                animd.SetBool("isWalking", isWalking.Value);
                movement = new Vector2(horizontal, vertical);
                // Input is not normalized: a full diagonal of (1,1) at speed 2 gives velocity
                // (2,2), about 2.83 units per second against 2 in a straight line.
                rb.velocity = movement * speed.Value;

                // Negative input turns both bodies 180 degrees about y and positive input restores
                // zero; zero input keeps the last facing.
                if (Input.GetAxis("Horizontal") < 0f)
                {
                    human.transform.rotation = Quaternion.Euler(0, 180, 0);
                    dog.transform.rotation = Quaternion.Euler(0, 180, 0);
                }
                else if (Input.GetAxis("Horizontal") > 0f)
                {
                    human.transform.rotation = Quaternion.Euler(0, 0, 0);
                    dog.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
            }
            // This sits outside the inGame block, so it also runs on menus and while paused.
            // Grab() sets grab only on the host's own object.
            if (grab)
            {
                int direction = (int)human.transform.rotation.y;
                if (direction == 0)
                {
                    direction = 1;
                }else
                {
                    direction = -1;
                }
                // Example facing right at (0,0): start (0,1), middle (6,1.5), end (9,1.5). Each
                // Raycast reaches only 3 units along its direction.
                Vector3 rayStart = transform.position + new Vector3(0.0f, 1.0f);
                Vector3 rayMiddle = new Vector3(transform.position.x + 6 * direction, transform.position.y + 1.5f);
                Vector3 rayEnd = new Vector3(transform.position.x + 6 * direction + direction * 3, transform.position.y + 1.5f);

                RaycastHit2D hit1 = Physics2D.Raycast(rayStart, rayMiddle - rayStart, 3);
                Debug.DrawLine(rayStart, rayMiddle, Color.blue);
                RaycastHit2D hit2 = Physics2D.Raycast(rayMiddle, rayEnd - rayMiddle, 3);
                Debug.DrawLine(rayMiddle, rayEnd, Color.red);
                // A ray that hits nothing has a null collider, so CompareTag throws and the catch
                // treats the path as clear.
                try
                {
                    if (hit1.collider.CompareTag("Crate") || hit1.collider.CompareTag("Wall") || hit1.collider.CompareTag("Wasp") || hit1.collider.CompareTag("Mushroom") || hit1.collider.CompareTag("Stone") || hit1.collider.CompareTag("Door") || hit1.collider.CompareTag("CrateCollision"))
                    {
                        canThrow.Value = false;

                    }
                    else
                    {
                        canThrow.Value = true;
                    }
                }catch
                {
                    canThrow.Value = true;
                }
                // The landing check runs only when the path is clear. It also rejects Void and
                // Water, which the first ray lets the throw pass over.
                if (canThrow.Value == true)
                {
                    try
                    {
                        if ((hit2.collider.CompareTag("Crate") || hit2.collider.CompareTag("Wall") || hit2.collider.CompareTag("Wasp") || hit2.collider.CompareTag("Mushroom") || hit2.collider.CompareTag("Stone") || hit2.collider.CompareTag("Void") || hit2.collider.CompareTag("Water")|| hit2.collider.CompareTag("Door") || hit2.collider.CompareTag("CrateCollision")))
                        {
                            canThrow.Value = false;
                        }
                        else
                        {
                            canThrow.Value = true;
                        }
                    }catch
                    {
                        canThrow.Value = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when a new grab starts during this call. On the host's own object it
        /// sets grab; on the other object it marks it held and makes its dog collider a trigger so
        /// it passes through things while carried.
        /// </summary>
        private bool Grab()
        {
            if (IsHost && IsOwner)
            {
                if (!grab && isTriggered)
                {
                    grab = true;
                    return true;
                }
            }
            else if (IsHost && !IsOwner && !isGrabbed.Value && isTriggered)
            {
                isGrabbed.Value = true;
                dog.GetComponent<Collider2D>().isTrigger = true;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reverses Grab: the host's object drops grab, and the held object gets its solid collider
        /// back and is flagged as thrown for its owner to move.
        /// </summary>
        private void Throw()
        {
            if (IsHost && IsOwner)
            {
                if (grab)
                {
                    grab = false;
                }
            }
            else if (IsHost && !IsOwner && isGrabbed.Value)
            {
                this.dog.GetComponent<Collider2D>().isTrigger = false;
                isGrabbed.Value = false;
                isThrowed.Value = true;
            }
        }
        /// <summary>
        /// Any overlap with a Player-tagged collider enables grabbing and records that object as
        /// the carrier.
        /// </summary>
        void OnTriggerStay2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                isTriggered = true;
                player = other.gameObject;
            }
        }
        void OnTriggerExit2D(Collider2D other)
        {
            if(other.CompareTag("Player"))
            {
                isTriggered = false;
            }
        }
    }
}
