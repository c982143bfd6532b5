/*
 * Drives Emergency Recall through real blocks on player 0. A first block leaves a visible marker.
 * A block at least two seconds later moves the player back to that spot, stops them and removes
 * the marker. The tests cover the cooldown, every event that clears the marker, and which kinds of
 * block count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace FirstRoundsMod.Tests
{
    public sealed class EmergencyRecallTests
    {
        /// <summary>
        /// A marker is detected only by a LineRenderer whose object name ends in the player's id,
        /// so a renamed marker would read as absent.
        /// </summary>
        private static bool Marker(int id)
        {
            return Object.FindObjectsOfType<LineRenderer>().Any(line => line.gameObject.name == $"Emergency Recall Marker {id}");
        }

        /// <summary>
        /// Writes the private velocity field through reflection, so the test can prove that a
        /// recall zeroes motion the player already had.
        /// </summary>
        private static void Push(Game game, int id, Vector2 velocity)
        {
            typeof(PlayerVelocity).GetField("velocity", System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.NonPublic).SetValue(game[id].data.playerVel, velocity);
        }

        [Fact]
        public void ABlockPlacesTheMarkerAndABlockTwoSecondsLaterRecallsToIt()
        {
            using (Game game = new Game())
            {
                game.Run("pick 0 Emergency Recall", "block 0", "wait 0.1");
                Assert.True(Marker(0));

                // Inside the 2 s cooldown a block changes nothing.
                game.Run("move 0 -2 3", "wait 1", "block 0", "wait 0.1");
                Assert.Equal(new Vector2(-2f, 3f), (Vector2)game[0].transform.position);
                Assert.True(Marker(0));

                // Together with the earlier waits, about 2.2 s have now passed since the marker
                // was placed, so the next block is past the cooldown.
                game.Run("wait 1");
                Push(game, 0, new Vector2(3f, 0f));
                game.Run("block 0", "wait 0.1");
                // The expected point is where player 0 stood at the first block, not the (-2, 3)
                // it was moved to.
                Assert.Equal(new Vector2(-5f, 0f), (Vector2)game[0].transform.position);
                Assert.Equal(Vector2.zero, game.Velocity(0));
                Assert.False(Marker(0));
            }
        }

        /// <summary>
        /// Each case must remove the marker, whether by a round or game hook, by removing the card,
        /// or by dying.
        /// </summary>
        [Theory]
        [InlineData("hook GameStart")]
        [InlineData("hook RoundStart")]
        [InlineData("hook PointEnd")]
        [InlineData("remove 0 Emergency Recall")]
        [InlineData("die")]
        public void DeathHooksAndRemovalClearTheMarker(string clear)
        {
            using (Game game = new Game())
            {
                game.Run("pick 0 Emergency Recall", "block 0", "wait 0.1");
                if (clear == "die")
                {
                    // The lethal hit is dealt directly before the "die" line is run as a command.
                    game[0].data.healthHandler.CallTakeDamage(new Vector2(0f, 200f), Vector2.zero);
                }
                game.Run(clear, "wait 0.1");
                Assert.False(Marker(0));

                // After the 2 s wait the block starts from a clean state and places a new marker,
                // so the player stays at (1, 1) and is not pulled back.
                game.Run("wait 2", "move 0 1 1", "block 0", "wait 0.1");
                Assert.Equal(new Vector2(1f, 1f), (Vector2)game[0].transform.position);
            }
        }

        [Fact]
        public void OnlyANormalBlockCounts()
        {
            using (Game game = new Game())
            {
                game.Run("pick 0 Emergency Recall");
                Block block = game[0].data.block;
                // Each of these four calls differs from the counting call further down in exactly
                // one argument: the second flag here, the trigger type, the first flag, and the
                // last flag. None of them may place a marker.
                block.StartCoroutine(block.IDoBlock(true, true, BlockTrigger.BlockTriggerType.Default, Vector3.zero, false));
                block.StartCoroutine(block.IDoBlock(true, false, BlockTrigger.BlockTriggerType.Echo, Vector3.zero, false));
                block.StartCoroutine(block.IDoBlock(false, false, BlockTrigger.BlockTriggerType.Default, Vector3.zero, false));
                block.StartCoroutine(block.IDoBlock(true, false, BlockTrigger.BlockTriggerType.Default, Vector3.zero, true));
                game.Run("wait 0.1");
                Assert.False(Marker(0));

                // A position handed to the block is where the marker goes.
                block.StartCoroutine(block.IDoBlock(true, false, BlockTrigger.BlockTriggerType.Default,
                    new Vector3(2f, 2f, 0f), false));
                // Past the cooldown, a normal block recalls the player to the position given to
                // the earlier block.
                game.Run("wait 2.1", "block 0", "wait 0.1");
                Assert.Equal(new Vector2(2f, 2f), (Vector2)game[0].transform.position);
            }
        }
    }
}
