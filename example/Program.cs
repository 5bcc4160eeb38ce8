/*
 * Hosts the game in a console. Setup registers two scenes with their builder methods and loads the
 * menu. Main then reads lines until quit is requested or input ends, printing the scene after each
 * accepted command and the command list otherwise. Execute sends a line to the Buttons object's
 * click handlers, to the player's OnMove and OnFire messages, or to a run of fixed-length frames.
 * BuildMenu and BuildGame create each scene's objects, keep prefabs out of the scene and wire
 * serialized fields by name. They also set buttons, which Execute reads to decide which single
 * words are clicks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts;
using GalaxtShooter;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Does the engine's part: builds the menu and game scenes in code, runs frames, and turns typed
    /// commands into the player's input and the buttons' clicks.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Seconds per simulated frame. wait runs Math.Round(seconds / 0.02) frames, so wait 0.42
        /// runs 21 frames. wait 0.01 runs none, because 0.5 rounds to even, which is 0.
        /// </summary>
        private const float FrameLength = 0.02f;
        private const string Commands = "commands: start, restart, quit (the scene's buttons), move X Y, fire, wait SECONDS";
        /// <summary>
        /// The active scene's button words, replaced by each scene builder. It is null until Setup
        /// has loaded a scene, so Execute needs Setup to run first.
        /// </summary>
        private static string[] buttons;

        public static void Main()
        {
            Setup();
            Console.WriteLine(Show());
            string line;
            // The loop ends when the quit button sets Application.quitRequested, or when
            // Console.ReadLine returns null at end of input.
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
                Console.WriteLine(Execute(line) ? Show() : Commands);
        }

        public static void Setup()
        {
            // The invariant culture makes float.TryParse take a dot as the decimal separator and
            // makes Show print one, whatever the machine's locale.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Index 0 is the menu, so LoadScene(0) clears the engine and runs BuildMenu.
            SceneManager.scenes = new List<(string, Action)> { ("Menu", BuildMenu), ("Game", BuildGame) };
            SceneManager.LoadScene(0);
        }

        public static bool Execute(string line)
        {
            // Dropping empty entries lets repeated spaces pass. Tabs stay inside words, so a
            // tabbed line matches no command.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Player is null in the menu, where move and fire are still accepted and return true
            // but send nothing.
            GameObject player = Engine.objects.Find(o => o.name == "Player");
            // A button word becomes a message by capitalising its first letter: start sends
            // OnStart, restart sends OnRestart and quit sends OnQuit. The message goes to the
            // first scene object holding a ButtonsBehavior.
            if (words.Length == 1 && buttons.Contains(words[0]))
                Engine.objects.Find(o => o.GetComponent<ButtonsBehavior>() != null).SendMessage("On" + char.ToUpper(words[0][0]) + words[0].Substring(1));
            else if (words.Length == 3 && words[0] == "move" && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
                player?.SendMessage("OnMove", new InputValue(new Vector2(x, y)));
            else if (words.Length == 1 && words[0] == "fire")
                player?.SendMessage("OnFire", new InputValue(1f));
            else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
                for (int i = 0; i < Math.Round(seconds / FrameLength); i++)
                    Engine.Frame(FrameLength);
            else
                return false;
            return true;
        }

        /// <summary>What the scene shows: its objects, the Animators' parameters and triggers, and the sounds played since the last call.</summary>
        private static string Show()
        {
            // Time.time is total simulated time. Loading a scene does not reset it, so it keeps
            // counting across restarts.
            var lines = new List<string> { $"{SceneManager.GetActiveScene().name} scene, {Time.time:0.00} s" };
            foreach (GameObject o in Engine.objects)
            {
                var parts = new List<string> { $"  {o.name} ({o.transform.position.x:0.00}, {o.transform.position.y:0.00})" };
                // Inactive scene objects are still listed, marked hidden. Prefabs never enter
                // Engine.objects, so they never appear here.
                if (!o.activeSelf)
                    parts.Add("hidden");
                Animator animator = o.GetComponent<Animator>();
                if (animator != null)
                    parts.AddRange(animator.parameters.Select(p => p.Key + "=" + p.Value).Concat(animator.triggers));
                lines.Add(string.Join(" ", parts));
            }
            if (AudioSource.played.Count > 0)
                lines.Add("sounds: " + string.Join(", ", AudioSource.played));
            // Clearing after each report makes the next one show only sounds played since this
            // call.
            AudioSource.played.Clear();
            return string.Join(Environment.NewLine, lines);
        }

        private static void BuildMenu()
        {
            // LoadScene clears the engine before calling this, so the Buttons object is the menu's
            // only object.
            buttons = new[] { "start", "quit" };
            new GameObject("Buttons").AddComponent<ButtonsBehavior>();
        }

        private static void BuildGame()
        {
            buttons = new[] { "restart", "quit" };
            new GameObject("Buttons").AddComponent<ButtonsBehavior>();
            // GameOverText is a live scene object; the player behaviour receives it below through
            // its gameoverText field.
            GameObject gameoverText = new GameObject("GameOverText");

            // Lasers, the enemy and the pickups are prefabs. They take no frames or collisions
            // themselves and enter the scene only as Instantiate copies.
            GameObject laser = Box("Laser", "Laser", 0.2f, 0.5f);
            laser.AddComponent<LaserBehavior>();
            GameObject tripleLaser = Box("TripleLaser", "Laser", 1.2f, 0.5f);
            tripleLaser.AddComponent<LaserBehavior>();

            GameObject enemy = Box("Enemy", "Enemy", 1, 1);
            enemy.AddComponent<Rigidbody2D>();
            // The death trigger starts a one-second clip. The first frame that finds it ended
            // sends DisableCollider and then DestroyEnemy to the enemy.
            enemy.AddComponent<Animator>().clips["death"] = (1f, new[] { "DisableCollider", "DestroyEnemy" });
            // Set looks the field up by reflection with this exact spelling. A name the behaviour
            // does not declare makes SetValue run on a null FieldInfo and throw.
            Sound(enemy.AddComponent<EnemyBehavior>(), "explotion", "explosion");

            GameObject shield = Box("Shield", "Untagged", 2, 2);
            shield.AddComponent<ShieldBehavior>();
            GameObject tripleshotSkill = Box("TripleshotSkill", "Untagged", 0.6f, 0.6f);
            tripleshotSkill.AddComponent<Rigidbody2D>();
            Sound(tripleshotSkill.AddComponent<TripleshotSkillBehavior>(), "powerup", "powerup");
            GameObject shieldSkill = Box("ShieldSkill", "Untagged", 0.6f, 0.6f);
            shieldSkill.AddComponent<Rigidbody2D>();
            ShieldSkillBehavior shieldSkillBehavior = shieldSkill.AddComponent<ShieldSkillBehavior>();
            shieldSkillBehavior.Set("shield", shield);
            Sound(shieldSkillBehavior, "powerup", "shield");

            // Unlike the prefabs, the ship is in the scene from the start. Its Player tag lets
            // FindWithTag reach it.
            GameObject player = Box("Player", "Player", 1, 1, false);
            player.AddComponent<Rigidbody2D>();
            // Events are matched to methods by exact name; a name with no matching method is
            // skipped without error.
            player.AddComponent<Animator>().clips["death"] = (1f, new[] { "FreezPlater", "DestroyPlayer" });
            PlayerBehavior playerBehavior = player.AddComponent<PlayerBehavior>();
            playerBehavior.Set("laser", laser);
            playerBehavior.Set("tripleLaser", tripleLaser);
            playerBehavior.Set("gameoverText", gameoverText);
            Sound(playerBehavior, "explotion", "explosion");
            Sound(playerBehavior, "laserShooting", "laser");

            // The spawner has no collider and is never touched. It only holds the three prefabs it
            // copies.
            GameObject spawner = new GameObject("Spawner");
            spawner.transform.position = new Vector3(0, 7, 0);
            SpawnerBehavior spawnerBehavior = spawner.AddComponent<SpawnerBehavior>();
            spawnerBehavior.Set("enemy", enemy);
            spawnerBehavior.Set("tripleshotSkill", tripleshotSkill);
            spawnerBehavior.Set("shieldSkill", shieldSkill);
        }

        /// <summary>An object with a box collider: a prefab unless it is said otherwise.</summary>
        private static GameObject Box(string name, string tag, float width, float height, bool prefab = true)
        {
            GameObject box = new GameObject(name, prefab) { tag = tag };
            // Size is the full width and height. Overlap compares the distance between centres
            // with half the summed sizes, so a 1-wide ship and a 1-wide enemy touch when their x
            // values differ by less than 1.
            box.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
            return box;
        }

        /// <summary>Adds an AudioSource for the clip and sets it on the behaviour's field.</summary>
        private static void Sound(MonoBehaviour behaviour, string field, string clip)
        {
            // Each call adds its own AudioSource, so the player ends up with two. The field set
            // below, not GetComponent, decides which clip each use plays.
            AudioSource source = behaviour.gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            behaviour.Set(field, source);
        }
    }
}
