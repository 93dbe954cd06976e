/*
 * Plays the game by calling Host.Frame once per frame with the keys held in that frame, and checks
 * the heroes, weapons, camera, doors, zones and menu of the level that Level.Start builds. A fresh
 * level is built in the constructor, which xUnit runs before each test; it then runs two frames
 * and clears Host.Events, so every test starts from the same scene with an empty event log. Run
 * holds keys for several frames, while Press holds them for one frame and releases them for the
 * next, so each call counts as one press; PickUp repeats Press with F. Count tallies exact entries
 * of the event log, such as spawned, removed, sound and particles lines. Parallel runs are turned
 * off because Host and Level are reached through static members and so are shared by all tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job of the game, played through the level that the start builds, with the heroes' keys.</summary>
public class JobTests {
    /// <summary>
    /// Kept so that tests can compare it with Level.Current and tell a restarted or newly loaded
    /// level from this one.
    /// </summary>
    Level l;
    /// <summary>
    /// Read through the level on every use, so after the hero is removed this gives the level's
    /// field, which then compares equal to null.
    /// </summary>
    Player gregg => l.gregg;
    Player alice => l.alice;

    public JobTests() {
        Level.Start();
        l = Level.Current;
        // The two start-up frames run before the log is cleared, so nothing they log counts in a
        // test's tallies.
        Run(2);
        Host.Events.Clear();
    }

    static void Run(int frames, params KeyCode[] keys) {
        for (int i = 0; i < frames; i++)
            Host.Frame(keys);
    }

    /// <summary>
    /// The empty second frame lets the game see the key released, so two Press calls in a row count
    /// as two presses and not as one held key.
    /// </summary>
    static void Press(params KeyCode[] keys) {
        Host.Frame(keys);
        Host.Frame();
    }

    /// <summary>Gregg picks up the first n weapons in front of him.</summary>
    static void PickUp(int n) {
        for (int i = 0; i < n; i++)
            Press(KeyCode.F);
    }

    /// <summary>
    /// Counts only exact matches, so "spawned HitEffect(Clone)" does not count "removed
    /// HitEffect(Clone)".
    /// </summary>
    static int Count(string e) => Host.Events.Count(x => x == e);

    [Fact]
    public void Walking_moves_and_turns_the_hero() {
        // Twenty frames of A must take Gregg left of x = -2, turn him left and give him a negative
        // x scale, which mirrors his children.
        Run(20, KeyCode.A);
        Assert.True(gregg.transform.position.x < -2);
        Assert.False(gregg.controller.m_FacingRight);
        Assert.True(gregg.transform.localScale.x < 0);
        Run(20, KeyCode.D);
        Assert.True(gregg.controller.m_FacingRight);
    }

    [Fact]
    public void Crouching_slows_passes_under_the_low_ceiling_and_stays_there() {
        // The x reached after 20 frames of walking serves as the distance that 20 standing frames
        // cover.
        Run(20, KeyCode.D);
        float standing = gregg.transform.position.x;
        Run(80, KeyCode.D);
        Assert.InRange(gregg.transform.position.x, 11, 11.65f);
        float before = gregg.transform.position.x;
        // Twenty frames of crouch-walking must cover less than half that distance, and the second
        // box collider is turned off meanwhile.
        Run(20, KeyCode.S, KeyCode.D);
        Assert.True(gregg.transform.position.x - before < standing * 0.5f);
        Assert.False(gregg.GetComponents<BoxCollider2D>()[1].enabled);
        Run(10, KeyCode.D);
        // Still under the low ceiling: the hero must stay crouched there although S is no longer
        // held.
        Assert.InRange(gregg.transform.position.x, 12.5f, 14.5f);
        Assert.True(gregg.legsAnimator.GetBool("isCrouching"));
        Assert.False(gregg.GetComponents<BoxCollider2D>()[1].enabled);
        // Sixty more frames carry him past the ceiling, where he stands up and his second collider
        // is enabled again.
        Run(60, KeyCode.D);
        Assert.False(gregg.legsAnimator.GetBool("isCrouching"));
        Assert.True(gregg.GetComponents<BoxCollider2D>()[1].enabled);
    }

    [Fact]
    public void Jumping_only_from_the_ground_and_landing() {
        // Asserted five frames after the jump, while he is in the air.
        Press(KeyCode.W);
        Run(5);
        Assert.Equal("Legs_Jump", gregg.legsAnimator.state);
        Assert.False(gregg.legsAnimator.GetBool("isGrounded"));
        float peak = 0;
        for (int i = 0; i < 100; i++) {
            // W is pressed again at frame 10, while he is still airborne; a peak that stays within
            // 2.5 to 3.5 shows the second press gave no extra height.
            Host.Frame(i == 10 ? new[] { KeyCode.W } : new KeyCode[0]);
            peak = System.Math.Max(peak, gregg.transform.position.y);
        }
        Assert.InRange(peak, 2.5f, 3.5f);
        Assert.Equal("Legs_Fall", gregg.legsAnimator.state);
        Assert.True(gregg.legsAnimator.GetBool("isGrounded"));
        // Stepping off a ledge: the top of the low ceiling.
        gregg.transform.position = new Vector3(14.5f, 1.8f, 0);
        Run(30, KeyCode.D);
        Assert.Equal("Legs_Falling", gregg.legsAnimator.state);
    }

    [Fact]
    public void Aiming_speeds_up_turns_the_hero_past_the_limit_and_resets() {
        Transform aim = gregg.chestAnimator.transform;
        Run(50, KeyCode.Q);
        float first = aim.localRotation.eulerAngles.z;
        // The angle gained in the second 50 frames must exceed the angle gained in the first 50,
        // which shows the aim turns faster the longer Q is held.
        Run(50, KeyCode.Q);
        Assert.True(aim.localRotation.eulerAngles.z - first > first);
        Assert.True(gregg.chestAnimator.GetBool("isAiming"));
        // Holding Q past the limit flips the hero, and the aim ends between 70 and 90 degrees.
        Run(110, KeyCode.Q);
        Assert.False(gregg.controller.m_FacingRight);
        Assert.InRange(aim.localRotation.eulerAngles.z, 70, 90);
        // With no keys the aim is still off zero after 145 frames and back at zero after 10 more.
        Run(145);
        Assert.NotEqual(0, aim.localRotation.eulerAngles.z);
        Run(10);
        Assert.Equal(0, aim.localRotation.eulerAngles.z);
        Assert.False(gregg.chestAnimator.GetBool("isAiming"));
    }

    [Fact]
    public void Camera_follows_both_and_zooms_out_as_they_spread() {
        // At the start the camera size is 10 and the background scale 10 / 5 = 2.
        Assert.Equal(10, l.cam.orthographicSize);
        Assert.Equal(2, l.background.localScale.x);
        Run(150, KeyCode.D, KeyCode.LeftArrow);
        Run(20);
        float spread = gregg.transform.position.x - alice.transform.position.x;
        Assert.True(spread > 25);
        // The size grows with the spread, as 10 × spread / 20: a spread of 30 gives 15, and then
        // the background scale is 15 / 5 = 3.
        Assert.Equal(10 * spread / 20, l.cam.orthographicSize, 3);
        Assert.Equal(l.cam.orthographicSize / 5, l.background.localScale.x, 3);
        // The camera sits midway between the heroes, to one decimal place, and keeps its z of -10.
        Assert.Equal((gregg.transform.position.x + alice.transform.position.x) / 2, l.cam.transform.position.x, 1);
        Assert.Equal(-10, l.cam.transform.position.z);
    }

    [Fact]
    public void Camera_stops_once_a_hero_is_gone() {
        // x = 31 puts Gregg where the pit kills, as in the pit test below.
        gregg.transform.position = new Vector3(31, 0, 0);
        Run(2);
        Assert.True(l.gregg == null);
        Vector3 at = l.cam.transform.position;
        // With Gregg gone, Alice walking left must not move the camera.
        Run(20, KeyCode.LeftArrow);
        Assert.Equal(at.x, l.cam.transform.position.x);
    }

    [Fact]
    public void Picking_up_puts_the_weapon_hidden_on_the_wrist_and_refuses_a_fifth() {
        PickUp(1);
        // The picked-up pistol is stored but inactive, drawn on the Player Middle layer, and
        // placed 0.3 to the right of the chest.
        Weapon pistol = Assert.Single(gregg.weapons.weaponsInHands);
        Assert.Equal("AutoPistol", pistol.name);
        Assert.False(pistol.gameObject.activeInHierarchy);
        Assert.Equal("Player Middle", pistol.GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Equal(gregg.chestAnimator.transform.position.x + 0.3f, pistol.transform.position.x, 3);
        // Four more tries after the first make five, but only four weapons are kept; the refused
        // SemiPistol2 stays in the world with its collider still enabled.
        PickUp(4);
        Assert.Equal(4, gregg.weapons.weaponsInHands.Count);
        Assert.Contains(Host.All<Weapon>(), w => w.name == "SemiPistol2" && w.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void Interacting_with_nothing_in_front_does_nothing() {
        // Three steps left and ten frames to come to rest leave nothing in front of Gregg, so F
        // must neither pick anything up nor log any event.
        Run(3, KeyCode.A);
        Run(10);
        Press(KeyCode.F);
        Assert.Empty(gregg.weapons.weaponsInHands);
        Assert.Empty(Host.Events);
    }

    [Fact]
    public void Number_keys_switch_weapons_and_back_to_bare_hands() {
        PickUp(2);
        // Alpha2 selects the second weapon picked up, shows it and sets the pistol hold type.
        Press(KeyCode.Alpha2);
        Weapon semi = gregg.weapons.weaponsInHands[1];
        Assert.Same(semi, gregg.weapons.currWeapon);
        Assert.True(semi.gameObject.activeInHierarchy);
        Assert.Equal((int)Helper.WeaponHoldAnimType.Pistol, gregg.chestAnimator.GetInteger("WeaponHoldAnimType"));
        // Pressing the number of the current weapon again goes back to bare hands and hides the
        // weapon.
        Press(KeyCode.Alpha2);
        Assert.Equal("Hands", gregg.weapons.currWeapon.name);
        Assert.False(semi.gameObject.activeInHierarchy);
        Assert.Equal((int)Helper.WeaponHoldAnimType.Hands, gregg.chestAnimator.GetInteger("WeaponHoldAnimType"));
        // Alpha3 with only two weapons keeps bare hands.
        Press(KeyCode.Alpha3);
        Assert.Equal("Hands", gregg.weapons.currWeapon.name);
    }

    [Fact]
    public void Dropping_throws_the_weapon_out_and_bare_hands_drop_nothing() {
        PickUp(1);
        // Picking up leaves bare hands in use, so this C must drop nothing.
        Press(KeyCode.C);
        Assert.Single(gregg.weapons.weaponsInHands);
        Press(KeyCode.Alpha1);
        Weapon pistol = gregg.weapons.currWeapon;
        // One frame only, so the checks below see the throw before gravity or walls have changed
        // it.
        Host.Frame(KeyCode.C);
        Assert.Empty(gregg.weapons.weaponsInHands);
        Assert.Equal("Hands", gregg.weapons.currWeapon.name);
        Assert.True(pistol.gameObject.activeInHierarchy);
        Assert.True(pistol.GetComponent<Collider2D>().enabled);
        Rigidbody2D rb = pistol.GetComponent<Rigidbody2D>();
        Assert.False(rb.isKinematic);
        // Thrown up and forward: both velocity parts above 1, landing 0.8 to 1 along x.
        Assert.True(rb.velocity.x > 1 && rb.velocity.y > 1);
        Assert.InRange(pistol.transform.position.x, 0.8f, 1);
    }

    [Fact]
    public void Full_auto_repeats_while_held_and_semi_auto_fires_once_per_press() {
        PickUp(2);
        Press(KeyCode.Alpha1);
        // Full auto held for 30 frames gives exactly 5 hits.
        Run(30, KeyCode.Space);
        Assert.Equal(5, Count("spawned HitEffect(Clone)"));
        Host.Events.Clear();
        Press(KeyCode.Alpha2);
        // Semi-auto held for 30 frames fires once; after one frame of release another press fires
        // again, for 2 in all.
        Run(30, KeyCode.Space);
        Run(1);
        Press(KeyCode.Space);
        Assert.Equal(2, Count("spawned HitEffect(Clone)"));
    }

    [Fact]
    public void A_shot_hurts_and_pushes_what_it_hits_and_its_effect_is_cleared() {
        PickUp(1);
        Press(KeyCode.Alpha1);
        Press(KeyCode.Space);
        // One shot leaves the crate at 10, the same value that taking 5 off its health gives in
        // the death test below.
        Assert.Equal(10, l.crate.HP);
        Assert.True(l.crate.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.Equal(1, Count("spawned HitEffect(Clone)"));
        // The hit effect is placed at x = 7.25, and each hit logs one Sparks burst and one Hit
        // sound.
        Assert.Equal(7.25f, Host.All<AnimHelper>().Single().transform.position.x, 3);
        Assert.Equal(1, Count("particles Sparks"));
        Assert.Equal(1, Count("sound Hit"));
        // The effect must still exist 97 frames after the shot and be gone two frames later.
        Run(97);
        Assert.Equal(0, Count("removed HitEffect(Clone)"));
        Run(2);
        Assert.Equal(1, Count("removed HitEffect(Clone)"));
    }

    [Fact]
    public void The_flashlight_cycles_from_its_start_mode() {
        GameObject[] lights = l.lights;
        Assert.True(lights[0].activeInHierarchy);
        // Three pickups make the flashlight the third weapon, which Alpha3 selects.
        PickUp(3);
        Press(KeyCode.Alpha3);
        Assert.True(lights[0].activeInHierarchy);
        // Each shot steps the flashlight on: first light, second light, both off, then first light
        // again.
        Press(KeyCode.Space);
        Assert.False(lights[0].activeInHierarchy);
        Assert.True(lights[1].activeInHierarchy);
        Press(KeyCode.Space);
        Assert.False(lights[0].activeInHierarchy || lights[1].activeInHierarchy);
        Press(KeyCode.Space);
        Assert.True(lights[0].activeInHierarchy);
    }

    [Fact]
    public void Doors_refuse_when_locked_and_move_the_opener_or_both_heroes() {
        // Alice reaches the first door after 20 frames, and it is locked.
        Run(20, KeyCode.LeftArrow);
        Press(KeyCode.N);
        Assert.Equal(1, Count("sound Door_Locked"));
        Run(20, KeyCode.LeftArrow);
        // Twenty more frames bring her to a door that takes her alone to x = 19; Gregg stays at 0.
        Host.Frame(KeyCode.N);
        Assert.Equal(19, alice.transform.position.x);
        Assert.Equal(0, gregg.transform.position.x, 2);
        Run(15);
        // One step right brings her back in front of the door at 19, which takes both heroes to x
        // = -11, so two Door_Open sounds are logged.
        Run(1, KeyCode.RightArrow);
        Run(10);
        Host.Frame(KeyCode.N);
        Assert.Equal(-11, alice.transform.position.x);
        Assert.Equal(-11, gregg.transform.position.x);
        Assert.Equal(2, Count("sound Door_Open"));
    }

    [Fact]
    public void The_scene_door_needs_both_heroes_within_its_distance() {
        // Alice alone at the scene door is refused and the scene stays Level1.
        Run(62, KeyCode.LeftArrow);
        Press(KeyCode.N);
        Assert.Equal(1, Count("sound Door_Locked"));
        Run(10);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        // Once Gregg has walked up too, the door loads Level2 and a new Level becomes current.
        Run(70, KeyCode.A);
        Press(KeyCode.N);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.NotSame(l, Level.Current);
    }

    [Fact]
    public void Death_fires_once_spawns_debris_with_the_body_s_motion_and_removes_the_body() {
        int deaths = 0;
        l.crate.OnDeathEvent.AddListener(() => deaths++);
        l.crate.GetComponent<Rigidbody2D>().velocity = new Vector2(3, 1);
        // Taking 5 off leaves 10, so the crate is not dead yet.
        l.crate.HP -= 5;
        Assert.Equal(10, l.crate.HP);
        // Setting 0 twice must fire the death event only once.
        l.crate.HP = 0;
        l.crate.HP = 0;
        Assert.Equal(1, deaths);
        RandomForce debris = Host.All<RandomForce>().Single();
        // The debris inherits the crate's x velocity of 3.
        Assert.Equal(3, debris.GetComponent<Rigidbody2D>().velocity.x);
        Run(1);
        Assert.True(l.crate == null);
        // The whole log, in order: the debris is spawned and then the crate is removed one frame
        // later, and nothing else is logged.
        Assert.Equal(new[] { "spawned Debris(Clone)", "removed Crate" }, Host.Events);
    }

    [Fact]
    public void The_hurt_zone_hurts_once_per_cycle_and_leaves_bodies_without_health_alone() {
        Weapon pistol = Host.All<Weapon>().First(w => w.name == "AutoPistol");
        // The pistol sits in the hurt zone; as it has no health, it must survive.
        pistol.transform.position = new Vector3(24.5f, 0.6f, 0);
        gregg.transform.position = new Vector3(22, 0, 0);
        Run(20, KeyCode.D);
        // Gregg takes no damage after 20 and 50 frames, but has lost 5 after 70, showing one hit
        // per cycle.
        Assert.Equal(10, gregg.health.HP);
        Run(30, KeyCode.D);
        Assert.Equal(10, gregg.health.HP);
        Run(20, KeyCode.D);
        Assert.Equal(5, gregg.health.HP);
        Assert.True(pistol != null);
    }

    [Fact]
    public void The_pit_kills_at_once_and_the_level_restarts_five_seconds_later() {
        alice.transform.position = new Vector3(31, 0, 0);
        // Alice dies within one frame of being placed over the pit.
        Run(1);
        Assert.True(alice == null);
        Assert.Contains("removed Alice", Host.Events);
        // After the death frame and 248 more, the level is still the same; two frames later it has
        // restarted as Level1.
        Run(248);
        Assert.Same(l, Level.Current);
        Run(2);
        Assert.NotSame(l, Level.Current);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void The_force_zone_pushes_up_once_per_cycle() {
        // Placed in the force zone, Alice must be pushed to a peak height of 1.5 to 2.2 within 40
        // frames.
        alice.transform.position = new Vector3(-20, 0, 0);
        float peak = 0;
        for (int i = 0; i < 40; i++) {
            Run(1);
            peak = System.Math.Max(peak, alice.transform.position.y);
        }
        Assert.InRange(peak, 1.5f, 2.2f);
    }

    [Fact]
    public void Tab_toggles_the_menu_and_its_buttons_restart_quit_and_go_back_to_the_checkpoint() {
        Assert.False(l.menu.activeInHierarchy);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Press(KeyCode.Tab);
        Assert.True(l.menu.activeInHierarchy);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Keys are held while the menu is open, and LastCheckpoint still puts Gregg back at 0 and
        // Alice at -3.
        Run(30, KeyCode.D, KeyCode.LeftArrow);
        l.gameManager.LastCheckpoint();
        Assert.Equal(0, gregg.transform.position.x);
        Assert.Equal(-3, alice.transform.position.x);
        Press(KeyCode.Tab);
        Assert.False(l.menu.activeInHierarchy);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        l.gameManager.QuitGame();
        Assert.True(Host.QuitCalled);
        // The restart takes effect only after the next frame.
        l.gameManager.RestartLVL();
        Run(1);
        Assert.NotSame(l, Level.Current);
    }

    [Fact]
    public void Debris_flies_off_and_is_removed_and_faces_change_and_change_back() {
        l.crate.HP = 0;
        Run(2);
        Rigidbody2D debris = Host.All<Rigidbody2D>().Single(rb => rb.name == "Debris(Clone)");
        // The RandomForce component is gone after it has pushed the debris to at least 2 along x.
        Assert.Null(debris.GetComponent<RandomForce>());
        Assert.True(System.Math.Abs(debris.velocity.x) >= 2);
        SpriteRenderer face = Host.All<SkinController>()[0].GetComponent<SpriteRenderer>();
        bool blinked = false, back = false;
        // Within 500 frames the face must blink and then return to its normal sprite, and the
        // debris must be removed.
        for (int i = 0; i < 500; i++) {
            Run(1);
            blinked |= face.sprite.name == "Gregg_Blink";
            back |= blinked && face.sprite.name == "Gregg_Face";
        }
        Assert.True(blinked && back);
        Assert.Contains("removed Debris(Clone)", Host.Events);
    }
}
