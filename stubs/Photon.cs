// Stand-in for Photon PUN classic, which cannot be had here. There is no network: the host sets up the room (the local
// player, the master client, the other players) as the lobby scene would. An RPC runs at once the [PunRPC] methods of that
// name on the view's GameObject when its target includes the local player; one that goes to a remote player only is printed.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PunRPC : Attribute { }

public enum PhotonTargets { All, MasterClient }

public class PhotonPlayer
{
    public string NickName;
    public PhotonPlayer(string nickName) { NickName = nickName; }
}

public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
}

public class PhotonView : MonoBehaviour
{
    static int lastViewID;
    public int viewID = ++lastViewID;

    public static PhotonView Find(int viewID) =>
        GameObject.all.SelectMany(g => g.components).OfType<PhotonView>().FirstOrDefault(v => v.viewID == viewID);

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.All || PhotonNetwork.isMasterClient) Execute(methodName, parameters);
        else Debug.Log("RPC " + methodName + " sent to the master client");
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer == PhotonNetwork.player) Execute(methodName, parameters);
        else Debug.Log("RPC " + methodName + " sent to " + targetPlayer.NickName);
    }

    // Runs an RPC that arrived for this view.
    public void Execute(string methodName, params object[] parameters)
    {
        foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList())
        {
            foreach (MethodInfo m in b.GetType().GetMethods())
            {
                if (m.Name == methodName && m.IsDefined(typeof(PunRPC)) && m.GetParameters().Length == parameters.Length)
                    m.Invoke(b, parameters);
            }
        }
    }
}

public static class PhotonNetwork
{
    public static bool offlineMode, inRoom;
    public static PhotonPlayer player = new PhotonPlayer("");
    public static PhotonPlayer masterClient;
    public static PhotonPlayer[] otherPlayers = new PhotonPlayer[0];
    public static IPunPrefabPool PrefabPool;

    public static bool connected => offlineMode || inRoom;
    public static bool isMasterClient => offlineMode || player == masterClient;

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) =>
        PrefabPool.Instantiate(prefabName, position, rotation);

    public static void Disconnect()
    {
        offlineMode = false;
        inRoom = false;
    }
}
