/*
 * Networked component that only holds two inspector-assigned sprites, open and close.
 */
using Unity.Netcode;
using UnityEngine;

namespace Enemies
{
    public class RockChange : NetworkBehaviour
    {
        public Sprite open;
        public Sprite close;
    }
}
