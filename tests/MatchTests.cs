// What the match scene does, played through GameManager in the scene that the example builds.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds its own Scene. Scene sets static network state, which is why tests in this
/// assembly run one at a time.
/// </summary>
public class MatchTests
{
    /// <summary>
    /// Builds a Scene in the given mode and runs the lines in order; the constructor has already
    /// made one step.
    /// </summary>
    static Scene Play(string mode, params string[] lines)
    {
        Scene s = new Scene(mode);
        foreach (string line in lines) s.Run(line);
        return s;
    }

    // Offline: the player's turn given, placing blue ships against the computer's two red ones.
    static Scene Placing(params string[] lines) => Play("offline", new[] { "wait 0.1", "key Tab" }.Concat(lines).ToArray());

    /// <summary>
    /// Places one blue ship at (-30, 0), ends ship placement, boards one unit on it and ends the
    /// turn. That leaves one blue unit and ship against two red ones.
    /// </summary>
    static Scene Battle() => Placing("click -30 0", "press HajokleteszVege", "click -30 0", "press KorValt");

    [Fact]
    public void Start_offline_boards_a_computer_unit_on_a_ship_at_each_spawn_point()
    {
        // One step lets the computer fill both spawn points, each ship with one passenger.
        GameManager gm = Play("offline", "wait 0.1").gm;
        Assert.Equal(2, gm.RedHajo.Count);
        Assert.Equal(2, gm.Red.Count);
        Assert.All(gm.RedHajo, h => Assert.Single(h.GetComponent<Hajo>().utasok));
    }

    [Fact]
    public void Start_online_not_connected_goes_back_to_scene_0()
    {
        // The none mode is neither offline nor in a room.
        Play("none");
        Assert.Equal(0, SceneManager.loadedScene);
    }

    [Fact]
    public void Start_online_sets_the_counters_and_label_finds_the_camera_and_locks_the_cursor()
    {
        GameManager gm = Play("online").gm;
        // hajovan[2] and egysegvan[4] are the last of the 3 and 5 elements the Scene makes; the 3
        // matches the leteheto the Scene set.
        Assert.Equal("10", gm.hajovan[2].text);
        Assert.Equal("10", gm.egysegvan[4].text);
        Assert.Equal("3", gm.letehetotx.text);
        Assert.NotNull(gm.cam);
        Assert.True(Screen.lockCursor);
        Assert.Null(SceneManager.loadedScene);
    }

    [Fact]
    public void Turns_go_to_red_then_blue_then_the_battle_starts()
    {
        // The online local player is the red master, so red goes first.
        Scene s = Play("online", "wait 0.1");
        Assert.Equal("your turn", s.gm.gamestatetx.text);
        Assert.True(s.gm.redvagyok);
        s.Run("press KorValt");
        Assert.Equal("Kek's turn", s.gm.gamestatetx.text);
        Assert.True(s.gm.untoggleble);
        // The remote player's turn end arrives as an RPC on the game view.
        s.Run("rpc game KorValt");
        Assert.True(s.gm.gamestarted);
    }

    [Fact]
    public void ToggleCam_switches_between_camera_and_placement()
    {
        GameManager gm = Placing().gm;
        Assert.True(gm.placement);
        Assert.False(gm.cam.enabled);
        Assert.True(gm.hajogombok[0].activeSelf);
        gm.ToggleCam();
        Assert.False(gm.placement);
        Assert.True(gm.cam.enabled);
    }

    [Fact]
    public void ToggleCam_is_refused_before_ones_turn_and_while_paused()
    {
        // A Tab before any wait comes before the turn is given, so it is refused.
        Assert.False(Play("offline", "key Tab").gm.placement);
        Scene s = Play("offline", "wait 0.1");
        Object.FindObjectOfType<bl_PauseMenu>().pausd = true;
        s.Run("key Tab");
        Assert.False(s.gm.placement);
    }

    [Fact]
    public void Selecting_a_kind_highlights_it_alone()
    {
        Scene s = Placing("press SelectHajo 1");
        Assert.Equal(1, s.gm.selectedUnit);
        Assert.Equal(new[] { false, true, false }, s.gm.hajohilight.Select(i => i.enabled));
        s.Run("press SelectEgyseg 4");
        Assert.Equal(4, s.gm.selectedUnit);
        Assert.Equal(new[] { false, false, false, false, true }, s.gm.egyseghilight.Select(i => i.enabled));
    }

    [Fact]
    public void Placing_ships_counts_them_and_takes_the_variants_in_turn()
    {
        // Places kind 0 at (-30, 0), then kind 1 at (-30, 20). The names end in the running count,
        // the ships left go from 3 to 1, and each used kind drops from 10 to 9.
        GameManager gm = Placing("click -30 0", "press SelectHajo 1", "click -30 20", "wait 0.1").gm;
        Assert.Equal(new[] { "BlueHajok0", "BlueTutaj1" }, gm.BlueHajo.Select(h => h.name));
        Assert.Equal(-30, gm.BlueHajo[0].transform.position.x);
        Assert.Equal(15.8f, gm.BlueHajo[0].transform.position.y);
        Assert.Equal(1, gm.leteheto);
        Assert.Equal(new[] { 9, 9, 10 }, gm.hajoleteheto);
        Assert.Equal("9", gm.hajovan[1].text);
    }

    [Fact]
    public void A_ship_too_close_or_of_a_kind_with_none_left_is_not_placed()
    {
        // The click at (-26, 5) is about 6.4 from the first ship, so it is refused with the
        // warning and its sound.
        Scene s = Placing("click -30 0", "click -26 5");
        Assert.True(s.gm.nemengedui.activeSelf);
        Assert.Equal(s.gm.nemengedPlace, s.gm.sfx.lastPlayed);
        // The warning hides again within a second.
        s.Run("wait 1");
        Assert.False(s.gm.nemengedui.activeSelf);
        // Kind 1 has none left, so the far click at (0, 40) adds nothing and 2 ships remain left.
        s.gm.hajoleteheto[1] = 0;
        s.Run("press SelectHajo 1");
        s.Run("click 0 40");
        Assert.Single(s.gm.BlueHajo);
        Assert.Equal(2, s.gm.leteheto);
    }

    [Fact]
    public void A_click_with_no_ship_left_ends_ship_placement()
    {
        Scene s = Placing();
        // With no ship left, the next click switches to units: the water goes off, unit placement
        // comes on and the label shows the 3 units left.
        s.gm.leteheto = 0;
        s.Run("click -30 0");
        Assert.False(s.gm.hajok);
        Assert.True(s.gm.egyseg);
        Assert.False(s.gm.vozcollider.activeSelf);
        Assert.True(s.gm.egysegplace.activeSelf);
        Assert.Equal("3", s.gm.letehetotx.text);
    }

    [Fact]
    public void A_unit_boards_ones_own_ship_and_the_other_sides_ship_is_ignored()
    {
        // The click at (-30, 0) boards the blue ship; (40, 15) is a red spawn point and changes
        // nothing.
        GameManager gm = Placing("click -30 0", "press HajokleteszVege", "click -30 0", "click 40 15").gm;
        Assert.Single(gm.Blue);
        Assert.Equal(gm.Blue[0], gm.BlueHajo[0].GetComponent<Hajo>().utasok.Single().gameObject);
        Assert.Equal(2, gm.eleteheto);
        Assert.Equal(2, gm.Red.Count);
    }

    [Fact]
    public void A_click_with_no_unit_left_ends_the_turn()
    {
        Scene s = Placing("click -30 0", "press HajokleteszVege");
        // With no unit left, the next click ends the turn and, offline, starts the battle at once.
        s.gm.eleteheto = 0;
        s.Run("click -30 0");
        Assert.False(s.gm.egyseg);
        Assert.True(s.gm.gamestarted);
    }

    [Fact]
    public void Unit_placement_toggles_the_ship_parts()
    {
        GameManager gm = Placing("click -30 0", "wait 0.1", "press egysegplacement").gm;
        // The ships on both sides have their one part hidden.
        Assert.All(gm.RedHajo.Concat(gm.BlueHajo), h => Assert.False(h.GetComponent<HajoToggler>().reszek[0].activeSelf));
    }

    [Fact]
    public void The_battle_mounts_passengers_starts_rowers_and_spectators()
    {
        Scene s = Battle();
        Assert.True(s.gm.gamestarted);
        // Three attackers and three rowers: one on the blue side and two on the red.
        Assert.Equal(3, s.gm.Tamadok.Count);
        Assert.Equal(3, s.gm.Evezok.Count);
        Assert.True(s.gm.zene.enabled);
        Assert.NotNull(Object.FindObjectOfType<Szurkol>().GetComponent<AudioSource>().lastPlayed);
        // After a second, blue has moved right from -30 and red left from 40. The blue unit keeps
        // the blue ship's x to three decimals.
        s.Run("wait 1");
        Assert.True(s.gm.BlueHajo[0].transform.position.x > -29);
        Assert.True(s.gm.RedHajo[0].transform.position.x < 39);
        Assert.Equal(s.gm.BlueHajo[0].transform.position.x, s.gm.Blue[0].transform.position.x, 3);
    }

    [Fact]
    public void A_side_gone_or_no_rowers_decides_the_result()
    {
        Scene s = Battle();
        int kek = s.gm.Blue[0].GetComponent<PhotonView>().viewID;
        // With false, the unit leaves without deciding anything. Registered again and deregistered
        // with true, blue has no one left, so the local blue side loses.
        s.Run("rpc manager Deregister " + kek + " Blue false");
        Assert.False(s.gm.wincanvas.activeSelf);
        s.Run("rpc manager Register " + kek + " Blue");
        s.Run("rpc manager Deregister " + kek + " Blue true");
        Assert.Equal("DEFEAT", s.gm.wintxt.text);

        s = Battle();
        // The view ids are copied first, so the loop does not read Evezok while the RPCs run.
        foreach (int evezos in s.gm.Evezok.Select(e => e.GetComponent<PhotonView>().viewID).ToList())
            s.Run("rpc manager DeregisterEvezos " + evezos);
        // With no rowers on either side, it is a tie after two seconds.
        s.Run("wait 2");
        Assert.Equal("TIE", s.gm.wintxt.text);
    }

    [Fact]
    public void After_60_seconds_the_larger_side_wins_and_equal_sides_tie()
    {
        Scene s = Battle();
        // The limit counts from the start of the battle: nothing happens at 59 s, and at 60 s one
        // blue unit against two red loses.
        s.Run("wait 59");
        Assert.False(s.gm.wincanvas.activeSelf);
        s.Run("wait 1");
        Assert.Equal("DEFEAT", s.gm.wintxt.text);

        // Two units on the one blue ship make it two against two, a tie.
        s = Placing("click -30 0", "press HajokleteszVege", "click -30 0", "click -30 0", "press KorValt", "wait 60");
        Assert.Equal("TIE", s.gm.wintxt.text);
    }

    [Fact]
    public void The_win_screen_shows_the_winner_gives_gold_and_goes_back_to_scene_0()
    {
        // The win moves gold from 50 to 150.
        PlayerPrefs.SetInt("gold", 50);
        // Red places at x 30 and ends its turn; blue ends its turn over RPC without placing
        // anything.
        Scene s = Play("online", "wait 0.1", "key Tab", "click 30 0", "press HajokleteszVege", "click 30 0", "press KorValt", "rpc game KorValt");
        Assert.Equal("PIROS WON!", s.gm.wintxt.text);
        Assert.True(s.gm.tuzijatek.activeSelf);
        Assert.Equal(s.gm.winhang, Camera.main.GetComponent<AudioSource>().lastPlayed);
        Assert.Equal(150, PlayerPrefs.GetInt("gold"));
        // The fireworks play within a second, and scene 0 loads only after about five more.
        s.Run("wait 1");
        Assert.All(s.gm.tuzijatek.GetComponentsInChildren<ParticleSystem>(), p => Assert.True(p.isPlaying));
        Assert.Null(SceneManager.loadedScene);
        s.Run("wait 5");
        Assert.Equal(0, SceneManager.loadedScene);

        // The blue client leaves the result and the gold to the master.
        s = Play("client", "wait 0.1");
        // The client gets both names, then the master's mostEnJovok and rpstart RPCs bracket its
        // placing. The battle starts, yet no result shows and gold stays at 150.
        s.gm.SetNevek(s.piros, s.kek);
        foreach (string line in new[] { "rpc manager mostEnJovok", "key Tab", "click -30 0", "press HajokleteszVege", "click -30 0", "press KorValt", "rpc manager rpstart" })
            s.Run(line);
        Assert.True(s.gm.gamestarted);
        Assert.False(s.gm.wincanvas.activeSelf);
        Assert.Equal(150, PlayerPrefs.GetInt("gold"));
    }

    [Fact]
    public void Disco_disconnects()
    {
        // Disco leaves PhotonNetwork disconnected.
        Play("online", "press Disco");
        Assert.False(PhotonNetwork.connected);
    }
}
