/*
 * Homing projectile that fixes its target once in Start and then flies toward it at a constant
 * speed. It targets the player that is the only one visible, or else the nearer one.
 */
using Enemies;
using UnityEngine;

public class LaserScript : MonoBehaviour
{
    private GameObject player;
    private Rigidbody2D rb;
    public float force;

    // Start is called before the first frame update
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Needs at least two Player-tagged objects; only the first two are considered.
        GameObject[] Players = GameObject.FindGameObjectsWithTag("Player");
        if (hasLineofSight(Players[0]) == true && hasLineofSight(Players[1]) == false)
        {
            player = Players[0];
        }
        else if (hasLineofSight(Players[1]) == true && hasLineofSight(Players[0]) == false)
        {
            player = Players[1];
        }
        else if (Vector2.Distance(transform.position, Players[0].transform.position) > Vector2.Distance(transform.position, Players[1].transform.position))
        {
            player = Players[1];
        }
        else
        {
            player = Players[0];
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (player == null) return;
        Vector3 toTarget = player.transform.position + new Vector3(0, 1.5f) - transform.position;
        // Velocity is reset every frame to force units per second toward 1.5 units above the
        // target's pivot, so the laser turns at once as the target moves.
        rb.velocity = new Vector2(toTarget.x, toTarget.y).normalized * force;

    }


    private bool hasLineofSight(GameObject player)
    {
        RaycastHit2D hit = Physics2D.Raycast(this.transform.position, player.transform.position + new Vector3(0, 1.5f) - transform.position);
        return hit.collider != null && hit.collider.CompareTag("Player");
    }
}
