// Stand-ins for the bought assets bl_PauseMenu (the pause menu) and ExtendedFlycam (the fly camera), which cannot be had here.
using UnityEngine;

public class bl_PauseMenu : MonoBehaviour
{
    public bool pausd;
}

public class ExtendedFlycam : MonoBehaviour { }
