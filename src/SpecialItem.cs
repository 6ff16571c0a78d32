using Unity.Netcode;
using UnityEngine;

public class SpecialItem : NetworkBehaviour
{
    
    public GameObject Reference;

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player") && Input.GetButtonDown("Interaction"))
        {
            Debug.Log("got item");
            // Hides the first Item-tagged object and forces the referenced Door open.
            GameObject.FindGameObjectWithTag("Item").SetActive(false);
            Reference.GetComponent<Door>().isOpen.Value = true;
        }
    }
  
}
