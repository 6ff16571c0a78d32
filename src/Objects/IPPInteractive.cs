/*
 * Declares paired enable and disable methods, PPEnable and PPDisable, for implementers.
 */
using UnityEngine;
using Unity.Netcode;
namespace Objects
{
    public interface IPPInteractive
    {
        void PPEnable();
        void PPDisable();
    }
}
