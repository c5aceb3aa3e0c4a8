using UnityEngine;

public class EvezosAi : MonoBehaviour
{
    public float sebesseg = 2;
    bool evez;

    public void Elindul()
    {
        FindObjectOfType<GameManager>().RegisterEvezos(GetComponent<PhotonView>().viewID);
        evez = true;
    }

    void Update()
    {
        if (evez)
        {
            Transform hajo = GetComponentInParent<Hajo>().transform;
            hajo.position += hajo.forward * sebesseg * Time.deltaTime;
        }
    }
}
