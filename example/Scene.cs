// The match scene as the Unity scene holds it, and the engine's frame loop driven by input lines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ControlFreak2;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the scene by hand, wires a GameManager to it and then drives it one input line at a time.
/// The PhotonNetwork settings it makes are static, so the Scene built last decides the network
/// state for every caller.
/// </summary>
public class Scene
{
    public GameManager gm;
    /// <summary>
    /// The two players; the mode decides which one is local, which is master and which is remote.
    /// </summary>
    public PhotonPlayer kek = new PhotonPlayer("Kek");
    public PhotonPlayer piros = new PhotonPlayer("Piros");

    // mode: offline, online (the local red master with a remote blue player), client (the local blue player with the
    // remote red master) or none (not connected).
    public Scene(string mode)
    {
        Engine.Reset();
        PhotonNetwork.offlineMode = mode == "offline";
        PhotonNetwork.inRoom = mode == "online" || mode == "client";
        PhotonNetwork.player = mode == "client" ? kek : piros;
        PhotonNetwork.masterClient = PhotonNetwork.inRoom ? piros : null;
        // The remote side is kek for online and piros for client; offline and none get none. Only
        // client mode makes kek the local player.
        PhotonNetwork.otherPlayers = mode == "online" ? new[] { kek } : mode == "client" ? new[] { piros } : new PhotonPlayer[0];
        // PhotonNetwork instantiation by prefab name goes through Prefabok, so ships and units are
        // built from their names alone.
        PhotonNetwork.PrefabPool = new Prefabok();

        GameObject kamera = new GameObject("Main Camera") { tag = "MainCamera" };
        kamera.transform.position = new Vector3(0, 60, 0);
        kamera.AddComponent<Camera>();
        GameObject viz = new GameObject("viz") { tag = "hajoletesz" };
        // The water that clicks land on: the collider spans x and z from -100 to 100 and y from 14
        // to 15.
        Collider vizcollider = viz.AddComponent<Collider>();
        vizcollider.center = new Vector3(0, 14.5f, 0);
        vizcollider.size = new Vector3(200, 1, 200);
        // Two spawn points at x 40 and z -15 and 15, both turned -90 degrees about y.
        foreach (float z in new[] { -15f, 15f })
        {
            GameObject spawn = new GameObject("OfflineSpawn") { tag = "OfflineSpawn" };
            spawn.transform.position = new Vector3(40, 15.8f, z);
            spawn.transform.rotation = Quaternion.Euler(0, -90, 0);
        }
        GameObject szurkolok = new GameObject("szurkolok");
        szurkolok.AddComponent<AudioSource>();
        szurkolok.AddComponent<Szurkol>().szurkolas = new AudioClip();
        GameObject tuzijatek = new GameObject("tuzijatek");
        tuzijatek.SetActive(false);
        // Two particle children under a parent that starts inactive, so activating the parent is
        // what shows them.
        for (int i = 0; i < 2; i++) Child(tuzijatek, "raketa").AddComponent<ParticleSystem>();
        GameObject game = new GameObject("PhotonGame");

        gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.gameObject.AddComponent<PhotonView>();
        gm.photongame = game.AddComponent<PhotonView>();
        game.AddComponent<PhotonGame>();
        new GameObject("PauseMenu").AddComponent<bl_PauseMenu>();
        gm.cam = kamera.AddComponent<ExtendedFlycam>();
        gm.look = new GameObject("look").AddComponent<TouchTrackPad>();
        gm.tcp = new GameObject("tcp").AddComponent<TouchControlPanelUnityUiAddOn>();
        gm.mainCamAs = kamera.AddComponent<AudioSource>();
        gm.zene = new GameObject("zene").AddComponent<AudioSource>();
        gm.zene.enabled = false;
        gm.vozcollider = viz;
        gm.tuzijatek = tuzijatek;
        gm.leteheto = 3;
        gm.eleteheto = 3;
        gm.hajok = true;
        gm.offlinehajok = new[] { "RedHajok0", "RedTutaj0", "RedTutajHal0" };
        gm.offlineegyseg = new[] { "RedLandzsa0", "RedIjasz0" };
        // Fills the public GameManager fields that the lines above left empty, with the cases
        // checked in order. A List<string> whose name ends in List always gets three entries, even
        // when it is not null: a field named xList gets x0, x1 and x2. Any other field that holds
        // a value stays, which covers every value-type field and everything assigned above. String
        // and string[] fields stay as they are, even when null.
        foreach (FieldInfo f in typeof(GameManager).GetFields())
        {
            if (f.GetValue(gm) is List<string> nevek && f.Name.EndsWith("List"))
            {
                for (int i = 0; i < 3; i++) nevek.Add(f.Name.Replace("List", "") + i);
            }
            else if (f.GetValue(gm) != null || f.FieldType == typeof(string) || f.FieldType == typeof(string[]))
            {
                continue;
            }
            else if (f.FieldType.IsArray)
            {
                Type elem = f.FieldType.GetElementType();
                // Arrays get 3 elements for names starting with hajo, 5 for names starting with
                // egyse and 1 otherwise. Int arrays stay all zeros; the other elements get Fresh
                // with the field name plus the index.
                Array tomb = Array.CreateInstance(elem, f.Name.StartsWith("hajo") ? 3 : f.Name.StartsWith("egyse") ? 5 : 1);
                for (int i = 0; i < tomb.Length && elem != typeof(int); i++) tomb.SetValue(Fresh(elem, f.Name + i), i);
                f.SetValue(gm, tomb);
            }
            else
            {
                // Any remaining field gets a GameObject named after it or an instance from the
                // type's parameterless constructor; a type without one makes Activator throw.
                f.SetValue(gm, Fresh(f.FieldType, f.Name));
            }
        }
        // These came from Fresh as active GameObjects, so they are turned off to start hidden.
        gm.wincanvas.SetActive(false);
        gm.nemengedui.SetActive(false);
        gm.egysegplace.SetActive(false);
        // One 0.1 s step runs before returning, so every Scene starts one frame in.
        Engine.Step(0.1f);
    }

    static object Fresh(Type type, string name) => type == typeof(GameObject) ? new GameObject(name) : Activator.CreateInstance(type);

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // The position is copied before parenting, so the child starts where the parent is.
        child.transform.position = parent.transform.position;
        child.transform.parent = parent.transform;
        return child;
    }

    // Makes the ship and unit prefabs by name: Red or Blue, then the kind, then the variant.
    class Prefabok : IPunPrefabPool
    {
        public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
        {
            // Any name not starting with Red is Blue. A name containing Hajok or Tutaj,
            // RedTutajHal0 included, is a ship tagged with the side plus Hajo, so BlueTutaj1 gets
            // BlueHajo. Anything else, such as RedIjasz0, is tagged with the side alone, Red.
            string csapat = prefabId.StartsWith("Red") ? "Red" : "Blue";
            bool hajo = prefabId.Contains("Hajok") || prefabId.Contains("Tutaj");
            GameObject x = new GameObject(prefabId) { tag = hajo ? csapat + "Hajo" : csapat };
            x.transform.position = position;
            x.transform.rotation = rotation;
            x.AddComponent<PhotonView>();
            if (hajo)
            {
                Hajo h = x.AddComponent<Hajo>();
                x.AddComponent<Collider>().size = new Vector3(10, 2, 4);
                // Ships get a child 1.2 above their position, a rower child with its own view and
                // EvezosAi, and one part named vitorla for HajoToggler.
                h.offlineegyseg = Child(x, "offlineegyseg").transform;
                h.offlineegyseg.position = position + new Vector3(0, 1.2f, 0);
                h.evezos = Child(x, "evezos");
                h.evezos.AddComponent<PhotonView>();
                h.evezos.AddComponent<EvezosAi>();
                x.AddComponent<HajoToggler>().reszek = new[] { Child(x, "vitorla") };
            }
            return x;
        }
    }

    // One input line, then one frame (wait: frames for that many seconds).
    public void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Arguments for rpc start at the fourth word: rpc manager Deregister 5 Blue false gives 5,
        // "Blue" and false.
        object[] args = w.Skip(3).Select(Arg).ToArray();
        switch (w[0])
        {
            case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1])); break;
            case "click": Input.Click(float.Parse(w[1]), float.Parse(w[2])); break;
            // The method is looked up by name alone, so an overloaded name makes GetMethod throw;
            // its arguments start at the third word.
            case "press": typeof(GameManager).GetMethod(w[1]).Invoke(gm, w.Skip(2).Select(Arg).ToArray()); break;
            // The word game picks the PhotonGame view, and any other word picks the manager's own
            // view.
            case "rpc": (w[1] == "game" ? gm.photongame : gm.GetComponent<PhotonView>()).Execute(w[2], args); break;
            case "wait":
                // Steps run while t is below the seconds, and the step after the switch adds one
                // more. So wait 0.1 gives one step in all, and wait 1 gives nine here plus that
                // one, ten.
                for (float t = 0.1f; t < float.Parse(w[1]); t += 0.1f) Engine.Step(0.1f);
                break;
            default: throw new ArgumentException("unknown line: " + line);
        }
        Engine.Step(0.1f);
    }

    /// <summary>
    /// Int is tried before bool, and otherwise the word stays a string: "3" gives 3, "true" gives
    /// true and "Blue" stays "Blue".
    /// </summary>
    static object Arg(string s) => int.TryParse(s, out int i) ? i : bool.TryParse(s, out bool b) ? b : s;

    /// <summary>
    /// Returns one line for reading a run: the mode, the state text, the ships left and both sides'
    /// counts. Battle, the result with gold, and the loaded scene are added only when present.
    /// </summary>
    public string Status()
    {
        string status = (gm.placement ? "placement" : "camera") + " | " + gm.gamestatetx.text + " | left " + gm.letehetotx.text
            + $" | red {gm.Red.Count} on {gm.RedHajo.Count} ships, blue {gm.Blue.Count} on {gm.BlueHajo.Count} ships";
        if (gm.gamestarted) status += " | battle";
        if (gm.wincanvas.activeSelf) status += " | " + gm.wintxt.text + " (gold " + PlayerPrefs.GetInt("gold") + ")";
        if (SceneManager.loadedScene != null) status += " | scene " + SceneManager.loadedScene;
        return status;
    }
}
