/*
 * Hides a group of thirty-six doors and opens one last door once every door in the group reports
 * open. Each frame, Update reads the isOpen.Value flag of all thirty-six Door components. Only
 * when every flag is true does it deactivate the thirty-six door GameObjects and set the IsOpen
 * animator bool on DoorAlwaysOpen. No state is kept between frames, so the check and both effects
 * repeat on every frame for as long as all flags stay true.
 */
using Unity.Netcode;
using UnityEngine;

namespace Objects
{
    /// <summary>
    /// A plain MonoBehaviour rather than a networked behaviour, so each running instance of the
    /// scene performs the check locally from the flag values it currently sees.
    /// </summary>
    public class DoorsController36 : MonoBehaviour
    {
        /// <summary>
        /// Fields come in pairs: DoorN is the object that gets hidden, and DoorND is the Door whose
        /// flag is read for index N. Nothing ties the two together except inspector assignment, so
        /// DoorND may sit on a different object than DoorN.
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
        [SerializeField] private GameObject Door9;
        [SerializeField] private Door Door9D;
        [SerializeField] private GameObject Door10;
        [SerializeField] private Door Door10D;
        [SerializeField] private GameObject Door11;
        [SerializeField] private Door Door11D;
        [SerializeField] private GameObject Door12;
        [SerializeField] private Door Door12D;
        [SerializeField] private GameObject Door13;
        [SerializeField] private Door Door13D;
        [SerializeField] private GameObject Door14;
        [SerializeField] private Door Door14D;
        [SerializeField] private GameObject Door15;
        [SerializeField] private Door Door15D;
        [SerializeField] private GameObject Door16;
        [SerializeField] private Door Door16D;
        [SerializeField] private GameObject Door17;
        [SerializeField] private Door Door17D;
        [SerializeField] private GameObject Door18;
        [SerializeField] private Door Door18D;
        [SerializeField] private GameObject Door19;
        [SerializeField] private Door Door19D;
        [SerializeField] private GameObject Door20;
        [SerializeField] private Door Door20D;
        [SerializeField] private GameObject Door21;
        [SerializeField] private Door Door21D;
        [SerializeField] private GameObject Door22;
        [SerializeField] private Door Door22D;
        [SerializeField] private GameObject Door23;
        [SerializeField] private Door Door23D;
        [SerializeField] private GameObject Door24;
        [SerializeField] private Door Door24D;
        [SerializeField] private GameObject Door25;
        [SerializeField] private Door Door25D;
        [SerializeField] private GameObject Door26;
        [SerializeField] private Door Door26D;
        [SerializeField] private GameObject Door27;
        [SerializeField] private Door Door27D;
        [SerializeField] private GameObject Door28;
        [SerializeField] private Door Door28D;
        [SerializeField] private GameObject Door29;
        [SerializeField] private Door Door29D;
        [SerializeField] private GameObject Door30;
        [SerializeField] private Door Door30D;
        [SerializeField] private GameObject Door31;
        [SerializeField] private Door Door31D;
        [SerializeField] private GameObject Door32;
        [SerializeField] private Door Door32D;
        [SerializeField] private GameObject Door33;
        [SerializeField] private Door Door33D;
        [SerializeField] private GameObject Door34;
        [SerializeField] private Door Door34D;
        [SerializeField] private GameObject Door35;
        [SerializeField] private Door Door35D;
        [SerializeField] private GameObject Door36;
        [SerializeField] private Door Door36D;
        /// <summary>
        /// Receives the animator bool rather than being hidden; it must carry an Animator, because
        /// GetComponent otherwise returns null and the SetBool call below throws.
        /// </summary>
        [SerializeField] private GameObject DoorAlwaysOpen;
        

        /// <summary>
        /// Runs once per rendered frame, so the doors vanish on the first frame after the last of
        /// the thirty-six flags becomes true, not at the moment it changes.
        /// </summary>
        private void Update()
        {
            // The && chain stops at the first closed door. With doors 1 to 35 open and door 36
            // closed, all thirty-six flags are read, the last is false, and nothing changes this
            // frame. With door 1 closed, only one flag is read. An unassigned DoorND reached in
            // the chain throws, so all thirty-six must be set.
            if (Door1D.isOpen.Value && Door2D.isOpen.Value && Door3D.isOpen.Value && Door4D.isOpen.Value && Door5D.isOpen.Value  && Door6D.isOpen.Value && Door7D.isOpen.Value && Door8D.isOpen.Value && Door9D.isOpen.Value && Door10D.isOpen.Value && Door11D.isOpen.Value && Door12D.isOpen.Value && Door13D.isOpen.Value && Door14D.isOpen.Value && Door15D.isOpen.Value && Door16D.isOpen.Value && Door17D.isOpen.Value && Door18D.isOpen.Value && Door19D.isOpen.Value && Door20D.isOpen.Value && Door21D.isOpen.Value && Door22D.isOpen.Value && Door23D.isOpen.Value && Door24D.isOpen.Value && Door25D.isOpen.Value && Door26D.isOpen.Value && Door27D.isOpen.Value && Door28D.isOpen.Value && Door29D.isOpen.Value && Door30D.isOpen.Value && Door31D.isOpen.Value && Door32D.isOpen.Value && Door33D.isOpen.Value && Door34D.isOpen.Value && Door35D.isOpen.Value && Door36D.isOpen.Value )
            {

                // Each door object is hidden independently in the same frame; on later frames
                // these calls repeat on objects that are already inactive and leave them so.
                Door1.SetActive(false);
                Door2.SetActive(false);
                Door3.SetActive(false);
                Door4.SetActive(false);
                Door5.SetActive(false);
                Door6.SetActive(false);
                Door7.SetActive(false);
                Door8.SetActive(false);
                Door9.SetActive(false);
                Door10.SetActive(false);
                Door11.SetActive(false);
                Door12.SetActive(false);
                Door13.SetActive(false);
                Door14.SetActive(false);
                Door15.SetActive(false);
                Door16.SetActive(false);
                Door17.SetActive(false);
                Door18.SetActive(false);
                Door19.SetActive(false);
                Door20.SetActive(false);
                Door21.SetActive(false);
                Door22.SetActive(false);
                Door23.SetActive(false);
                Door24.SetActive(false);
                Door25.SetActive(false);
                Door26.SetActive(false);
                Door27.SetActive(false);
                Door28.SetActive(false);
                Door29.SetActive(false);
                Door30.SetActive(false);
                Door31.SetActive(false);
                Door32.SetActive(false);
                Door33.SetActive(false);
                Door34.SetActive(false);
                Door35.SetActive(false);
                Door36.SetActive(false);

                // Called again every frame while the condition holds, which keeps the bool at
                // true; the string has to match a bool parameter named IsOpen in that Animator's
                // controller.
                DoorAlwaysOpen.GetComponent<Animator>().SetBool("IsOpen", true);
            }
        }
    }
}
