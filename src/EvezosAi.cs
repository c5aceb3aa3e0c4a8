/*
 * Once Elindul registers this object's view with GameManager and finds the parent Hajo, Update
 * moves that Hajo forward by sebesseg units per second.
 */
using UnityEngine;

public class EvezosAi : MonoBehaviour
{
    public float sebesseg = 2;
    Transform hajo;

    public void Elindul()
    {
        FindObjectOfType<GameManager>().RegisterEvezos(GetComponent<PhotonView>().viewID);
        hajo = GetComponentInParent<Hajo>().transform;
    }

    void Update()
    {
        if (hajo != null)
        {
            hajo.position += hajo.forward * sebesseg * Time.deltaTime;
        }
    }
}
