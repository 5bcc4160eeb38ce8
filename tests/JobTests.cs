/*
 * Drives the program as a player would, through Program.Execute, then checks the stub engine's
 * objects, Animator records and the AudioSource.played list. Each test's constructor clears the
 * quit flag and the played list and calls Setup, which reloads the menu. The clock is not reset,
 * so the tests rely on schedules measured from when a scene starts. The engine's lists are static,
 * so test parallelization is turned off for the assembly. Wait lengths are set against the 0.02 s
 * frame and the spawner's timing seen in the game.
 */
using System;
using System.IO;
using Example;
using GalaxtShooter;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class JobTests
    {
        public JobTests()
        {
            // A quit left over from an earlier test would otherwise end Main's loop before it
            // reads a line.
            Application.quitRequested = false;
            AudioSource.played.Clear();
            Program.Setup();
        }

        private static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

        /// <summary>
        /// Asserting each line stops a mistyped command from passing as a no-op, since Execute
        /// returns false for lines it does not know.
        /// </summary>
        private static void Run(params string[] lines)
        {
            foreach (string line in lines)
                Assert.True(Program.Execute(line), line);
        }

        /// <summary>Starts the game and parks the ship at x 10.5, where no enemy or pickup falls.</summary>
        private static void Game() => Run("start", "move 5 0", "wait 0.42", "move 0 0");

        /// <summary>Puts the ship just under a falling object, which touches it within 0.3 s.</summary>
        private static void MoveUnder(GameObject falling) => Find("Player").transform.position = new Vector3(falling.transform.position.x, falling.transform.position.y - 1.5f, 0);

        [Fact]
        public void StartLoadsTheGameScene()
        {
            Run("start");
            // Build index 1 is the Game entry, the second scene registered in Setup.
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.NotNull(Find("Player"));
        }

        [Fact]
        public void RestartBuildsTheSceneAfresh()
        {
            Run("start", "fire", "wait 1");
            GameObject player = Find("Player");
            Run("restart");
            Assert.NotSame(player, Find("Player"));
            // The laser fired before restart is still flying after one second, so its absence
            // shows the old scene's objects were dropped.
            Assert.Null(Find("Laser"));
            Run("move 5 0", "wait 0.42", "move 0 0", "wait 2");
            // The old scene's schedule would have spawned its second enemy by now.
            Assert.Single(Engine.objects, o => o.name == "Enemy");
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            // Main reads quit, which sets quitRequested, so the loop stops before the start line
            // and the menu stays active.
            Console.SetIn(new StringReader("quit\nstart\n"));
            Program.Main();
            Assert.True(Application.quitRequested);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void MoveSetsVelocityAndTurnAnimation()
        {
            Run("start", "move 1 0", "wait 1");
            GameObject player = Find("Player");
            // An input of 1 held for one second moves the ship 5 units. The status parameter reads
            // 1 moving right, 2 moving left and 0 still.
            Assert.Equal(5f, player.transform.position.x, 3);
            Assert.Equal(1, player.GetComponent<Animator>().parameters["status"]);
            Run("move -1 0", "wait 0.02");
            Assert.Equal(2, player.GetComponent<Animator>().parameters["status"]);
            Run("move 0 0", "wait 0.02");
            Assert.Equal(0, player.GetComponent<Animator>().parameters["status"]);
        }

        [Theory]
        [InlineData(11.5f, 0f, -11.4f, 0f)]
        [InlineData(-11.5f, 0f, 11.4f, 0f)]
        [InlineData(0f, 7.7f, 0f, -7.7f)]
        [InlineData(0f, -7.7f, 0f, 7.7f)]
        public void ShipWrapsAtEachBound(float x, float y, float wrappedX, float wrappedY)
        {
            // One frame runs the behaviours' Start before the position is set by hand.
            Run("start", "wait 0.02");
            Transform ship = Find("Player").transform;
            ship.position = new Vector3(x, y, 0);
            Run("wait 0.02");
            // A position just past a bound lands on the opposite side within one frame: x 11.5
            // becomes -11.4 and y 7.7 becomes -7.7.
            Assert.Equal((wrappedX, wrappedY), (ship.position.x, ship.position.y));
        }

        [Fact]
        public void FireSpawnsALaserThatFliesUpAndLeaves()
        {
            Game();
            // A value of 0 is below the 0.5 threshold of isPressed, so neither a laser nor a sound
            // appears.
            Find("Player").SendMessage("OnFire", new InputValue(0f));
            Assert.Null(Find("Laser"));
            Assert.Empty(AudioSource.played);
            Run("fire");
            Assert.Equal((10.5f, 1f), (Find("Laser").transform.position.x, Find("Laser").transform.position.y));
            Assert.Equal(new[] { "laser" }, AudioSource.played);
            Run("wait 1");
            // Starting at y 1 and moving 5 units a second, the laser reaches 6 after one second.
            // By y 8, 0.4 s later, it has been removed.
            Assert.Equal(6f, Find("Laser").transform.position.y, 3);
            Run("wait 0.4");
            Assert.Null(Find("Laser"));
        }

        [Fact]
        public void EnemiesSpawnEveryThreeSecondsAndFall()
        {
            Game();
            GameObject first = Find("Enemy");
            Assert.Single(Engine.objects, o => o.name == "Enemy");
            Assert.InRange(first.transform.position.x, -9f, 9f);
            // About 0.42 s after start, the first copy has fallen from the spawner's y 7 to y 5.
            Assert.Equal(5f, first.transform.position.y, 3);
            Run("wait 2.7");
            GameObject second = Find("Enemy");
            Assert.Single(Engine.objects, o => o.name == "Enemy");
            Assert.NotSame(first, second);
            // After 2.7 more seconds the first enemy is gone, and the new one has fallen at most
            // half a unit from y 7.
            Assert.InRange(second.transform.position.y, 6.5f, 7f);
        }

        [Fact]
        public void LaserShootsAnEnemyDown()
        {
            Run("start", "wait 0.02");
            GameObject enemy = Find("Enemy");
            // Putting the ship at the enemy's x puts the laser in its path, and the hit comes
            // within 0.7 s.
            Find("Player").transform.position = new Vector3(enemy.transform.position.x, 0, 0);
            Run("fire", "wait 0.7");
            Assert.Null(Find("Laser"));
            Assert.Equal(RigidbodyType2D.Static, enemy.GetComponent<Rigidbody2D>().bodyType);
            Assert.Contains("death", enemy.GetComponent<Animator>().triggers);
            Assert.Contains("explosion", AudioSource.played);
            Run("wait 1");
            // After the one-second death clip, its events have disabled the collider and removed
            // the enemy.
            Assert.False(enemy.GetComponent<BoxCollider2D>().enabled);
            Assert.Null(Find("Enemy"));
        }

        [Fact]
        public void EnemyTouchingTheShipEndsTheGame()
        {
            Run("start", "fire", "wait 0.02");
            // x 0.8 is less than half of 1 plus 1, so the 1-wide enemy overlaps the 1-wide ship at
            // x 0 on the next frame.
            Find("Enemy").transform.position = new Vector3(0.8f, 0, 0);
            Run("wait 0.02");
            GameObject player = Find("Player");
            Assert.True(Find("GameOverText").activeSelf);
            Assert.Null(Find("Laser"));
            Assert.Null(Find("Enemy"));
            Assert.Equal(new[] { "laser", "explosion", "explosion" }, AudioSource.played);
            Assert.Contains("death", player.GetComponent<Animator>().triggers);
            Run("move 1 0", "wait 1");
            // Once the death trigger is set, moving no longer shifts the ship, and its one-second
            // clip ends by removing it.
            Assert.Equal(0f, player.transform.position.x);
            Assert.Null(Find("Player"));
        }

        [Fact]
        public void TripleshotPickupGivesTripleShots()
        {
            Game();
            // By this time a triple-shot pickup has been spawned and is falling, so MoveUnder can
            // find it.
            Run("wait 49.7");
            MoveUnder(Find("TripleshotSkill"));
            Run("wait 0.3", "fire");
            Assert.Null(Find("TripleshotSkill"));
            Assert.Equal(new[] { "powerup", "laser" }, AudioSource.played);
            Assert.NotNull(Find("TripleLaser"));
            Assert.Null(Find("Laser"));
        }

        [Fact]
        public void TripleShotLastsUntilOneShotAfterItsTimer()
        {
            Game();
            // Enabling the power directly skips waiting for a pickup. After 20.1 s one more shot
            // is still triple, and the next is single.
            Find("Player").GetComponent<PlayerBehavior>().EnableTripleShot();
            Run("wait 20.1", "fire");
            Assert.NotNull(Find("TripleLaser"));
            Run("fire");
            Assert.NotNull(Find("Laser"));
        }

        [Fact]
        public void ShieldAbsorbsOneEnemyAndTheNextKillsTheShip()
        {
            Game();
            // By this time a shield pickup is falling.
            Run("wait 159.7");
            MoveUnder(Find("ShieldSkill"));
            Run("wait 0.3");
            GameObject player = Find("Player");
            Assert.Null(Find("ShieldSkill"));
            Assert.Contains("shield", AudioSource.played);
            Assert.Equal(player.transform.position.x, Find("Shield").transform.position.x);

            GameObject enemy = Find("Enemy");
            // An enemy 1.8 above the ship meets the 2-tall shield at 1.5 (1 plus 0.5) before the
            // 1-tall ship at 1, so the shield takes the hit.
            enemy.transform.position = new Vector3(player.transform.position.x, player.transform.position.y + 1.8f, 0);
            Run("wait 0.2");
            Assert.Contains("death", enemy.GetComponent<Animator>().triggers);
            Assert.Null(Find("Shield"));
            // No trigger on the ship's Animator shows the ship itself was not hit.
            Assert.Empty(player.GetComponent<Animator>().triggers);

            Run("wait 1.5");
            // FindLast takes the enemy added most recently. With the shield gone, the same
            // placement now reaches the ship.
            enemy = Engine.objects.FindLast(o => o.name == "Enemy");
            enemy.transform.position = new Vector3(player.transform.position.x, player.transform.position.y + 1.8f, 0);
            Run("wait 0.2");
            Assert.Contains("death", player.GetComponent<Animator>().triggers);
        }
    }
}
