/*
 * Runs a turn-based match over Photon in three stages: a first placement phase (hajok), a second
 * placement phase (egyseg), then a live battle. Start builds per-team tables of prefab names and
 * per-slot counters. Update turns left clicks into PhotonNetwork.Instantiate calls while placement
 * mode is on. RPCs such as EnJovok, OJon and rpstart pass turns between players and start the
 * battle. Registration RPCs keep the team lists that the master client reads in CheckWin, checkEnd
 * and checkTamadok to pick a result, and vaneredmeny and voltwin stop a result from being
 * announced twice. setupredJarmu must run before the first placement click, and ToggleCam does
 * nothing until a turn RPC clears untoggleble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ControlFreak2;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// When set, Start unlocks the cursor again right after locking it for the fly camera.
    /// </summary>
    public bool tut;

    public ExtendedFlycam cam;
    /// <summary>
    /// The outer index is the slot in selectedUnit and the inner index is placei, which cycles 0,
    /// 1, 2. Every inner list therefore needs at least three prefab names or the lookup in Update
    /// throws. redEgyseg, blueJarmu and blueEgyseg use the same layout.
    /// </summary>
    public List<List<string>> redJarmu = new List<List<string>>();
    /// <summary>
    /// setupredJarmu fills this with five slots in this order: Landzsa, Ijasz, Pisztoly, Agyu,
    /// Csapkod. The order matches the egyseghilight and egyseleteheto indexes.
    /// </summary>
    public List<List<string>> redEgyseg = new List<List<string>>();
    public List<List<string>> blueJarmu = new List<List<string>>();
    public List<List<string>> blueEgyseg = new List<List<string>>();

    /// <summary>
    /// Entries are passed unchanged as prefab names to PhotonNetwork.Instantiate, so each must name
    /// a prefab Photon can load.
    /// </summary>
    public List<string> RedHajokList = new List<string>();
    public List<string> BlueHajokList = new List<string>();
    public List<string> RedTutajList = new List<string>();
    public List<string> RedTutajHalList = new List<string>();
    public List<string> BlueTutajList = new List<string>();
    public List<string> BlueTutajHalList = new List<string>();

    public List<string> RedIjaszList = new List<string>();
    public List<string> BlueIjaszList = new List<string>();

    public List<string> RedLandzsaList = new List<string>();
    public List<string> RedCsapkodList = new List<string>();

    public List<string> BlueLandzsaList = new List<string>();
    public List<string> BlueCsapkodList = new List<string>();

    public List<string> RedPisztolyList = new List<string>();
    public List<string> BluePisztolyList = new List<string>();

    public List<string> RedAgyuList = new List<string>();
    public List<string> BlueAgyuList = new List<string>();


    /// <summary>
    /// Placements the player has left in the first phase; each successful click lowers it by one.
    /// eleteheto does the same for the second phase. A click that arrives when the count is already
    /// zero ends the phase instead of placing anything.
    /// </summary>
    public int leteheto = 1;
    public int eleteheto = 1;

    /// <summary>
    /// This button, its text and its image are switched on after each successful first-phase
    /// placement.
    /// </summary>
    public UnityEngine.UI.Button hajokovi;
    public UnityEngine.UI.Text hajokovit;
    public UnityEngine.UI.Image hajokovii;

    /// <summary>
    /// This button, its text and its image are switched on after each successful second-phase
    /// placement.
    /// </summary>
    public UnityEngine.UI.Button gamestartb;
    public UnityEngine.UI.Text gamestartt;
    public UnityEngine.UI.Image gamestarti;

    /// <summary>
    /// Prefab names for offlineSpawn. One is picked at random for each OfflineSpawn point, and an
    /// offlineegyseg name is picked for the object spawned alongside it.
    /// </summary>
    public string[] offlinehajok;
    public string[] offlineegyseg;
    public AudioClip[] leteszcsobb;
    public AudioClip[] stephang;
    bool reloadtrg = false;
    /// <summary>
    /// tuzijatekok plays the child particle systems of this object one after another.
    /// </summary>
    public GameObject tuzijatek;
    public GameObject wincanvas;

    /// <summary>
    /// Hidden by WinScreen and OfflineWinScreen when a result is shown.
    /// </summary>
    public GameObject cfrig;
    public Text wintxt;

    /// <summary>
    /// Both branches give every slot 10 placements. The arrays must be at least as long as hajovan
    /// and egysegvan, because frissitVan reads them by those indexes.
    /// </summary>
    public void setupVan()
    {
        if (!PhotonNetwork.offlineMode) {
            for (int i = 0; i < hajoleteheto.Length; i++)
            {
                hajoleteheto[i] = 10;
            }

            for (int i = 0; i < egyseleteheto.Length; i++)
            {
                egyseleteheto[i] = 10;
            }
        } else {
            for (int i = 0; i < hajoleteheto.Length; i++)
            {
                hajoleteheto[i] = 10;

            }

            for (int i = 0; i < egyseleteheto.Length; i++)
            {
                egyseleteheto[i] = 10;

            }
        }
    }

    /// <summary>
    /// Copies each per-slot counter into the Text at the same index. A Text array longer than its
    /// counter array throws an index error.
    /// </summary>
    public void frissitVan()
    {
        for (int i = 0; i < hajovan.Length; i++)
        {
            hajovan[i].text = hajoleteheto[i] + "";
        }

        for (int i = 0; i < egysegvan.Length; i++)
        {
            egysegvan[i].text = egyseleteheto[i] + "";
        }
    }

    public bool gamestarted = false;
    public AudioSource sfx;
    /// <summary>
    /// pause is fetched first because ToggleCam reads pause.pausd. If neither a Photon connection
    /// nor testmode is present, scene 0 loads and none of the setup below runs.
    /// </summary>
    private void Start()
    {
        pause = FindObjectOfType<bl_PauseMenu>();
        if (PhotonNetwork.offlineMode) {
            offlineSpawn();
        }
        if (!PhotonNetwork.connected && !testmode) {
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        } else {

            // Shows the first-phase budget. Setting untoggleble keeps Tab and ToggleCam inert
            // until EnJovok, EnJovokx or mostEnJovok clears it.
            letehetoFrissit(leteheto);
            untoggleble = true;
            setupredJarmu();
            setupVan();
            frissitVan();

            cam = FindObjectOfType<ExtendedFlycam>();

            // The cursor is locked to match camera mode. ToggleCam unlocks it on entering
            // placement mode and locks it again on leaving.
            Screen.lockCursor = true;

            if (tut) {
                Screen.lockCursor = false;

            }
        }

    }

    /// <summary>
    /// The order of the Add calls fixes the slot numbers. In the first phase, slot 0 is the Hajok
    /// list, 1 is Tutaj and 2 is TutajHal, which must match the hajohilight and hajoleteheto
    /// indexes. Start calls this only once.
    /// </summary>
    private void setupredJarmu()
    {
        redJarmu.Add(RedHajokList);
        redJarmu.Add(RedTutajList);
        redJarmu.Add(RedTutajHalList);

        redEgyseg.Add(RedLandzsaList);
        redEgyseg.Add(RedIjaszList);
        redEgyseg.Add(RedPisztolyList);
        redEgyseg.Add(RedAgyuList);
        redEgyseg.Add(RedCsapkodList);

        blueJarmu.Add(BlueHajokList);
        blueJarmu.Add(BlueTutajList);
        blueJarmu.Add(BlueTutajHalList);

        blueEgyseg.Add(BlueLandzsaList);
        blueEgyseg.Add(BlueIjaszList);
        blueEgyseg.Add(BluePisztolyList);
        blueEgyseg.Add(BlueAgyuList);
        blueEgyseg.Add(BlueCsapkodList);
    }


    /// <summary>
    /// Stores x as the slot for first-phase clicks and leaves only that highlight enabled. x must
    /// be a valid index into hajohilight, redJarmu and hajoleteheto.
    /// </summary>
    public void SelectHajo(int x)
    {
        selectedUnit = x;
        for (int i = 0; i < hajohilight.Length; i++)
        {
            hajohilight[i].enabled = false;
        }
        hajohilight[x].enabled = true;

    }

    /// <summary>
    /// Uses the same selectedUnit field as SelectHajo. HajokleteszVege resets it to 0, so a
    /// first-phase slot is not carried into the five-slot egyseg tables by accident.
    /// </summary>
    public void SelectEgyseg(int x)
    {
        selectedUnit = x;
        for (int i = 0; i < egyseghilight.Length; i++)
        {
            egyseghilight[i].enabled = false;
        }
        egyseghilight[x].enabled = true;

    }

    public TouchControlPanelUnityUiAddOn tcp;

    public AudioSource zene;

    /// <summary>
    /// For each object tagged OfflineSpawn, spawns a random offlinehajok prefab at that object's
    /// pose. It then spawns a random offlineegyseg prefab at the new object's Hajo.offlineegyseg
    /// transform and sends beszall to all clients with the new view id to link the two. Both arrays
    /// must be non-empty.
    /// </summary>
    void offlineSpawn() {
        foreach (GameObject pos in GameObject.FindGameObjectsWithTag("OfflineSpawn")){
            GameObject x = PhotonNetwork.Instantiate(offlinehajok[Random.Range(0, offlinehajok.Length)], pos.transform.position, pos.transform.rotation, 0);
            PhotonView view = PhotonNetwork.Instantiate(offlineegyseg[Random.Range(0, offlineegyseg.Length)], x.GetComponent<Hajo>().offlineegyseg.position, x.GetComponent<Hajo>().offlineegyseg.rotation, 0).GetComponent<PhotonView>();
            x.GetComponent<PhotonView>().RPC("beszall", PhotonTargets.All, view.viewID);
        }
    }

    public int selectedUnit;


    public string[] RedEplace;


    public string[] RedHplace;

    public string[] BlueEplace;


    public string[] BlueHplace;
    public string[] Blueok;


    public Image[] hajohilight;
    public Image[] egyseghilight;

    public GameObject endscreen;
    public Text endtxt;

    /// <summary>
    /// ToggleCam hides these touch controls in placement mode and shows them again in camera mode.
    /// </summary>
    public TouchTrackPad look;
    public GameObject move;

    public Image SwitchSprite;
    public Sprite PlacementSP;
    public Sprite CamSP;
    public Sprite camsprite;
    public Sprite placesprite;

    public Image camBtn;

    public GameObject[] hajogombok;
    public GameObject[] egyseggombok;
    public GameObject[] blueSpawn;
    /// <summary>
    /// Chooses a direction from cam.enabled. Turning the camera off enters placement mode:
    /// placement becomes true so Update handles clicks, the counter and the button set for the
    /// current phase appear, tcp and gamestate are disabled and the cursor unlocks. The other
    /// branch undoes each step. The call does nothing while untoggleble is set or the pause menu is
    /// paused.
    /// </summary>
    public void ToggleCam()
    {
        if(!untoggleble && !pause.pausd)
        { if (cam.enabled)
        {
            cam.enabled = false;
            move.SetActive(false);
            look.HideControl(true);
            placement = true;
            camBtn.sprite = placesprite;
            letehetotx.enabled = true;
            // The hajok flag picks the button set, so after HajokleteszVege this shows
            // egyseggombok instead.
            if (hajok)
            {
                for (int i = 0; i < hajogombok.Length; i++)
                {
                    hajogombok[i].SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < egyseggombok.Length; i++)
                {
                    egyseggombok[i].SetActive(true);
                }
            }
            tcp.enabled = false;
            gamestate.SetActive(false);

            Screen.lockCursor = false;


        }
        else
        {
            cam.enabled = true;
            move.SetActive(true);
            look.ShowControl(true);
            placement = false;
            camBtn.sprite = camsprite;
            letehetotx.enabled = false;
            if (hajok)
            {
                for (int i = 0; i < hajogombok.Length; i++)
                {
                    hajogombok[i].SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < egyseggombok.Length; i++)
                {
                    egyseggombok[i].SetActive(false);
                }
            }
            tcp.enabled = true;
            gamestate.SetActive(true);

            Screen.lockCursor = true;

        }
    }
    }

    public void letehetoFrissit(int x)
    {
        letehetotx.text = x.ToString();
    }

    /// <summary>
    /// Ends the first phase. Clearing hajok and setting egyseg sends later clicks to the
    /// second-phase branch of Update. It also hides the first-phase buttons, swaps the placement
    /// panels and shows the eleteheto budget. egyseggombok are not activated here; ToggleCam shows
    /// them the next time it enters placement mode.
    /// </summary>
    public void HajokleteszVege()
    {
        hajok = false;
        vozcollider.SetActive(false);
        egyseg = true;
        selectedUnit = 0;
        for (int i = 0; i < hajogombok.Length; i++)
        {
            hajogombok[i].SetActive(false);
        }

        hajoplace.SetActive(false);
        egysegplace.SetActive(true);

        letehetoFrissit(eleteheto);
    }


    /// <summary>
    /// Register and Deregister fill these lists, without duplicates. CheckWin and checkEnd compare
    /// their sizes.
    /// </summary>
    public List<GameObject> Red = new List<GameObject>();
    public List<GameObject> Blue = new List<GameObject>();

    public List<GameObject> RedHajo = new List<GameObject>();
    public List<GameObject> BlueHajo = new List<GameObject>();

    /// <summary>
    /// RegisterTamado and RegisterEvezos fill these. checkTamadok declares a tie as soon as either
    /// list is empty.
    /// </summary>
    public List<GameObject> Tamadok = new List<GameObject>();
    public List<GameObject> Evezok = new List<GameObject>();
    /// <summary>
    /// Hidden when the first phase ends and again by egysegplacement.
    /// </summary>
    public GameObject vozcollider;

    public bool placement;
    public GameObject hajoplace;
    public GameObject egysegplace;

    public GameObject readygomb;
    public AudioSource mainCamAs;
    public AudioClip winhang;
    public AudioClip losshang;
    public Text letehetotx;
    public bool hajok;
    public bool egyseg;
    /// <summary>
    /// Shows the warning panel with a sound for one second. Rapid blocked clicks start several
    /// overlapping coroutines, and the first one to finish hides the panel.
    /// </summary>
    IEnumerator NemengedLetesz()
    {
        nemengedui.SetActive(true);
        sfx.PlayOneShot(nemengedPlace);
        yield return new WaitForSeconds(1);
        nemengedui.SetActive(false);
    }

    public bool untoggleble;
    public bool jonmajdamasik;
    /// <summary>
    /// Set only by EnJovok. It picks the red tables, a yaw of -90 and the RedHajo tag; otherwise
    /// the blue tables, a yaw of 90 and the BlueHajo tag are used.
    /// </summary>
    public bool redvagyok;
    /// <summary>
    /// Clicks count only in placement mode, only when the pointer is not over UI, and only when the
    /// ray hits a collider within 100 units.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            ToggleCam();
        }
        if (placement)
        {
            if (hajok)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        RaycastHit hit;
                        if (Physics.Raycast(ray, out hit, 100))
                        {
                            // The budget is checked before the hit is used. With leteheto at 0,
                            // the next valid click calls HajokleteszVege and places nothing.
                            if (leteheto > 0)
                            {
                                if (redvagyok)
                                {
                                    // placei rotates through the three prefab variants of a slot.
                                    // For example, the fourth placement finds placei at 3, resets
                                    // it to 0 and reuses the first variant.
                                    if (placei >= 3)
                                    {
                                        placei = 0;
                                    }

                                    bool van = false;
                                    // The half extents 4, 1, 4 give an 8 by 2 by 8 box centred on
                                    // the hit point. Every collider in it other than those tagged
                                    // hajoletesz marks the spot occupied. The hit point lies on
                                    // the collider that was hit, so that surface must itself carry
                                    // the hajoletesz tag for any placement to succeed.
                                    Collider[] colliders = Physics.OverlapBox(hit.point, new Vector3(4, 1, 4));
                                    foreach (Collider col in colliders)
                                    {
                                        if (col.gameObject.tag != "hajoletesz")
                                        {
                                            Debug.Log("van valami itt");
                                            van = true;
                                        }
                                    }

                                    if (!van)
                                    {
                                        // The slot budget is checked only after the spacing test.
                                        // If the slot is used up, the click does nothing, with no
                                        // warning and no change to leteheto. For example, with
                                        // leteheto 1 and slot 0 at 10, one placement leaves
                                        // leteheto at 0 and slot 0 at 9.
                                        if (hajoleteheto[selectedUnit] > 0) {
                                            // The object spawns at a fixed height of 15.8,
                                            // whatever the hit height. Red objects face a yaw of
                                            // -90; the blue branch uses 90.
                                            PhotonNetwork.Instantiate(redJarmu[selectedUnit][placei], new Vector3(hit.point.x, 15.8f, hit.point.z), Quaternion.Euler(0, -90, 0), 0);
                                            leteheto--;
                                            letehetoFrissit(leteheto);
                                            placei++;
                                            sfx.PlayOneShot(leteszcsobb[UnityEngine.Random.Range(0, leteszcsobb.Length)]);

                                            hajokovi.enabled = true;
                                            hajokovit.enabled = true;
                                            hajokovii.enabled = true;
                                            hajoleteheto[selectedUnit] -= 1;
                                            frissitVan();
                                        }
                                    }
                                    else
                                    {
                                        // The spot is too crowded: the warning coroutine runs and
                                        // neither budget changes.
                                        Debug.Log("pls dont place your units so close");
                                        StartCoroutine(NemengedLetesz());
                                        van = false;
                                    }
                                }
                                else
                                {
                                    // Mirrors the red branch but uses blueJarmu and a yaw of 90.
                                    if (placei >= 3)
                                    {
                                        placei = 0;
                                    }

                                    bool van = false;
                                    Collider[] colliders = Physics.OverlapBox(hit.point, new Vector3(4, 1, 4));
                                    foreach (Collider col in colliders)
                                    {
                                        if (col.gameObject.tag != "hajoletesz")
                                        {
                                            Debug.Log("van valami itt");
                                            van = true;
                                        }
                                    }

                                    if (!van)
                                    {
                                        if (hajoleteheto[selectedUnit] > 0) {
                                            PhotonNetwork.Instantiate(blueJarmu[selectedUnit][placei], new Vector3(hit.point.x, 15.8f, hit.point.z), Quaternion.Euler(0, 90, 0), 0);
                                            leteheto--;
                                            letehetoFrissit(leteheto);
                                            placei++;
                                            sfx.PlayOneShot(leteszcsobb[UnityEngine.Random.Range(0, leteszcsobb.Length)]);
                                            hajokovi.enabled = true;
                                            hajokovit.enabled = true;
                                            hajokovii.enabled = true;
                                            hajoleteheto[selectedUnit] -= 1;
                                            frissitVan();
                                        }
                                    }
                                    else
                                    {
                                        Debug.Log("pls dont place your units so close");
                                        StartCoroutine(NemengedLetesz());
                                        van = false;
                                    }

                                }


                            }
                            else
                            {
                                HajokleteszVege();
                            }


                        }
                    }

                }
            }

            // This is a separate if, not an else. The same click that called HajokleteszVege above
            // sets egyseg, so this block also processes that click in the same frame.
            if (egyseg)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        RaycastHit hit;
                        if (Physics.Raycast(ray, out hit, 100))
                        {
                            // At zero, the click ends the second phase and sends KorValt to the
                            // master client.
                            if (eleteheto > 0)
                            {

                                // A PhotonView is looked for on the hit object first and on its
                                // parents second. The tag test always reads hit.transform itself,
                                // so the collider that was hit must carry RedHajo or BlueHajo.
                                if (hit.transform.GetComponent<PhotonView>() != null)
                                {
                                    Debug.Log("pv megtalalva");
                                    if (egyseleteheto[selectedUnit] > 0)
                                    {
                                        if (redvagyok)
                                        {
                                            if (hit.transform.tag == "RedHajo")
                                            {
                                                if (placei >= 3)
                                                {
                                                    placei = 0;
                                                }

                                                // Spawns the unit 0.2 above the hit point. beszall
                                                // is then sent to all clients on the target's view
                                                // with the new unit's viewID, linking the unit to
                                                // the object it was placed on.
                                                GameObject x = PhotonNetwork.Instantiate(redEgyseg[selectedUnit][placei], new Vector3(hit.point.x, hit.point.y + 0.2f, hit.point.z), Quaternion.Euler(0, -90, 0), 0);
                                                hit.transform.gameObject.GetComponent<PhotonView>().RPC("beszall", PhotonTargets.All, x.GetComponent<PhotonView>().viewID);
                                                eleteheto--;
                                                egyseleteheto[selectedUnit] -= 1;
                                                frissitVan();
                                                letehetoFrissit(eleteheto);
                                                placei++;
                                                sfx.PlayOneShot(stephang[UnityEngine.Random.Range(0, stephang.Length)]);
                                                // Enabling the start control after a unit is placed
                                                // lets the player begin the match once at least one
                                                // unit is down.
                                                gamestartb.enabled = true;
                                                gamestartt.enabled = true;
                                                gamestarti.enabled = true;
                                            }
                                        }
                                        else
                                        {
                                            if (hit.transform.tag == "BlueHajo")
                                            {
                                                if (placei >= 3)
                                                {
                                                    placei = 0;
                                                }

                                                GameObject x = PhotonNetwork.Instantiate(blueEgyseg[selectedUnit][placei], new Vector3(hit.point.x, hit.point.y + 0.2f, hit.point.z), Quaternion.Euler(0, 90, 0), 0);
                                                hit.transform.gameObject.GetComponent<PhotonView>().RPC("beszall", PhotonTargets.All, x.GetComponent<PhotonView>().viewID);
                                                eleteheto--;
                                                egyseleteheto[selectedUnit] -= 1;
                                                frissitVan();
                                                letehetoFrissit(eleteheto);
                                                placei++;
                                                sfx.PlayOneShot(stephang[UnityEngine.Random.Range(0, stephang.Length)]);
                                                gamestartb.enabled = true;
                                                gamestartt.enabled = true;
                                                gamestarti.enabled = true;
                                            }
                                        }

                                    }
                                }
                                else if (hit.transform.GetComponentInParent<PhotonView>() != null)
                                {
                                    Debug.Log("pv megtalalva");
                                    if (egyseleteheto[selectedUnit] > 0)
                                    {
                                        if (redvagyok)
                                        {
                                            if (hit.transform.tag == "RedHajo")
                                            {
                                                if (placei >= 3)
                                                {
                                                    placei = 0;
                                                }

                                                GameObject x = PhotonNetwork.Instantiate(redEgyseg[selectedUnit][placei], new Vector3(hit.point.x, hit.point.y + 0.2f, hit.point.z), Quaternion.Euler(0, -90, 0), 0);
                                                // The linking RPC goes to the parent's PhotonView
                                                // here, because the collider that was hit has none
                                                // of its own.
                                                hit.transform.gameObject.GetComponentInParent<PhotonView>().RPC("beszall", PhotonTargets.All, x.GetComponent<PhotonView>().viewID);
                                                eleteheto--;
                                                letehetoFrissit(eleteheto);
                                                egyseleteheto[selectedUnit] -=1;
                                                frissitVan();
                                                placei++;
                                                sfx.PlayOneShot(stephang[UnityEngine.Random.Range(0, stephang.Length)]);
                                                gamestartb.enabled = true;
                                                gamestartt.enabled = true;
                                                gamestarti.enabled = true;
                                            }
                                        }
                                        else
                                        {
                                            if (hit.transform.tag == "BlueHajo")
                                            {
                                                if (placei >= 3)
                                                {
                                                    placei = 0;
                                                }

                                                GameObject x = PhotonNetwork.Instantiate(blueEgyseg[selectedUnit][placei], new Vector3(hit.point.x, hit.point.y + 0.2f, hit.point.z), Quaternion.Euler(0, 90, 0), 0);
                                                hit.transform.gameObject.GetComponentInParent<PhotonView>().RPC("beszall", PhotonTargets.All, x.GetComponent<PhotonView>().viewID);
                                                eleteheto--;
                                                letehetoFrissit(eleteheto);
                                                egyseleteheto[selectedUnit] -=1;
                                                frissitVan();
                                                placei++;
                                                sfx.PlayOneShot(stephang[UnityEngine.Random.Range(0, stephang.Length)]);
                                                gamestartb.enabled = true;
                                                gamestartt.enabled = true;
                                                gamestarti.enabled = true;
                                            }
                                        }
                                    }
                                }



                            }
                            else
                            {
                                // Ends the second phase. Clearing egyseg stops further unit
                                // placement before the master is told.
                                egyseg = false;
                                photongame.RPC("KorValt", PhotonTargets.MasterClient);
                            }


                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Does the same as clicking with eleteheto at zero, and can be called directly.
    /// </summary>
    public void KorValt()
    {
        egyseg = false;
        photongame.RPC("KorValt", PhotonTargets.MasterClient);
    }

    /// <summary>
    /// Starts a turn on the receiving client. Clearing untoggleble lets ToggleCam work again, and
    /// setting redvagyok makes that client use the red tables. EnJovokx does the same but leaves
    /// redvagyok alone, and mostEnJovok also leaves jonmajdamasik untouched.
    /// </summary>
    [PunRPC]
    public void EnJovok()
    {
        enjovok = true;
        untoggleble = false;
        Debug.Log("enjovok");
        gamestatetx.text = "your turn";
        jonmajdamasik = true;

        redvagyok = true;
    }
    [PunRPC]
    public void EnJovokx()
    {
        enjovok = true;
        untoggleble = false;
        Debug.Log("enjovok");
        gamestatetx.text = "your turn";
        jonmajdamasik = true;
    }

    PhotonPlayer pirosnev;
    PhotonPlayer keknev;
    /// <summary>
    /// Stores the players whose NickName the win screen shows and who receive GiveGold. Online,
    /// CheckWin and checkEnd read NickName from them, so this must arrive before a win is decided.
    /// </summary>
    [PunRPC]
    public void SetNevek(PhotonPlayer piros, PhotonPlayer kek)
    {
        pirosnev = piros;
        keknev = kek;
    }

    [PunRPC]
    public void mostEnJovok()
    {
        enjovok = true;
        untoggleble = false;
        Debug.Log("enjovok");
        gamestatetx.text = "your turn";
    }

    /// <summary>
    /// ToggleCam runs before untoggleble is set, so it flips the view once, unless untoggleble was
    /// already true. Turn toggling is then locked.
    /// </summary>
    [PunRPC]
    public void OJon(string p)
    {
        gamestatetx.text = p + "'s turn";
        ToggleCam();
        untoggleble = true;
    }

    public bool enjovok;

    public bool testmode = false;

    public PhotonView photongame;
    public GameObject gamestate;
    public Text gamestatetx;

    /// <summary>
    /// Calls toggle on the HajoToggler of every registered object of both teams. Each object must
    /// have that component.
    /// </summary>
    public void egysegplacement()
    {
        vozcollider.SetActive(false);
        for (int i = 0; i < RedHajo.Count; i++)
        {
            RedHajo[i].GetComponent<HajoToggler>().toggle();
        }
        for (int i = 0; i < BlueHajo.Count; i++)
        {
            BlueHajo[i].GetComponent<HajoToggler>().toggle();
        }
    }

    /// <summary>
    /// Any client that receives this forwards rpstart to all clients, so one call starts the battle
    /// everywhere.
    /// </summary>
    [PunRPC]
    public void gamestart()
    {
        GetComponent<PhotonView>().RPC("rpstart",PhotonTargets.All);
    }

    /// <summary>
    /// ToggleCam runs first, while untoggleble is still false, so a client in placement mode
    /// returns to camera mode. Toggling is then locked and both placement panels are hidden.
    /// </summary>
    [PunRPC]
    public void rpstart()
    {
        ToggleCam();
        gamestate.SetActive(false);
        untoggleble = true;
        hajoplace.SetActive(false);
        egysegplace.SetActive(false);

        for (int i = 0; i < RedHajo.Count; i++)
        {
            // Every registered object gets mountUtasok. EvezosAi.Elindul runs only where evezos is
            // set.
            RedHajo[i].GetComponent<Hajo>().mountUtasok();
            if (RedHajo[i].GetComponent<Hajo>().evezos != null) {
                RedHajo[i].GetComponent<Hajo>().evezos.GetComponent<EvezosAi>().Elindul();
            }
        }
        for (int i = 0; i < BlueHajo.Count; i++)
        {
            BlueHajo[i].GetComponent<Hajo>().mountUtasok();
            if (BlueHajo[i].GetComponent<Hajo>().evezos != null) {
                BlueHajo[i].GetComponent<Hajo>().evezos.GetComponent<EvezosAi>().Elindul();
            }
        }

        Szurkol[] szurkolok = FindObjectsOfType<Szurkol>();
        foreach (Szurkol x in szurkolok) {
            x.szurkol();
        }

        gamestarted = true;
        zene.enabled = true;

        // Only the master runs the 60 second end timer and the 2 second polling loop, because the
        // checks are sent to the master anyway.
        if (PhotonNetwork.isMasterClient)
        {
            StartCoroutine(endcheck());
            StartCoroutine(TamadoCheck());
        }

        // Checks right away in case one side is already empty when the battle starts.
        GetComponent<PhotonView>().RPC("CheckWin",PhotonTargets.MasterClient);
    }

    /// <summary>
    /// Runs once, 60 seconds after the start. checkEnd then settles the match by comparing team
    /// sizes.
    /// </summary>
    IEnumerator endcheck() {
        yield return new WaitForSeconds(60);
        GetComponent<PhotonView>().RPC("checkEnd",PhotonTargets.MasterClient);
    }

    /// <summary>
    /// Unlike Register, this has no duplicate check. DeregisterTamado and DeregisterEvezos remove
    /// only the first match.
    /// </summary>
    [PunRPC]
    public void RegisterTamado(int id)
    {
        Tamadok.Add(PhotonView.Find(id).gameObject);
    }

    [PunRPC]
    public void RegisterEvezos(int id)
    {
        Evezok.Add(PhotonView.Find(id).gameObject);
    }

    [PunRPC]
    public void DeregisterTamado(int id)
    {
        Tamadok.Remove(PhotonView.Find(id).gameObject);
    }

    [PunRPC]
    public void DeregisterEvezos(int id)
    {
        Evezok.Remove(PhotonView.Find(id).gameObject);
    }

    /// <summary>
    /// e must be exactly Red, RedHajo, Blue or BlueHajo; any other string is ignored. Repeat
    /// registrations of the same object are dropped.
    /// </summary>
    [PunRPC]
    public void Register(int id, string e)
    {
        if (e =="Red")
        {
            if (!Red.Contains(PhotonView.Find(id).gameObject))
            {
                Red.Add(PhotonView.Find(id).gameObject);
            }
        }
        else if(e == "RedHajo")
        {
            if (!RedHajo.Contains(PhotonView.Find(id).gameObject))
            {
                RedHajo.Add(PhotonView.Find(id).gameObject);
            }
        }
        else if (e == "Blue")
        {
            if (!Blue.Contains(PhotonView.Find(id).gameObject))
            {
                Blue.Add(PhotonView.Find(id).gameObject);
            }
        }
        else if (e == "BlueHajo")
        {
            if (!BlueHajo.Contains(PhotonView.Find(id).gameObject))
            {
                BlueHajo.Add(PhotonView.Find(id).gameObject);
            }
        }

    }

    /// <summary>
    /// When chck is true, the master runs CheckWin after the removal, so losing a side's last
    /// member can end the match.
    /// </summary>
    [PunRPC]
    public void Deregister(int id, string e,bool chck)
    {
        if (e == "Red")
        {
            if (Red.Contains(PhotonView.Find(id).gameObject))
            {
                Red.Remove(PhotonView.Find(id).gameObject);
            }
        }
        else if (e == "RedHajo")
        {
            if (RedHajo.Contains(PhotonView.Find(id).gameObject))
            {
                RedHajo.Remove(PhotonView.Find(id).gameObject);
            }
        }
        else if (e == "Blue")
        {
            if (Blue.Contains(PhotonView.Find(id).gameObject))
            {
                Blue.Remove(PhotonView.Find(id).gameObject);
            }
        }
        else if (e == "BlueHajo")
        {
            if (BlueHajo.Contains(PhotonView.Find(id).gameObject))
            {
                BlueHajo.Remove(PhotonView.Find(id).gameObject);
            }
        }
        if (chck)
        {
            GetComponent<PhotonView>().RPC("CheckWin", PhotonTargets.MasterClient);
        }

    }

    /// <summary>
    /// Shows s in upper case followed by WON!, so "nobody" becomes "NOBODY WON!". This RPC is sent
    /// to all clients and each client sends startreload to all, so with two players every client
    /// receives startreload twice.
    /// </summary>
    [PunRPC]
    public void WinScreen(string s)
    {
        zene.enabled = false;
        cfrig.SetActive(false);

        Camera.main.GetComponent<ExtendedFlycam>().enabled = false;
        wintxt.text = s.ToUpper() +" WON!";
        wincanvas.SetActive(true);
        tuzijatek.SetActive(true);
        StartCoroutine(tuzijatekok());
        Camera.main.GetComponent<AudioSource>().PlayOneShot(winhang);
        photongame.RPC("startreload", PhotonTargets.All);
    }
    /// <summary>
    /// Set only by OfflineWinScreen. Online, vaneredmeny alone blocks a second announcement.
    /// </summary>
    bool voltwin = false;
    [PunRPC]
    public void OfflineWinScreen(string s)
    {
        zene.enabled = false;
        cfrig.SetActive(false);

        Camera.main.GetComponent<ExtendedFlycam>().enabled = false;
        wintxt.text = s.ToUpper();
        wincanvas.SetActive(true);
        tuzijatek.SetActive(true);
        StartCoroutine(tuzijatekok());
        Camera.main.GetComponent<AudioSource>().PlayOneShot(winhang);
        photongame.RPC("startreload", PhotonTargets.All);
        voltwin = true;
    }

    /// <summary>
    /// Waits 0.3 seconds before starting each particle system, so three systems start at 0.3, 0.6
    /// and 0.9 seconds.
    /// </summary>
    IEnumerator tuzijatekok()
    {
        foreach (ParticleSystem ps in tuzijatek.GetComponentsInChildren<ParticleSystem>())
        {
            yield return new WaitForSeconds(0.3f);
            ps.Play();
        }

    }


    /// <summary>
    /// Loops for as long as this component lives, asking the master to run checkTamadok every 2
    /// seconds.
    /// </summary>
    IEnumerator TamadoCheck()
    {
        while (true) {
            yield return new WaitForSeconds(2);
            GetComponent<PhotonView>().RPC("checkTamadok", PhotonTargets.MasterClient);
        }
    }

    /// <summary>
    /// A tie is declared when either list is empty, even if the team lists still have members.
    /// </summary>
    [PunRPC]
    public void checkTamadok() {
        if (Tamadok.Count == 0 || Evezok.Count == 0) {
            if (!vaneredmeny && !voltwin) {
                if (!PhotonNetwork.offlineMode)
                {
                    GetComponent<PhotonView>().RPC("WinScreen", PhotonTargets.All, "nobody");

                }
                else
                {
                    GetComponent<PhotonView>().RPC("OfflineWinScreen", PhotonTargets.All, "tie");
                }
                vaneredmeny = true;
            }


        }
    }

    /// <summary>
    /// Decides by size. For example, Red 3 and Blue 5 gives the win to keknev online and Victory
    /// offline, while equal sizes give nobody or tie.
    /// </summary>
    [PunRPC]
    public void checkEnd() {
        if (Blue.Count > Red.Count)
        {
            if (!vaneredmeny && !voltwin)
            {
                if (!PhotonNetwork.offlineMode)
                {
                    Debug.Log("bluenyert//opponent");
                    GetComponent<PhotonView>().RPC("WinScreen", PhotonTargets.All, keknev.NickName);
                    photongame.RPC("GiveGold", keknev);

                }
                else
                {
                    GetComponent<PhotonView>().RPC("OfflineWinScreen", PhotonTargets.All, "Victory");
                }
                vaneredmeny = true;
            }

        }
        else if (Red.Count > Blue.Count)
        {
            if (!vaneredmeny && !voltwin)
            {
                if (!PhotonNetwork.offlineMode)
                {
                    GetComponent<PhotonView>().RPC("WinScreen", PhotonTargets.All, pirosnev.NickName);
                    photongame.RPC("GiveGold", pirosnev);

                }
                else
                {
                    GetComponent<PhotonView>().RPC("OfflineWinScreen", PhotonTargets.All, "Defeat");
                }
                Debug.Log("rednyert//master");
                vaneredmeny = true;
            }

        }
        else
        {
            if (!vaneredmeny && !voltwin)
            {
                if (!PhotonNetwork.offlineMode)
                {
                    GetComponent<PhotonView>().RPC("WinScreen", PhotonTargets.All, "nobody");
                }
                else
                {
                    GetComponent<PhotonView>().RPC("OfflineWinScreen", PhotonTargets.All, "tie");
                }
                vaneredmeny = true;
            }

        }
    }

    /// <summary>
    /// Acts only when a team is empty. For example, Red 0 and Blue 2 makes blue the winner; both
    /// empty gives nobody or tie.
    /// </summary>
    [PunRPC]
    public void CheckWin()
    {
        if (Blue.Count == 0 || Red.Count == 0)
        {
            if (Blue.Count > 0)
            {
                if (!vaneredmeny && !voltwin)
                {
                    if (!PhotonNetwork.offlineMode)
                    {
                        Debug.Log("bluenyert//opponent");
                        GetComponent<PhotonView>().RPC("WinScreen", PhotonTargets.All, keknev.NickName);
                        photongame.RPC("GiveGold", keknev);

                    }
                    else
                    {
                        GetComponent<PhotonView>().RPC("OfflineWinScreen", PhotonTargets.All, "Victory");
                    }
                    vaneredmeny = true;
                }

            }
            else if (Red.Count > 0)
            {
                if (!vaneredmeny && !voltwin)
                {
                    if (!PhotonNetwork.offlineMode)
                    {
                        GetComponent<PhotonView>().RPC("WinScreen", PhotonTargets.All, pirosnev.NickName);
                        photongame.RPC("GiveGold", pirosnev);

                    }
                    else
                    {
                        GetComponent<PhotonView>().RPC("OfflineWinScreen", PhotonTargets.All, "Defeat");
                    }
                    Debug.Log("rednyert//master");
                    vaneredmeny = true;
                }
            }
            else {
                if (!vaneredmeny && !voltwin)
                {
                    if (!PhotonNetwork.offlineMode)
                    {
                        GetComponent<PhotonView>().RPC("WinScreen", PhotonTargets.All, "nobody");
                    }
                    else
                    {
                        GetComponent<PhotonView>().RPC("OfflineWinScreen", PhotonTargets.All, "tie");
                    }
                    vaneredmeny = true;
                }
            }
                
        }
   
    }

    
    /// <summary>
    /// Set by the master once a result is announced, and never cleared in this class.
    /// </summary>
    bool vaneredmeny = false;
    /// <summary>
    /// Shared by both teams and both phases. It is not reset when the phase changes, so the second
    /// phase continues the cycle from where the first phase stopped.
    /// </summary>
    int placei = 0;

    public AudioClip nemengedPlace;
    public GameObject nemengedui;



    /// <summary>
    /// Per-slot budgets, indexed by selectedUnit. They are filled by setupVan, lowered on each
    /// placement and displayed by frissitVan.
    /// </summary>
    public int[] hajoleteheto;
    public Text[] hajovan;
    public int[] egyseleteheto;
    public Text[] egysegvan;


    public string[] hajokprefs;
    public string[] egysegprefs;

    public void Disco()
    {
        PhotonNetwork.Disconnect();
    }


    /// <summary>
    /// ToggleCam reads pausd from this, so it must be found in Start before any toggle.
    /// </summary>
    private bl_PauseMenu pause;
    private bool paused;


}
