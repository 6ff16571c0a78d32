/*
 * Performs the all-doors-open check for eight doors. Each frame, Update reads the eight Door
 * flags, and only when every one is true does it hide the eight door objects and set the IsOpen
 * bool on DoorAlwaysOpen's Animator. Nothing latches the result, so both effects repeat on later
 * frames while all eight doors stay open.
 */
using Unity.Netcode;
using UnityEngine;

namespace Objects
{
    public class DoorsController8 : MonoBehaviour
    {
        /// <summary>
        /// DoorN is the object hidden and DoorND the Door read for index N; the pairing relies on
        /// inspector assignment alone.
        /// </summary>
        [SerializeField] private GameObject Door1;
        [SerializeField] private Door Door1D;
        [SerializeField] private GameObject Door2;
        [SerializeField] private Door Door2D;
        [SerializeField] private GameObject Door3;
        [SerializeField] private Door Door3D;
        [SerializeField] private GameObject Door4;
        [SerializeField] private Door Door4D;
        [SerializeField] private GameObject Door5;
        [SerializeField] private Door Door5D;
        [SerializeField] private GameObject Door6;
        [SerializeField] private Door Door6D;
        [SerializeField] private GameObject Door7;
        [SerializeField] private Door Door7D;
        [SerializeField] private GameObject Door8;
        [SerializeField] private Door Door8D;
        [SerializeField] private GameObject DoorAlwaysOpen;
        

        private void Update()
        {
            // Short-circuits at the first closed door: with doors 1 to 7 open and door 8 closed,
            // all eight flags are read, the result is false, and nothing changes.
            if (Door1D.isOpen.Value && Door2D.isOpen.Value && Door3D.isOpen.Value && Door4D.isOpen.Value && Door5D.isOpen.Value  && Door6D.isOpen.Value && Door7D.isOpen.Value && Door8D.isOpen.Value )
            {
                Door1.SetActive(false);
                Door2.SetActive(false);
                Door3.SetActive(false);
                Door4.SetActive(false);
                Door5.SetActive(false);
                Door6.SetActive(false);
                Door7.SetActive(false);
                Door8.SetActive(false);

                DoorAlwaysOpen.GetComponent<Animator>().SetBool("IsOpen", true);
            }
        }
    }
}
