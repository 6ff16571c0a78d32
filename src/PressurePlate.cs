/*
 * Makes a trigger zone into a networked pressure plate. While a Player, Crate, Mushroom or Wasp
 * overlaps it on the owning peer, isTriggered is set and the IPPInteractive on Reference gets
 * PPEnable. When one of them leaves, the flag is cleared and PPDisable is called. Each peer draws
 * the sprite from isTriggered.
 */
using Objects;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class PressurePlate : NetworkBehaviour
{
    public Sprite spriteActive;
    public Sprite spriteInactive;
    public SpriteRenderer spriteRenderer;

    public NetworkVariable<bool> isTriggered = new(false);
    [SerializeField] private GameObject Reference;

    private void Update()
    {
        if (isTriggered.Value)
        {
            spriteRenderer.sprite = spriteActive;
        }
        else
        {
            spriteRenderer.sprite = spriteInactive;
        }
    }
    
    private void OnTriggerStay2D(Collider2D other)
    {
        if (IsOwner && (other.CompareTag("Player")
            || other.CompareTag("Crate") || other.CompareTag("Mushroom") || other.CompareTag("Wasp")))
        {
             // OnTriggerStay2D runs every physics step, so this check makes PPEnable fire once per
             // press instead of on each step.
             if (!isTriggered.Value)
             {
                 isTriggered.Value = true;
                 Reference.GetComponent<IPPInteractive>().PPEnable();
             }
            
            
        }
    }
    
    private void OnTriggerExit2D(Collider2D other)
    {
        if (IsOwner && (other.CompareTag("Player")
            || other.CompareTag("Crate") || other.CompareTag("Mushroom") || other.CompareTag("Wasp")))
        {
            // Any one qualifying object leaving clears the plate; no count of overlapping objects
            // is kept.
            isTriggered.Value = false;
            Reference.GetComponent<IPPInteractive>().PPDisable();

            
        }
    }
}
