/*
 * Shows one of eleven camera objects each frame, picked by the index in numeroCamera. Update
 * copies that index from the SaveHandler numero on the object tagged Save, then turns on the
 * camera at that index in Cameras and turns off every other one.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class CameraHandler : NetworkBehaviour
{
    public NetworkVariable<int> numeroCamera = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone,NetworkVariableWritePermission.Server);

    public GameObject cam0;
    public GameObject cam1;
    public GameObject cam2;
    public GameObject cam3;
    public GameObject cam4;
    public GameObject cam5;
    public GameObject cam6;
    public GameObject cam7;
    public GameObject cam8;
    public GameObject cam9;
    public GameObject cam10;
    /// <summary>
    /// Rebuilt on every access in a fixed order, so index i is always camI; an index outside 0 to
    /// 10 leaves every camera inactive.
    /// </summary>
    List<GameObject> Cameras{
        get{
            List<GameObject> temp = new List<GameObject>();
            temp.Add(cam0);
            temp.Add(cam1);
            temp.Add(cam2);
            temp.Add(cam3);
            temp.Add(cam4);
            temp.Add(cam5);
            temp.Add(cam6);
            temp.Add(cam7);
            temp.Add(cam8);
            temp.Add(cam9);
            temp.Add(cam10);

            return temp;
        }
    }
    void Update() {
        // If no Save-tagged object or no SaveHandler exists, the exception is swallowed and the
        // previous index is kept.
        try{
            numeroCamera.Value = GameObject.FindGameObjectWithTag("Save").GetComponent<Saving.SaveHandler>().numero.Value;
        }
        catch{
        }
        for(int i=0; i < 11; i++)
        {
            if(numeroCamera.Value == i)
            {
                Cameras[i].SetActive(true);
            }
            else
            {
                Cameras[i].SetActive(false);
            }
        }
    }
}
