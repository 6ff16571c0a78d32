using Unity.Netcode;
using UnityEngine;

public class SpecialItem : NetworkBehaviour
{
    
    public GameObject Reference;
    private bool isTriggered;

    // As Lever does, the press is read in Update, where a one-frame button press is never missed,
    // and only the host takes the item, since only the server writes the door's isOpen.
    void Update()
    {
        if (IsHost && isTriggered && Input.GetButtonDown("Interaction"))
        {
            Debug.Log("got item");
            // Hides the first Item-tagged object and forces the referenced Door open.
            GameObject.FindGameObjectWithTag("Item").SetActive(false);
            Reference.GetComponent<Door>().isOpen.Value = true;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            isTriggered = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            isTriggered = false;
        }
    }
  
}
