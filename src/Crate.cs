/*
 * Slides a crate one fixed step when a player presses Interaction beside it on the host, or when a
 * bark-tagged collider touches it. OnTriggerStay2D picks the push direction from where the toucher
 * stands and records whether the human may push. Update or the bark path then zeroes elapsedTime,
 * and Update drives the velocity until that timer runs out. isMovable refuses a push when another
 * crate lies close along the push axis.
 */
using System;
using Unity.Netcode;
using UnityEngine;

public class Crate : NetworkBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        boxBody = _gameObject.GetComponent<Rigidbody2D>();
        boxBody.velocity = Vector2.zero;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the host starts a human push, and only while the human is inside the trigger and
        // the crate is idle.
        if(IsHost && isTriggered && !isMoving)
        {
            if(Input.GetButtonDown("Interaction"))
            {
                if(auth)
                    if(isMovable())
                        elapsedTime = 0;
            }
        }

        // A push lasts 0.475 s at 6.25 units per second, so each push moves about 0.475 × 6.25 ≈
        // 2.97 units along _direction; this block runs on every instance, not only the host.
        float crateTime = 0.475f;
        if(elapsedTime < crateTime)
        {
            isMoving = true;
            boxBody.velocity = new Vector2(_direction.Item1, _direction.Item2) * 6.25f;
            elapsedTime += Time.deltaTime;
        }
        else
        {
            boxBody.velocity = Vector2.zero;
            isMoving = false;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if(!isMoving)
        {
            // The && binds first, so bark-tagged colliders count even when this instance is not
            // the host.
            if(IsHost && other.CompareTag("Player") || other.CompareTag("Bark"))
            {
                if(other.name == "Human")
                    auth = !other.gameObject.GetComponentInParent<Movements.Movements>().grab;
                Vector3 cratePosition = _gameObject.transform.position;
                Vector3 otherPosition = other.gameObject.transform.position;

                // The larger axis of the offset picks the direction, pointing away from the
                // toucher; e.g. crate (2,0) and toucher (0,1) give (1,0); vertical pushes are only
                // set for the human.
                if(Math.Abs(cratePosition.x - otherPosition.x) > Math.Abs(cratePosition.y - otherPosition.y))
                    _direction = (cratePosition.x - otherPosition.x < 0) ? (-1, 0) : (1, 0);
                else if(other.name == "Human")
                    _direction = (cratePosition.y - otherPosition.y < 0) ? (0, -1) : (0, 1);

                if(other.name == "Human")
                    isTriggered = true;

                if(other.CompareTag("Bark"))
                    if(isMovable())
                        elapsedTime = 0;
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if(IsHost)
        {
            if(other.CompareTag("Player"))
            {
                if(other.name == "Human")
                {
                    auth = true;
                    isTriggered = false;
                }
            }
        }
    }

    bool isMovable()
    {
        // Another crate blocks the push if it sits within 5 units along the push axis, on either
        // side, and within 1.5 across it; crates at exactly this position are skipped.
        GameObject[] allCrates = GameObject.FindGameObjectsWithTag("Crate");

        foreach(GameObject crate in allCrates)
        {
            if(crate.transform.position != transform.position)
            {
                if(_direction.Item1 != 0
                   && crate.gameObject.transform.position.x - transform.position.x <= 5
                   && crate.gameObject.transform.position.x - transform.position.x >= -5
                   && crate.gameObject.transform.position.y - transform.position.y <= 1.5
                   && crate.gameObject.transform.position.y - transform.position.y >= -1.5)
                    return false;
                else if(_direction.Item2 != 0
                        && crate.gameObject.transform.position.y - transform.position.y <= 5
                        && crate.gameObject.transform.position.y - transform.position.y >= -5
                        && crate.gameObject.transform.position.x - transform.position.x <= 1.5
                        && crate.gameObject.transform.position.x - transform.position.x >= -1.5)
                    return false;
            }
        }

        return true;
    }

    bool isTriggered = false;
    [SerializeField]
    public GameObject _gameObject;
    [SerializeField]
    public GameObject _collision;

    (int, int) _direction;

    Rigidbody2D boxBody;
    /// <summary>
    /// Infinity keeps the crate idle until a push sets this to 0.
    /// </summary>
    float elapsedTime = Mathf.Infinity;
    public bool isMoving = false;
    bool auth = true;

    [SerializeField]
    Sprite _sprite;
    [SerializeField]
    public Sprite _spriteInWater;
}
