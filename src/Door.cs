/*
 * Door state is a networked bool that plates set or clear through PPEnable and PPDisable and
 * levers flip through ObjectAction; every frame Update copies it into the collider and the
 * animator.
 */
using Objects;
using Unity.Netcode;
using UnityEngine;

public class Door : NetworkBehaviour, ILeverInteractive, IPPInteractive
{
    public NetworkVariable<bool> isOpen = new(false);
    public void PPEnable()
    {
        isOpen.Value = true;
    }

    public void PPDisable()
    {
        isOpen.Value = false;
    }

    public void ObjectAction()
    {
        isOpen.Value = !isOpen.Value;
    }

    public void Update()
    {
        // disable the collider when the boolean state is true
        this.GetComponent<BoxCollider2D>().enabled = !isOpen.Value;
        this.GetComponent<Animator>().SetBool("IsOpen", isOpen.Value);
    }
}
