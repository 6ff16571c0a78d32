/*
 * Declares one parameterless action method, ObjectAction, for implementing objects.
 */
using UnityEngine;
using Unity.Netcode;
namespace Objects
{
    public interface ILeverInteractive
    {
        void ObjectAction();
    }
}
