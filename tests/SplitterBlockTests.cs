/*
 * Checks Splitter Block. When player 1 blocks a bullet with the card, three replicas owned by
 * player 1 fly back, and each deals the full 55 damage to the shooter. The tests also cover no
 * block, no card, extra copies, and a blocker already marked dead.
 */
using Xunit;

namespace FirstRoundsMod.Tests
{
    public sealed class SplitterBlockTests
    {
        [Fact]
        public void ABlockedBulletComesBackAsThreeFullDamageBullets()
        {
            using (Game game = new Game())
            {
                CharacterData shooter = game[0].data;
                // 1000 health lets the shooter survive all three returning hits, so the total can
                // be measured.
                shooter.maxHealth = shooter.health = 1000f;
                game.Run("pick 1 Splitter Block", "move 1 0 0", "shoot 0 0 0", "wait 0.05", "block 1", "wait 0.1");
                Assert.Equal(3, game.Bullets(1).Length);

                game.Run("wait 0.5");
                // Each replica deals the full 55, for 165 in all, while the blocker stays at full
                // health.
                Assert.Equal(1000f - 3 * 55f, shooter.health, 2);
                Assert.Equal(100f, game[1].data.health);
            }
        }

        /// <summary>
        /// Without the card nothing splits, with the card but no block nothing splits, and two
        /// copies still give exactly three replicas.
        /// </summary>
        [Theory]
        [InlineData(0, true, 0)]
        [InlineData(1, false, 0)]
        [InlineData(2, true, 3)]
        public void OnlyABlockWithTheCardSplitsAndCopiesAddNothing(int copies, bool block, int replicas)
        {
            using (Game game = new Game())
            {
                for (int i = 0; i < copies; i++)
                {
                    game.Run("pick 1 Splitter Block");
                }
                game.Run("move 1 0 0", "shoot 0 0 0", "wait 0.05", block ? "block 1" : "wait 0", "wait 0.1");
                Assert.Equal(replicas, game.Bullets(1).Length);
            }
        }

        [Fact]
        public void ADeadBlockerSplitsNothing()
        {
            using (Game game = new Game())
            {
                game.Run("pick 1 Splitter Block", "move 1 0 0");
                // Only the dead flag is set, so the player stays in the scene for the blocked call
                // below.
                game[1].data.dead = true;
                // The blocked hook is called directly, as the game would for a blocker it still
                // counts as present.
                game.Run("shoot 0 0 0", "wait 0.05");
                ProjectileHit bullet = game.Bullets(0)[0];
                // Calls the blocked callback with player 0's bullet, skipping any checks made
                // before the real block.
                game[1].data.block.blocked(bullet.gameObject, UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
                // A zero wait still runs a frame, so any replica spawned by the callback would
                // exist by now.
                game.Run("wait 0");
                Assert.Empty(game.Bullets(1));
            }
        }
    }
}
