/*
 * Collects the views that arrive through the beszall RPC, registering each with GameManager under
 * its own tag; mountUtasok later parents all of them to this object and passes each view ID to
 * RegisterTamado.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hajo : MonoBehaviour
{
    public Transform offlineegyseg;
    public GameObject evezos;
    public List<PhotonView> utasok = new List<PhotonView>();

    void Start()
    {
        // Sends Register to every player on GameManager's view, carrying this view's ID and tag.
        FindObjectOfType<GameManager>().GetComponent<PhotonView>().RPC("Register", PhotonTargets.All, GetComponent<PhotonView>().viewID, tag);
    }

    [PunRPC]
    public void beszall(int viewID)
    {
        PhotonView utas = PhotonView.Find(viewID);
        utasok.Add(utas);
        FindObjectOfType<GameManager>().Register(viewID, utas.tag);
    }

    public void mountUtasok()
    {
        GameManager gm = FindObjectOfType<GameManager>();
        foreach (PhotonView utas in utasok)
        {
            utas.transform.parent = transform;
            gm.RegisterTamado(utas.viewID);
        }
    }
}
