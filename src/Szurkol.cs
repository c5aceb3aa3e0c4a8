/*
 * Plays the szurkolas clip once on this object's AudioSource whenever szurkol is called.
 */
using UnityEngine;

public class Szurkol : MonoBehaviour
{
    public AudioClip szurkolas;

    public void szurkol()
    {
        GetComponent<AudioSource>().PlayOneShot(szurkolas);
    }
}
