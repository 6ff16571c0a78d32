/*
 * Shows the current dialogue sentence on every peer from the shared index i, which only the host
 * advances, one Interaction press at a time. Past the last sentence the host tells the NPC's
 * InteractWithGrandma to open the door and end the interaction, resets i to 0 and hides this
 * object.
 */
using TMPro;
using UnityEngine;
using Unity.Netcode;

namespace NPC
{
    public class GoingThroughDialogue : NetworkBehaviour
    {
        [SerializeField] private TMP_Text text;
        [SerializeField] private GameObject npc;

        [TextArea(3,10)]
        public string[] sentences;

        public NetworkVariable<int> i = new NetworkVariable<int>(0);
        void Update()
        {
            if (i.Value < sentences.Length)
            {
                text.text = sentences[i.Value];
            }

            if (IsHost)
            {
                if (Input.GetButtonDown("Interaction"))
                {
                    i.Value += 1;
                    if (i.Value >= sentences.Length)
                    {
                        npc.GetComponent<InteractWithGrandma>().openTheDoor = true;
                        npc.GetComponent<InteractWithGrandma>().isInteracting.Value = false;
                        i.Value = 0;
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
