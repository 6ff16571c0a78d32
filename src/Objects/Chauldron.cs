/*
 * Ends the game when the Human or the Dog player touches this networked trigger. The host records
 * which one entered in a network variable, and while either flag is set every instance freezes all
 * Player-tagged objects each frame. The host then sets isEnding on that player's Animator once,
 * starts a local countdown of duration seconds, and when it runs out loads the Menu scene for the
 * whole session.
 */
using System;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Movements;

namespace Objects
{
    public class Chauldron : NetworkBehaviour
    {
        private bool hasAnimated = false;
        /// <summary>
        /// Starts at infinity so the countdown below stays idle until the host resets it to 0 when
        /// an interaction begins.
        /// </summary>
        private float elapsedTime = float.PositiveInfinity;
        private float duration = 15f;
        private NetworkVariable<bool> humanInteraction = new NetworkVariable<bool>(false);
        private NetworkVariable<bool> dogInteraction = new NetworkVariable<bool>(false);
        /// <summary>
        /// Set by the host after the first ending animation, so the animator call and timer reset
        /// run only once.
        /// </summary>
        private NetworkVariable<bool> stopInteraction = new NetworkVariable<bool>(false);
        private void Update()
        {
            //On bloque tous les inputs quand ça a une interaction
            if (humanInteraction.Value || dogInteraction.Value)
            {
                GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
                foreach (GameObject player in players)
                {
                    player.GetComponentInParent<Movements.Movements>().a = true;
                    player.transform.rotation = Quaternion.Euler(0, 0, 0);
                    player.GetComponentInParent<Rigidbody2D>().velocity = Vector2.zero;
                }
            }

            //Pour chaque joueur on change son anim
            if (IsHost && stopInteraction.Value != true)
            {
                if (humanInteraction.Value){
                    Debug.Log("HUMAN ANIMATION");
                    GameObject.FindGameObjectsWithTag("Player").First(player => player.name == "Human").GetComponent<Animator>().SetBool("isEnding", true);
                    stopInteraction.Value = true;
                    elapsedTime = 0f;
                }
                if (dogInteraction.Value){
                    Debug.Log("DOG ANIMATION");
                    GameObject.FindGameObjectsWithTag("Player").First(player => player.name == "Dog").GetComponent<Animator>().SetBool("isEnding", true);
                    stopInteraction.Value = true;
                    elapsedTime = 0f;
                }
            }

            //Si ça a commencé on v au bout de duration
            //Quand c'est fait on rev au menu
            if (  elapsedTime < duration )
            {
                elapsedTime += Time.deltaTime;
                // Marks that the countdown has really run; without it the idle infinity value
                // would send the host straight to the menu on the first frame.
                if(!hasAnimated){
                    hasAnimated = true;
                }
            }
            else
            {
                Debug.Log("PAS ACTIF");
                if (hasAnimated == true && IsHost){
                    NetworkManager.SceneManager.LoadScene("Menu", LoadSceneMode.Single);
                }
            }
        }

        //Logique d'interactions avec les joueurs
        private void OnTriggerEnter2D(Collider2D other)
        {
            // Checking both flags means only the first of Human or Dog starts the ending, and
            // later entries are ignored.
            if (IsHost && !humanInteraction.Value && !dogInteraction.Value)
            {
                switch (other.name)
                {
                    case "Human":
                        humanInteraction.Value = true;
                        break;
                    case "Dog":
                        dogInteraction.Value = true;
                        break;
                }
            }
        }
    }    
}
