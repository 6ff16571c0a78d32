/*
 * Each frame, once the Door components for doors one and two report open, and door three too if
 * one is assigned, hides those door objects and sets IsOpen on DoorAlwaysOpen's Animator.
 */
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;

namespace Objects
{
    public class DoorsController : MonoBehaviour
    {

        [SerializeField] private GameObject Door1;
        [SerializeField] private Door Door1D;
        [SerializeField] private GameObject Door2;
        [SerializeField] private Door Door2D;
        [SerializeField] private GameObject Door3;
        [SerializeField] private Door Door3D;
        [SerializeField] private GameObject DoorAlwaysOpen;
        // Update is called once per frame
        /*
         * Check si les portes 1 et 2 sont levés: on delete les * 3 portes
         */
        void Update()
        {
            if (Door1D.isOpen.Value && Door2D.isOpen.Value)
            {
                // Door3 is optional: when it is unassigned, the Unity null check makes !Door3
                // true, so only doors one and two must be open.
                if(!Door3 || Door3D.isOpen.Value)
                {
                    Door1.SetActive(false);
                    Door2.SetActive(false);
                    if (Door3)
                    {
                        Door3.SetActive(false);
                    }
                    DoorAlwaysOpen.GetComponent<Animator>().SetBool("IsOpen",true);
                }
                
            }
        }
    }
}
