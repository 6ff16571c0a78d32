/*
 * Lets the host flip a lever while a player object named Human is inside its trigger, toggling the
 * networked isActivated flag and calling ObjectAction on the ILeverInteractive found on Reference.
 * Trigger tracking and input are handled only on the host, while every peer redraws the sprite
 * from isActivated.
 */
using Objects;
using Unity.Netcode;
using UnityEngine;

public class Lever : NetworkBehaviour
{
    private bool isTriggered = false;
    /// <summary>
    /// Left at the default write permission, which lets only the server write it, so every change
    /// happens inside the IsHost branch.
    /// </summary>
    private NetworkVariable<bool> isActivated = new(false);
    
    [SerializeField] private GameObject Reference;
    [SerializeField] private GameObject _gameObject;
    
    public Sprite spriteActive;
    public Sprite spriteInactive;
    public SpriteRenderer spriteRenderer;
    
    private void Update()
    {
        if (IsHost)
        {
            if (isTriggered && Input.GetButtonDown("Interaction"))
            {
                isActivated.Value = !isActivated.Value;
                Reference.GetComponent<ILeverInteractive>().ObjectAction();
                
                
            }   
        }
        
        spriteRenderer.sprite = isActivated.Value ? spriteActive : spriteInactive;

    }
    
    private void OnTriggerStay2D(Collider2D other)
    {
        if (!IsHost)
        {
            return;
        }

        // Both the tag and the exact object name must match, so other players do not arm the
        // lever.
        if (other.CompareTag("Player") && other.name == "Human")
        {
            isTriggered = true;
        }
    }
    
    private void OnTriggerExit2D(Collider2D other)
    {
        
        if (!IsHost)
        {
            return;
        }
        if (other.CompareTag("Player") && other.name == "Human")
        {
            isTriggered = false;
        }
    }
}
