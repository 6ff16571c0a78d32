/*
 * Lets the host start an NPC interaction and opens a door once that interaction ends. A
 * Player-tagged collider inside the trigger enables interaction on the host. Pressing Interaction
 * there, before the door is opened, sets the shared isInteracting flag, which every peer mirrors
 * into the bubble's visibility. GoingThroughDialogue sets openTheDoor when its sentences run out.
 */
using UnityEngine;
using Unity.Netcode;
using NPC;

namespace NPC
{
    public class InteractWithGrandma : NetworkBehaviour
    {
        [SerializeField] private GameObject bubble;
        [SerializeField] private GameObject door;

        public NetworkVariable<bool> isInteracting;
        public bool canInteract;
        public bool openTheDoor;

        private void Start()
        {
            bubble.SetActive(false);
        }

        void Update()
        {
            if (IsHost)
            {
                if (canInteract && Input.GetButtonDown("Interaction"))
                {
                    if (openTheDoor == false)
                    {
                        bubble.SetActive(true);
                        isInteracting.Value = true;
                    }
                }
            }

            if (isInteracting.Value == true)
            {
                bubble.SetActive(true);
            }
            else
            {
                bubble.SetActive(false);
            }

            if (IsHost)
            {
                if (openTheDoor)
                {
                    // From then on the host calls PPEnable every frame, since nothing here clears
                    // openTheDoor.
                    door.GetComponent<Door>().PPEnable();
                }
            }
        }

        /// <summary>
        /// This fires on each physics step while a collider overlaps, so canInteract stays true
        /// until the player exits.
        /// </summary>
        void OnTriggerStay2D(Collider2D other)
        {
            if (IsHost)
            {
                if (other.CompareTag("Player"))
                {
                    canInteract = true;
                }
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (IsHost)
            {
                if (other.CompareTag("Player"))
                {
                    canInteract = false;
                }
            }
        }
    }
}
