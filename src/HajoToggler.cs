/*
 * Flips each object in reszek on its own on every toggle call, so objects that start in mixed
 * states stay mixed.
 */
using UnityEngine;

public class HajoToggler : MonoBehaviour
{
    public GameObject[] reszek;

    public void toggle()
    {
        foreach (GameObject resz in reszek)
        {
            resz.SetActive(!resz.activeSelf);
        }
    }
}
