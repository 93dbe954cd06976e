/*
 * Builds one scene's objects from scratch each time the host loads it. Start registers two
 * builders, and each calls Build with the other scene's name, so the scene door of Level1 leads to
 * Level2 and back. Build makes a fresh Level, stores it in Current, and creates and wires every
 * object, using Hero, Weapon, Pistol, Door, Make and Box as helpers. Private component fields are
 * filled through Host.Set by their exact names; a name no class declares makes Set run past the
 * last base type and throw. The hit effect and the debris are prefabs: they stay out of the
 * running scene and are only handed to the pistols and the crate to be copied.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The level of both scenes, built in code the way a Unity scene file would hold it: Gregg and Alice,
/// the GameManager with its menu and camera, five weapons in front of Gregg, a crate, doors and zones.
/// </summary>
public class Level {
    /// <summary>
    /// Layer numbers are used as bit positions in masks, so ground is 1 &lt;&lt; 6 = 64 and player
    /// 1 &lt;&lt; 7 = 128.
    /// </summary>
    public const int GroundLayer = 6, PlayerLayer = 7, WeaponLayer = 8, DoorLayer = 9;
    /// <summary>The level of the scene now running; a load builds a new one.</summary>
    public static Level Current;
    public GameManager gameManager;
    public GameObject menu;
    public Player gregg, alice;
    public Camera cam;
    public Transform background;
    public Health crate;
    public GameObject[] lights;

    /// <summary>Registers both scenes in build order and loads the first.</summary>
    public static void Start() => Host.Play(("Level1", () => Build("Level2")), ("Level2", () => Build("Level1")));

    static void Build(string nextScene) {
        // Current is set first, so it never points at a level from an earlier load while this one
        // is being filled.
        Level l = Current = new Level();
        GameObject gm = Make("GameManager", 0, 0);
        l.gameManager = gm.AddComponent<GameManager>();
        l.menu = Make("Menu", 0, 0);

        // Sparks is a child of the prefab, so a copy carries its own sparks, and Host.Copy points
        // the copy's partSys at them rather than at these.
        GameObject fx = Host.Prefab(Make("HitEffect", 0, 0));
        ParticleSystem sparks = Make("Sparks", 0, 0, fx.transform).AddComponent<ParticleSystem>();
        Host.Set(fx.AddComponent<AnimHelper>(), ("audioSource", fx.AddComponent<AudioSource>()), ("partSys", new[] { sparks }), ("clips", new[] { Clip("Hit") }));

        l.gregg = Hero("Gregg", 0, l.gameManager, KeyCode.D, KeyCode.A, KeyCode.S, KeyCode.W);
        l.alice = Hero("Alice", -3, l.gameManager, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.UpArrow);
        // Only Alice's aim, weapon and interact keys are set here; Gregg keeps whatever the
        // components start with.
        Host.Set(l.alice.aiming, ("rotateLeft", KeyCode.K), ("rotateRight", KeyCode.L));
        Host.Set(l.alice.weapons, ("fireKey", KeyCode.RightControl), ("weapon1", KeyCode.Alpha7), ("weapon2", KeyCode.Alpha8),
            ("weapon3", KeyCode.Alpha9), ("weapon4", KeyCode.Alpha0), ("dropWeapon", KeyCode.M));
        Host.Set(l.alice.GetComponent<InteractAbility>(), ("interact", KeyCode.N));

        // The camera starts at x -1.5, midway between Gregg at 0 and Alice at -3. Make only sets x
        // and y, so z -10 is added afterwards.
        GameObject camera = Make("Main Camera", -1.5f, 0);
        camera.transform.localPosition += new Vector3(0, 0, -10);
        l.cam = camera.AddComponent<Camera>();
        l.cam.orthographicSize = 10;
        l.background = Make("Background", 0, 0, camera.transform).transform;
        l.background.localScale = new Vector3(2, 2, 1);
        Host.Set(camera.AddComponent<CameraFollowController>(), ("background", l.background));
        // The menu goes through Host.Set because that field is private; the other four GameManager
        // fields are public and are assigned directly.
        Host.Set(l.gameManager, ("menu", l.menu));
        l.gameManager.playerGregg = l.gregg;
        l.gameManager.playerAlice = l.alice;
        l.gameManager.mainCam = camera;
        l.gameManager.camFollow = camera.GetComponent<CameraFollowController>();

        // Box puts the collider's bottom at the object's y, so this ground spans y -1 to 0 and
        // players made at y 0 stand on its top.
        Box(Make("Ground", 0, -1, null, GroundLayer), 100, 1);
        // It spans x 12 to 15 and y 1.3 to 1.8. A standing hero reaches y 2 and does not fit under
        // it. Crouching disables the upper box and leaves a height of 1, which fits.
        Box(Make("LowCeiling", 13.5f, 1.3f, null, GroundLayer), 3, 0.5f);

        // Default, ground and player layers: 1 + 64 + 128 = 193. Shots pass through weapons and
        // doors.
        LayerMask shootable = (1 << 0) | (1 << GroundLayer) | (1 << PlayerLayer);
        // The five weapons are 0.7 apart, from x 1.5 to 4.3.
        Pistol(fx, "AutoPistol", 1.5f, true, shootable);
        Pistol(fx, "SemiPistol", 2.2f, false, shootable);
        Flashlight flashlight = Weapon<Flashlight>("Flashlight", 2.9f, Helper.WeaponHoldAnimType.PistolF);
        l.lights = new[] { Make("Light1", 0.3f, 0.25f, flashlight.transform), Make("Light2", 0.3f, 0.25f, flashlight.transform) };
        Host.Set(flashlight, ("lightModes", l.lights), ("startLightMode", 1));
        Pistol(fx, "AutoPistol2", 3.6f, true, shootable);
        Pistol(fx, "SemiPistol2", 4.3f, false, shootable);

        GameObject debris = Host.Prefab(Make("Debris", 0, 0));
        debris.AddComponent<Rigidbody2D>();
        Box(debris, 0.4f, 0.4f);
        Host.Set(debris.AddComponent<RandomForce>(), ("minForce", 2f), ("maxForce", 4f), ("minTorque", 10f), ("maxTorque", 50f));
        Host.Set(debris.AddComponent<DestroyTimer>(), ("minTime", 1f), ("maxTime", 3f));
        GameObject crate = Make("Crate", 8, 0);
        crate.AddComponent<Rigidbody2D>();
        Box(crate, 1.5f, 1.5f);
        l.crate = Host.Set(crate.AddComponent<Health>(), ("spawnOnDeath", debris));
        // The crate's death event gets no listener, unlike the heroes', which restart the level.
        l.crate.OnDeathEvent = new UnityEvent();

        Door(l.gameManager, "LockedDoor", -7).isLocked = true;
        // Each teleport door names the other as its exit. DoorA must exist before DoorB can point
        // at it, and DoorA's exit is set only after DoorB is made.
        Door doorA = Door(l.gameManager, "DoorA", -11);
        Host.Set(doorA, ("exitDoor", Door(l.gameManager, "DoorB", 19, ("exitDoor", doorA), ("teleportsBothPlayers", true))));
        // This door changes scene to nextScene, with both players required and a distance of 3.
        Door(l.gameManager, "SceneDoor", -15, ("isSceneChanger", true), ("sceneName", nextScene), ("requiresBoth", true), ("dist", 3f));

        // The force zone and the pit are triggers. The spikes are solid and on the ground layer,
        // so they also count as ground for the heroes' ground checks.
        Host.Set(Box(Make("ForceZone", -20, 0), 2, 1, true).gameObject.AddComponent<ForceAdder>(), ("force", 300f), ("cycletime", 1f));
        Host.Set(Box(Make("Spikes", 24.5f, 0, null, GroundLayer), 1, 0.5f).gameObject.AddComponent<HurtZone>(), ("dmg", 5f), ("cycletime", 1f));
        Host.Set(Box(Make("Pit", 31, 0), 2, 1, true).gameObject.AddComponent<HurtZone>(), ("isInstantKill", true));
    }

    static Player Hero(string name, float x, GameManager gm, KeyCode right, KeyCode left, KeyCode crouch, KeyCode jump) {
        GameObject g = Make(name, x, 0, null, PlayerLayer);
        Transform t = g.transform;
        g.AddComponent<Rigidbody2D>();
        // The lower box spans y 0 to 1. The upper one starts with an offset of 0.5 from Box;
        // moving it to 1.5 puts it over y 1 to 2.
        Box(g, 0.8f, 1);
        BoxCollider2D upper = Box(g, 0.8f, 1);
        upper.offset = new Vector2(0, 1.5f);
        Player p = g.AddComponent<Player>();
        p.gameManager = gm;
        p.controller = g.AddComponent<CharacterController2D>();
        p.movement = g.AddComponent<PlayerMovement>();
        p.aiming = g.AddComponent<ChestAiming>();
        p.weapons = g.AddComponent<PlayerWeaponsHolder>();
        p.health = g.AddComponent<Health>();
        p.health.OnDeathEvent = new UnityEvent();
        // Each hero's death starts the restart coroutine on the GameManager, not on the hero.
        p.health.OnDeathEvent.AddListener(() => gm.StartCoroutine(gm.RestartLVLOnDeath()));
        p.legsAnimator = Make("Legs", 0, 0.5f, t).AddComponent<Animator>();
        // Wrists, shooting point and face are children of the chest, which is also the aim bone,
        // so turning the chest carries them along.
        p.chestAnimator = Make("Chest", 0, 1.4f, t).AddComponent<Animator>();
        Transform chest = p.chestAnimator.transform;

        // The ground checks sit at the feet, at y -0.05 and 0.02. The ceiling checks sit at 1.1
        // and 1.9, inside the upper box. Only the ground layer counts as ground.
        Host.Set(p.controller, ("player", p), ("m_WhatIsGround", (LayerMask)(1 << GroundLayer)), ("m_CrouchDisableCollider", upper),
            ("m_GroundCheck1", Make("GroundCheck1", -0.35f, -0.05f, t).transform), ("m_GroundCheck2", Make("GroundCheck2", 0.35f, 0.02f, t).transform),
            ("m_CeilingCheck1", Make("CeilingCheck1", -0.35f, 1.1f, t).transform), ("m_CeilingCheck2", Make("CeilingCheck2", 0.35f, 1.9f, t).transform));
        Host.Set(p.movement, ("player", p), ("i_walkRight", right), ("i_walkLeft", left), ("i_crouch", crouch), ("i_jump", jump));
        Host.Set(p.aiming, ("player", p), ("aimBone", chest));
        Transform rightWrist = Make("RightWrist", 0.3f, 0, chest).transform;
        // The list exists before the first frame because Program.Describe reads it from the start.
        p.weapons.weaponsInHands = new List<Weapon>();
        Host.Set(p.weapons, ("player", p), ("dropForce", 3f), ("leftWirst", Make("LeftWrist", 0.3f, 0, chest).transform), ("rightWirst", rightWrist),
            ("weaponDropPoint", Make("DropPoint", 0.8f, 1, t).transform), ("weaponDropDir", Make("DropDir", 1.6f, 1.6f, t).transform),
            ("handsWeapon", Make("Hands", 0, 0, rightWrist).AddComponent<Weapon>()),
            ("shootingPoint", Make("ShootingPoint", 0.6f, 0, chest).transform), ("shootingDir", Make("ShootingDir", 1.6f, 0, chest).transform));
        // The interact ray runs forward from x 0.45 toward 1.45, reaching 5 units. It only hits
        // the weapon and door layers: 256 + 512 = 768.
        Host.Set(g.AddComponent<InteractAbility>(), ("rayStartPoint", Make("RayStart", 0.45f, 0.3f, t).transform), ("rayDirPoint", Make("RayDir", 1.45f, 0.3f, t).transform),
            ("dist", 5f), ("mask", (LayerMask)((1 << WeaponLayer) | (1 << DoorLayer))), ("plrWeaponsHolder", p.weapons), ("player", g));

        GameObject face = Make("Face", 0, 0.4f, chest);
        face.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name + "_Face" };
        // skinChange is a private nested type, so the one-element array and its entry are made
        // through reflection. Set fills the instance Activator returns, and SetValue stores it,
        // which keeps the values even if the type is a struct.
        Type change = typeof(SkinController).GetNestedType("skinChange", BindingFlags.NonPublic);
        Array changes = Array.CreateInstance(change, 1);
        changes.SetValue(Host.Set(Activator.CreateInstance(change), ("sprite", new Sprite { name = name + "_Blink" }), ("chance", 30f), ("time", 0.3f)), 0);
        Host.Set(face.AddComponent<SkinController>(), ("skinDefault", face.GetComponent<SpriteRenderer>().sprite), ("possibleSkinChanges", changes));
        return p;
    }

    /// <summary>
    /// The weapon layer lets the heroes' interact ray find it, and the Rigidbody2D lets it fall.
    /// </summary>
    static T Weapon<T>(string name, float x, Helper.WeaponHoldAnimType hold) where T : Weapon {
        GameObject g = Make(name, x, 0, null, WeaponLayer);
        g.AddComponent<Rigidbody2D>();
        Box(g, 0.6f, 0.5f);
        g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        T w = g.AddComponent<T>();
        w.chestAnimationsType = hold;
        return w;
    }

    static void Pistol(GameObject hitEffect, string name, float x, bool fullAuto, LayerMask mask) {
        Pistol p = Weapon<Pistol>(name, x, Helper.WeaponHoldAnimType.Pistol);
        // Every pistol gets the same hit-effect prefab and the given shot mask.
        Host.Set(p, ("isFullAuto", fullAuto), ("mask", mask), ("hitEffect", hitEffect), ("clearEffectTime", 2f),
            ("weaponShoot", new[] { new AnimationClip { name = "Pistol_Shoot" } }), ("weaponAnimator", p.gameObject.AddComponent<Animator>()));
    }

    /// <summary>
    /// The extra fields are applied after the common ones, so a caller can override any of them.
    /// </summary>
    static Door Door(GameManager gm, string name, float x, params (string, object)[] fields) {
        GameObject g = Make(name, x, 0, null, DoorLayer);
        Box(g, 1, 2, true);
        Door d = Host.Set(g.AddComponent<Door>(), ("audioSource", g.AddComponent<AudioSource>()), ("gameManager", gm),
            ("doorLocked", new[] { Clip("Door_Locked") }), ("openSound", new[] { Clip("Door_Open") }));
        return Host.Set(d, fields);
    }

    static GameObject Make(string name, float x, float y, Transform parent = null, int layer = 0) {
        GameObject g = new GameObject(name) { layer = layer };
        // The parent is set before the position, so x and y are local to the parent; a null parent
        // leaves the object at the root.
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>A box standing on the object's position.</summary>
    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false) {
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(0, height / 2);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The clip is blank; only its name shows up, in the sound events.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };
}
