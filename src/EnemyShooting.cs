/*
 * Makes a stationary shooter open and fire a laser at a visible player after more than 3.5 seconds
 * of unbroken sight. Each frame with exactly two players, it picks a target: the player that is
 * the only one visible, or else the nearer one. It then switches the sprite between the open and
 * close images of RockChange and spawns the laser prefab above pos.
 */
using Enemies;
using UnityEngine;

public class EnemyShooting : MonoBehaviour
{
    public GameObject laser;
    public Transform pos;
    private GameObject player;
    float timer = 0f;

    private void Update()
    {

        GameObject[] Players = GameObject.FindGameObjectsWithTag("Player");
        if (Players.Length == 2)
        {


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
            // The timer runs while two players exist but is zeroed whenever sight is lost, so a
            // shot needs more than 3.5 seconds of unbroken sight; after a shot it restarts from
            // zero.
            timer += Time.deltaTime;

            if (hasLineofSight(player))
            {

                gameObject.GetComponent<SpriteRenderer>().sprite = gameObject.GetComponent<RockChange>().open;
                if (timer > 3.5f)
                {
                    timer = 0;
                    shoot();
                }
            }
            else
            {
                timer = 0;
                gameObject.GetComponent<SpriteRenderer>().sprite = gameObject.GetComponent<RockChange>().close;
            }
        }



    }

    void shoot()
    {
        // Spawned 2 units above the pos transform, with no rotation.
        Instantiate(laser, new Vector3(pos.position.x, pos.position.y + 2f), Quaternion.identity);
    }

    private bool hasLineofSight(GameObject player)
    {
        Vector3 origin = new Vector3(transform.position.x, transform.position.y + 1.5f);
        Vector3 target = new Vector3(player.transform.position.x, player.transform.position.y + 1.5f);

        RaycastHit2D hit = Physics2D.Raycast(origin, target - origin);


        return hit.collider != null && hit.collider.CompareTag("Player");
    }
}
