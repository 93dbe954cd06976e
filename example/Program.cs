/*
 * Runs the first scene, then reads console lines until EOF or until the game quits. Each line is
 * split at '*' into key names and a frame count. While the menu is shown, a single word naming a
 * button calls the GameManager method instead and runs one frame. Otherwise every word must parse
 * as a KeyCode, and the keys are held for the given number of frames. After each accepted line,
 * Describe prints the state and empties Host.Events, so each report covers only that line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part. Each line typed is the keys held for one frame, or for N frames
/// with a trailing *N; after it, what a player sees and hears is printed.
/// </summary>
public static class Program {
    /// <summary>
    /// Button words are matched case-sensitively and only while the menu is active; key names parse
    /// without regard to case.
    /// </summary>
    static readonly Dictionary<string, Action<GameManager>> buttons = new Dictionary<string, Action<GameManager>> {
        ["Restart"] = gm => gm.RestartLVL(), ["Quit"] = gm => gm.QuitGame(), ["LastCheckpoint"] = gm => gm.LastCheckpoint()
    };

    public static void Main() {
        // Level.Current is set before the loop, since loading the first scene runs Build.
        Level.Start();
        string line;
        while (!Host.QuitCalled && (line = Console.ReadLine()) != null) {
            string[] parts = line.Split('*');
            int frames = 1;
            // "D W*3" gives frames 3. "D*x" and "a*b*c" are refused. A count of 0 or below is
            // accepted, runs no frame, and still prints the report.
            if (parts.Length > 2 || parts.Length == 2 && !int.TryParse(parts[1], out frames)) {
                Console.WriteLine("a line is key names, with *N for N frames");
                continue;
            }
            string[] words = parts[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Buttons are tried before key parsing, so a button word is never rejected as an
            // unknown key while the menu is shown.
            if (words.Length == 1 && Level.Current.menu.activeInHierarchy && buttons.TryGetValue(words[0], out var button)) {
                button(Level.Current.gameManager);
                // One frame runs so that whatever the button started, such as a scene load, which
                // the host performs at the end of a frame, shows in the report.
                Host.Frame();
            } else {
                List<KeyCode> keys = new List<KeyCode>();
                foreach (string word in words) {
                    // Enum.TryParse accepts numbers such as "5" even without a matching key name,
                    // so numeric words are refused separately.
                    if (!Enum.TryParse(word, true, out KeyCode key) || int.TryParse(word, out _)) {
                        Console.WriteLine("no key " + word);
                        // One bad word drops the whole line: no frames run and nothing is printed
                        // but the error.
                        keys = null;
                        break;
                    }
                    keys.Add(key);
                }
                if (keys == null)
                    continue;
                KeyCode[] held = keys.ToArray();
                // An empty line holds no keys for the frames, and the loop stops early once
                // quitting has been requested.
                for (int i = 0; i < frames && !Host.QuitCalled; i++)
                    Host.Frame(held);
            }
            Console.Write(Describe());
        }
    }

    /// <summary>What a player sees and hears since the line before.</summary>
    public static string Describe() {
        // Read after the frames, so a scene load during them reports the new level.
        Level l = Level.Current;
        StringBuilder s = new StringBuilder($"-- {SceneManager.GetActiveScene().name}, {Time.time:0.00} s\n");
        foreach (Player p in new[] { l.gregg, l.alice }) {
            if (p == null) {
                s.Append($"{(p == l.gregg ? "Gregg" : "Alice")}: gone\n");
                continue;
            }
            Weapon w = p.weapons.currWeapon;
            // Crouching and grounded come from the legs animator's parameters; one never set reads
            // false, giving "standing" and "in the air".
            s.Append($"{p.name}: at {p.transform.position} facing {(p.controller.m_FacingRight ? "right" : "left")}, HP {p.health.HP}, ")
                .Append($"{(p.legsAnimator.GetBool("isCrouching") ? "crouching" : "standing")}, {(p.legsAnimator.GetBool("isGrounded") ? "grounded" : "in the air")}, ")
                .Append($"legs {p.legsAnimator.state ?? "-"}, aim {p.chestAnimator.transform.localRotation.eulerAngles.z:0}, ")
                .Append($"in hand {(w != null ? w.name : "-")}, held [{string.Join(", ", p.weapons.weaponsInHands.Select(x => x.name))}]\n");
        }
        // Only active non-player objects with Health are listed, such as the crate until it is
        // removed.
        foreach (Health h in Host.All<Health>().Where(h => h.GetComponent<Player>() == null))
            s.Append($"{h.name}: HP {h.HP}\n");
        string lit = string.Join(", ", l.lights.Where(light => light.activeInHierarchy).Select(light => light.name));
        s.Append($"flashlight lights: {(lit == "" ? "none" : lit)}\n");
        s.Append($"camera at {l.cam.transform.position}, size {l.cam.orthographicSize:0.00}, background {l.background.localScale.x:0.00}\n");
        s.Append($"menu {(l.menu.activeInHierarchy ? "shown" : "hidden")}, cursor {Cursor.lockState}\n");
        if (Host.Events.Count > 0)
            s.Append(string.Join(", ", Host.Events) + "\n");
        // Clearing here makes the next report show only the events of its own line.
        Host.Events.Clear();
        return s.ToString();
    }
}
