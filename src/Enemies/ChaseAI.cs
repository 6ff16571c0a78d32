/*
 * Moves an enemy, simulated on the host only, toward one of two players with a steering model
 * until a Bark trigger stuns it. Each host Update picks a target among the objects tagged Player
 * and advances only while that target is within detection range and passes a raycast sight test.
 * velocity persists between frames, so speed builds over several frames up to MaxVelocity.
 * FixedUpdate draws a debug line to the last chosen target.
 */
using Unity.Netcode;
using UnityEngine;
namespace Enemies
{
    public class ChaseAI : NetworkBehaviour
    {
        public float detection;
        private float distance1;
        private float distance2;
        private float distance;
        private GameObject nearestPlayer;
        private Vector3 lastseenposition;
        private float speed;
        public float Mass;
        public float MaxVelocity;
        public float MaxForce;
        private bool isStunned;
        private Vector3 velocity;
        private bool isWalking;

        private static readonly int IsWalking = Animator.StringToHash("isWalking");
        [SerializeField] private Animator anim;

        void Start()
        {
            velocity = new Vector3(0f, 0f, 0f);

        }
        void Update()
        {
            anim.SetBool("IsStunned", isStunned);
            {
                // Movement and the IsWalking animator flag update only on the host and only while
                // not stunned; once stunned they keep their last values.
                if (IsHost && !isStunned)
                {
                    GameObject[] Players = GameObject.FindGameObjectsWithTag("Player");
                    // Target selection needs exactly two players; with any other count the enemy
                    // does nothing this frame.
                    if(Players.Length == 2)
                    {
                        distance1 = Vector2.Distance(transform.position, Players[0].transform.position);
                        distance2 = Vector2.Distance(transform.position, Players[1].transform.position);
                        // A player that is the only one visible wins; if both or neither are
                        // visible, the nearer wins, and equal distances pick Players[0].
                        if(hasLineofSight(Players[0]) == true && hasLineofSight(Players[1]) == false)
                        {
                            nearestPlayer = Players[0];
                            distance = distance1;
                        }
                        else if(hasLineofSight(Players[1]) == true && hasLineofSight(Players[0]) == false)
                        {
                            nearestPlayer = Players[1];
                            distance = distance2;
                        }
                        else if(distance1 > distance2)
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
                        // Yaw 180 faces left when the target is to the left, and 0 faces right.
                        if (nearestPlayer.transform.position.x < transform.position.x)
                        {
                            rota = 180;
                        }
                        else
                        {
                            rota = 0;
                        }
                        // Chasing needs both range and sight; otherwise the enemy stands still,
                        // but velocity is kept for the next chase.
                        if (distance < detection && hasLineofSight(nearestPlayer))
                        {

                            Vector3 seekDirection = nearestPlayer.transform.position - transform.position;
                            // Normalize the vector to get a unit vector
                            seekDirection = seekDirection.normalized;

                            // Calculate the steering vector based on the Seek behaviour formula
                            Vector3 desiredVelocity = seekDirection * MaxVelocity;
                            // Worked example: MaxVelocity 5, velocity zero and target along +x
                            // give desired (5,0,0); with MaxForce 2 and Mass 4, steering becomes
                            // (0.5,0,0), so velocity grows by 0.5 this frame.
                            Vector3 steering = desiredVelocity - velocity;

                            // Limit the steering vector to a maximum length
                            steering = Vector3.ClampMagnitude(steering, MaxForce);

                            // Apply the steering vector to the character's velocity
                            steering /= Mass;
                            velocity = Vector3.ClampMagnitude(velocity + steering, MaxVelocity);

                            transform.position += velocity * Time.deltaTime;
                            transform.forward = velocity.normalized;
                            // Overrides the orientation set from velocity on the line above, so
                            // the final facing is only the 0 or 180 yaw.
                            transform.rotation = Quaternion.Euler(0, rota, 0);

                            speed = (float)System.Math.Sqrt(velocity.x * velocity.x + velocity.y * velocity.y);
                            lastseenposition = nearestPlayer.transform.position;
                            isWalking = true;
                        }
                        else
                        {
                            isWalking = false;
                        }

                        anim.SetBool("IsWalking", isWalking);
                    }

                }

            }
        }
        void FixedUpdate()
        {
            GameObject[] Players = GameObject.FindGameObjectsWithTag("Player");
            if(Players.Length == 2)
            {
                // No line is drawn until Update has picked a target at least once.
                if (nearestPlayer is null) return;

                //LineOfSight
                if (hasLineofSight(nearestPlayer))
                {
                    // Drawn 1.5 units above the pivots, while the sight test itself casts from 1
                    // unit above.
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

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Bark"))
            {
                // Nothing in this class clears the flag, so the stun lasts for the rest of this
                // object's life.
                isStunned = true;
            }
        }

        /// <summary>
        /// Casts an unbounded ray from 1 unit above this enemy toward 1 unit above the player; true
        /// when the first collider hit has the Player tag, which may belong to a different player
        /// than the one passed in.
        /// </summary>
        private bool hasLineofSight(GameObject player)
        {
            Vector3 origin = new Vector3(transform.position.x, transform.position.y + 1f);
            Vector3 target = new Vector3(player.transform.position.x, player.transform.position.y + 1f);

            RaycastHit2D hit = Physics2D.Raycast(origin, target - origin);


            return hit.collider != null && hit.collider.CompareTag("Player");
        }
    }
}
