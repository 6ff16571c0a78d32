/*
 * Fires a short-lived projectile when the owning client presses Q, and copies that shot on the
 * host. The owner spawns it locally and then keeps a shared flag true while any object named
 * "Woof(Clone)" exists. The host, for a dog it does not own, reads that flag and spawns its own
 * copy if none exists in its scene. Neither side fires while the parent Movements reports
 * isGrabbed.
 */
using UnityEngine;
using Unity.Netcode;


namespace Movements
{
    public class Barking : NetworkBehaviour
    {
        [SerializeField]
        private GameObject woof;
        [SerializeField]
        private float force;




        /// <summary>
        /// Only the owner writes this and every peer can read it, so it is how the host learns that
        /// a shot is live.
        /// </summary>
        private NetworkVariable<bool> woofed = new NetworkVariable<bool>(false,
                            NetworkVariableReadPermission.Everyone, 
                            NetworkVariableWritePermission.Owner);

        private void Update()
        {
            // OWNER HAS WOOFED NO HOST SEES
            if (Input.GetKeyDown(KeyCode.Q) && IsOwner && !IsHost && !GetComponentInParent<Movements>().isGrabbed.Value && !woofed.Value)
            {
                float direction = GetComponent<Movements>().dog.transform.rotation.y;
                // A rotation.y of 0 maps to +1 and any other value maps to -1.
                if (direction == 0) direction = 1;
                else direction = -1;

                var bulletWoof = Instantiate(woof, new Vector3(GetComponent<Transform>().position.x + direction, GetComponent<Transform>().position.y + 1.5f), GetComponent<Movements>().dog.transform.rotation);
                // This reduces to (direction, 0), so a direction of -1 gives a velocity of
                // (-force, 0).
                Vector3 offset = (GetComponent<Transform>().position + new Vector3(direction,0)) - GetComponent<Transform>().position;
                bulletWoof.GetComponent<Rigidbody2D>().velocity = new Vector2(offset.x, 0).normalized * force;
                Destroy(bulletWoof, 0.25f);
            }
            else if (IsHost && !IsOwner && !GameObject.Find("Woof(Clone)") && !GetComponentInParent<Movements>().isGrabbed.Value && woofed.Value)
            {
                float direction = GetComponent<Movements>().dog.transform.rotation.y;
                if (direction == 0) direction = 1;
                else direction = -1;

                var bulletWoof = Instantiate(woof, new Vector3(GetComponent<Transform>().position.x + direction, GetComponent<Transform>().position.y + 1.5f), GetComponent<Movements>().dog.transform.rotation);
                Vector3 offset = (GetComponent<Transform>().position + new Vector3(direction, 0)) - GetComponent<Transform>().position;
                bulletWoof.GetComponent<Rigidbody2D>().velocity = new Vector2(offset.x, 0).normalized * force;
                Destroy(bulletWoof, 0.25f);
            }


            // Find matches by name, so any clone in the scene keeps the flag true, not only this
            // dog's.
            if (GameObject.Find("Woof(Clone)") && IsOwner)
            {
                woofed.Value = true;
            }
            else if (IsOwner)
            {
                woofed.Value = false;
            }

        }
    }
}
