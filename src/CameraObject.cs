/*
 * Component carrying one public integer, Numero, for a camera object.
 */
using UnityEngine;

public class CameraObject : MonoBehaviour
{
    public int Numero;
}
