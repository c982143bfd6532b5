/*
 * Wraps a fresh World for one test. It gives indexed access to players, runs text commands and
 * returns only the lines those commands printed. It also finds live bullets by owner and reads a
 * player's private velocity. Disposing it disposes the World, so every test wraps a Game in using.
 */
using System;
using System.IO;
using System.Linq;
using FirstRoundsMod.Host;
using UnityEngine;
using Xunit;

// The stand-ins keep one world in statics, so tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FirstRoundsMod.Tests
{
    /// <summary>A session of the start, with its two players and its printed lines.</summary>
    internal sealed class Game : IDisposable
    {
        /// <summary>
        /// The World writes every printed line here, and the buffer grows for the whole session.
        /// </summary>
        private readonly StringWriter output = new StringWriter();

        public Game()
        {
            World = new World(output);
        }

        public World World { get; }

        public Player this[int id] => World.Players[id];

        /// <summary>
        /// Records the buffer length first, so the returned text holds only what these commands
        /// printed, even after earlier calls.
        /// </summary>
        public string Run(params string[] lines)
        {
            int start = output.GetStringBuilder().Length;
            foreach (string line in lines)
            {
                World.Execute(line);
            }
            return output.ToString().Substring(start);
        }

        /// <summary>
        /// Searches all live ProjectileHit objects in the scene and keeps those whose owning player
        /// has the given id.
        /// </summary>
        public ProjectileHit[] Bullets(int owner)
        {
            return UnityEngine.Object.FindObjectsOfType<ProjectileHit>()
                .Where(bullet => bullet.ownPlayer.playerID == owner).ToArray();
        }

        /// <summary>
        /// Velocity is private on PlayerVelocity, so it is read through reflection.
        /// </summary>
        public Vector2 Velocity(int id)
        {
            return (Vector2)typeof(PlayerVelocity).GetField("velocity",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(this[id].data.playerVel);
        }

        /// <summary>
        /// Disposing the World is what tears down its shared static state before the next test.
        /// </summary>
        public void Dispose()
        {
            World.Dispose();
        }
    }
}
