/*
 * Draws a LineRenderer beam from the enemy object to a player it can see, and hides the beam when
 * it sees neither. Unlike the enemy scripts, distance only breaks the choice when both players are
 * visible.
 */
using Enemies;
using UnityEngine;

public class LineController : MonoBehaviour
{
    private LineRenderer lr;
    public GameObject enemy;
    private Transform startpoint;
    private Transform endpoint;

    private void Awake()
    {
        lr = GetComponent<LineRenderer>();
        // Cached once, so enemy must be assigned before Awake runs.
        startpoint = enemy.transform;

    }
    void Update()
    {
        GameObject[] Players = GameObject.FindGameObjectsWithTag("Player");
        // With any count other than two players, the line keeps the state and positions it had
        // last frame.
        if (Players.Length != 2) return;
        if (hasLineofSight(Players[0]) == true && hasLineofSight(Players[1]) == false)
        {
            endpoint = Players[0].transform;
            lr.enabled = true;
            // The start point sits 0.45 units right of and 1.5 units above the enemy pivot; the
            // end is the player's pivot itself.
            lr.SetPosition(0, new Vector3(startpoint.position.x + 0.45f, startpoint.position.y + 1.5f));
            lr.SetPosition(1, endpoint.position);
        }
        else if (hasLineofSight(Players[1]) == true && hasLineofSight(Players[0]) == false)
        {
            endpoint = Players[1].transform;
            lr.enabled = true;
            lr.SetPosition(0, new Vector3(startpoint.position.x + 0.45f, startpoint.position.y + 1.5f));
            lr.SetPosition(1, endpoint.position);
        }
        else if (hasLineofSight(Players[0]) == true && hasLineofSight(Players[1]) == true)
        {
            // Equal distances pick Players[0].
            if (Vector2.Distance(enemy.transform.position, Players[0].transform.position) > Vector2.Distance(enemy.transform.position, Players[1].transform.position))
            {
                endpoint = Players[1].transform;
                lr.enabled = true;
                lr.SetPosition(0, new Vector3(startpoint.position.x + 0.45f, startpoint.position.y + 1.5f));
                lr.SetPosition(1, endpoint.position);
            }
            else
            {
                endpoint = Players[0].transform;
                lr.enabled = true;
                lr.SetPosition(0, new Vector3(startpoint.position.x + 0.45f, startpoint.position.y + 1.5f));
                lr.SetPosition(1, endpoint.position);
            }
        }
        else
        {
            lr.enabled = false;
        }
    }


    private bool hasLineofSight(GameObject player)
    {
        // Ray from the enemy's pivot straight toward the player's pivot, with no height offset;
        // true when the first hit is Player-tagged.
        RaycastHit2D hit = Physics2D.Raycast(enemy.transform.position, player.transform.position - enemy.transform.position);
        return hit.collider != null && hit.collider.CompareTag("Player");
    }
}
