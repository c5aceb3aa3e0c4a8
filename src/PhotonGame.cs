/*
 * Only the master client drives the match start through RPCs on GameManager's PhotonView. Offline
 * it sends EnJovokx to itself. Online it sends both players to SetNevek on every client, EnJovok
 * to itself and OJon to the other player. The first online KorValt sends mostEnJovok and OJon the
 * other way round; any later call, or any call offline, runs gamestart. startreload loads scene 0
 * after reloadido seconds.
 */
using System.Collections;
using UnityEngine;

public class PhotonGame : MonoBehaviour
{
    public int jutalom = 100;
    public float reloadido = 5;
    bool kekjon;

    PhotonView gmview()
    {
        return FindObjectOfType<GameManager>().GetComponent<PhotonView>();
    }

    // One frame late, so that GameManager's Start has run first.
    IEnumerator Start()
    {
        yield return null;
        if (!PhotonNetwork.isMasterClient)
        {
            yield break;
        }
        if (PhotonNetwork.offlineMode)
        {
            gmview().RPC("EnJovokx", PhotonNetwork.player);
        }
        else
        {
            // Only the first other player is used, so the room must hold at least one or this
            // index throws.
            PhotonPlayer kek = PhotonNetwork.otherPlayers[0];
            gmview().RPC("SetNevek", PhotonTargets.All, PhotonNetwork.masterClient, kek);
            gmview().RPC("EnJovok", PhotonNetwork.masterClient);
            gmview().RPC("OJon", kek, PhotonNetwork.masterClient.NickName);
        }
    }

    [PunRPC]
    public void KorValt()
    {
        if (!PhotonNetwork.offlineMode && !kekjon)
        {
            // Setting the flag first means the hand-over happens once; the next KorValt falls
            // through to gamestart.
            kekjon = true;
            PhotonPlayer kek = PhotonNetwork.otherPlayers[0];
            gmview().RPC("mostEnJovok", kek);
            gmview().RPC("OJon", PhotonNetwork.masterClient, kek.NickName);
        }
        else
        {
            FindObjectOfType<GameManager>().gamestart();
        }
    }

    [PunRPC]
    public void startreload()
    {
        StartCoroutine(reload());
    }

    IEnumerator reload()
    {
        yield return new WaitForSeconds(reloadido);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    [PunRPC]
    public void GiveGold()
    {
        // A missing "gold" key reads as 0, so the first reward stores exactly jutalom.
        PlayerPrefs.SetInt("gold", PlayerPrefs.GetInt("gold") + jutalom);
    }
}
