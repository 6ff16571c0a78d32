/*
 * Moves an enemy, simulated on the host only, toward one of two players with the same steering
 * model as ChaseAI. It has no stun, reverses the facing, and casts its sight test from 1.5 units
 * up. It adds one rule: it only advances while at least one of the two FullPlayer objects reports
 * Movements isWalking as true. Update chooses the target and moves the enemy, and FixedUpdate
 * draws a debug line colored by sight.
 */
using Unity.Netcode;
using UnityEngine;

namespace Enemies
{
    public class ChaseAI2 : NetworkBehaviour
    {
        public float detection;
        private float distance1;
        private float distance2;
        private GameObject nearestPlayer;
        private Vector3 lastseenposition;
        private float speed;
        public float Mass;
        public float MaxVelocity;
        public float MaxForce;
        private Vector3 velocity;
        private bool isWalking;

        [SerializeField] private Animator anim;

        void Start()
        {
            velocity = new Vector3(0f, 0f, 0f);

        }
        void Update()
        {

            if (IsHost)
            {

                // Set before this frame's decision, so the animator shows the walking state from
                // the previous host frame.
                anim.SetBool("IsWalking", isWalking);
                GameObject[] Players = GameObject.FindGameObjectsWithTag("Player");
                // Exactly two Player objects are needed; otherwise nothing moves and isWalking
                // keeps its value.
                if (Players.Length == 2)
                {
                    distance1 = Vector2.Distance(transform.position, Players[0].transform.position);
                    distance2 = Vector2.Distance(transform.position, Players[1].transform.position);
                    float distance;
                    // A player that is the only one visible wins; if both or neither are visible,
                    // the nearer wins, and equal distances pick Players[0].
                    if (hasLineofSight(Players[0]) == true && hasLineofSight(Players[1]) == false)
                    {
                        nearestPlayer = Players[0];
                        distance = distance1;
                    }
                    else if (hasLineofSight(Players[1]) == true && hasLineofSight(Players[0]) == false)
                    {
                        nearestPlayer = Players[1];
                        distance = distance2;
                    }
                    else if (distance1 > distance2)
                    {
                        nearestPlayer = Players[1];
                        distance = distance2;
                    }
                    else
                    {
                        nearestPlayer = Players[0];
                        distance = distance1;
                    }
                    Vector2 direction = nearestPlayer.transform.position - transform.position;

                    direction.Normalize();

                    int rota;
                    // Facing is the reverse of ChaseAI: yaw 0 when the target is to the left, 180
                    // when it is to the right.
                    if (nearestPlayer.transform.position.x < transform.position.x)
                    {
                        rota = 0;
                    }
                    else
                    {
                        rota = 180;
                    }

                    // Both entries are read below, so this needs at least two FullPlayer objects.
                    GameObject[] activeplayer_full = GameObject.FindGameObjectsWithTag("FullPlayer");
                    if (distance < detection && hasLineofSight(nearestPlayer))
                    {
                        // The enemy advances only while either player is walking and otherwise
                        // stands still, keeping velocity for later.
                        if (activeplayer_full[0].GetComponent<Movements.Movements>().isWalking.Value || activeplayer_full[1].GetComponent<Movements.Movements>().isWalking.Value)
                        {
                            Vector3 seekDirection = nearestPlayer.transform.position - transform.position;
                            // Normalize the vector to get a unit vector
                            seekDirection = seekDirection.normalized;

                            // Calculate the steering vector based on the Seek behaviour formula
                            Vector3 desiredVelocity = seekDirection * MaxVelocity;
                            // Once velocity is already (5,0,0) toward the target with MaxVelocity
                            // 5, desired minus velocity is zero, so the enemy holds its top speed.
                            Vector3 steering = desiredVelocity - velocity;

                            // Limit the steering vector to a maximum length
                            steering = Vector3.ClampMagnitude(steering, MaxForce);

                            // Apply the steering vector to the character's velocity
                            steering /= Mass;
                            velocity = Vector3.ClampMagnitude(velocity + steering, MaxVelocity);

                            transform.position += velocity * Time.deltaTime;
                            transform.forward = velocity.normalized;
                            // Replaces the facing set from velocity above, leaving only the 0 or
                            // 180 yaw.
                            transform.rotation = Quaternion.Euler(0, rota, 0);

                            speed = (float)System.Math.Sqrt(velocity.x * velocity.x + velocity.y * velocity.y);
                            lastseenposition = nearestPlayer.transform.position;
                            isWalking = true;

                        }
                        else
                        {
                            isWalking = false;
                        }
                    }
                    else
                    {
                        isWalking = false;
                    }
                }

            }
        }

        void FixedUpdate()
        {

            GameObject[] Players = GameObject.FindGameObjectsWithTag("Player");
            if (Players.Length == 2)
            {

                // No line is drawn until Update has picked a target at least once.
                if (nearestPlayer is null) return;
                if (hasLineofSight(nearestPlayer))
                {
                    Vector3 origin = new Vector3(transform.position.x, transform.position.y + 1.5f);
                    Vector3 target = new Vector3(nearestPlayer.transform.position.x, nearestPlayer.transform.position.y + 1.5f);
                    Debug.DrawLine(origin, target, Color.green);
                }
                else
                {
                    Vector3 origin = new Vector3(transform.position.x, transform.position.y + 1.5f);
                    Vector3 target = new Vector3(nearestPlayer.transform.position.x, nearestPlayer.transform.position.y + 1.5f);
                    Debug.DrawLine(origin, target, Color.red);
                }

            }
        }

        /// <summary>
        /// Unbounded ray between points 1.5 units above each pivot; true when the first hit is any
        /// Player-tagged collider.
        /// </summary>
        private bool hasLineofSight(GameObject player)
        {
            Vector3 origin = new Vector3(transform.position.x, transform.position.y + 1.5f);
            Vector3 target = new Vector3(player.transform.position.x, player.transform.position.y + 1.5f);

            RaycastHit2D hit = Physics2D.Raycast(origin, target - origin);


            return hit.collider != null && hit.collider.CompareTag("Player");
        }
    }
}
