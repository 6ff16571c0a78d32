/*
 * Performs the same all-doors-open check for four doors: each frame, when all four Door flags read
 * true, it hides the four door objects and sets DoorAlwaysOpen's IsOpen animator bool.
 */
using Unity.Netcode;
using UnityEngine;

namespace Objects
{
    public class DoorsController4 : MonoBehaviour
    {
        [SerializeField] private GameObject Door1;
        [SerializeField] private Door Door1D;
        [SerializeField] private GameObject Door2;
        [SerializeField] private Door Door2D;
        [SerializeField] private GameObject Door3;
        [SerializeField] private Door Door3D;
        [SerializeField] private GameObject Door4;
        [SerializeField] private Door Door4D;
        [SerializeField] private GameObject DoorAlwaysOpen;
        

        private void Update()
        {
            // Nothing latches the result, so the effects below repeat every frame while all four
            // doors stay open.
            if (Door1D.isOpen.Value && Door2D.isOpen.Value && Door3D.isOpen.Value && Door4D.isOpen.Value)
            {

                Door1.SetActive(false);
                Door2.SetActive(false);
                Door3.SetActive(false);
                Door4.SetActive(false);
                DoorAlwaysOpen.GetComponent<Animator>().SetBool("IsOpen", true);
            }
        }
        

    }
    
    
}
