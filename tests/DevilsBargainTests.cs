/*
 * Checks that Devil's Bargain multiplies player 1's damage by 1.1 and scales maximum health by
 * 0.95 once for every round start while the card is held. It also checks that a game start
 * restores the base values. Removing the card and picking it again restarts the round count from
 * one.
 */
using Xunit;

namespace FirstRoundsMod.Tests
{
    public sealed class DevilsBargainTests
    {
        /// <summary>
        /// Mass is expected to equal maximum health, so any health change must also show up on the
        /// player's physics body.
        /// </summary>
        private static void AssertStats(Game game, float damage, float maxHealth)
        {
            Assert.Equal(damage, game[1].data.weaponHandler.gun.damage, 4);
            Assert.Equal(maxHealth, game[1].data.maxHealth, 3);
            Assert.Equal(maxHealth, game[1].data.playerVel.mass, 3);
        }

        [Fact]
        public void EachRoundCompoundsDamageUpAndHealthDownUntilGameStart()
        {
            using (Game game = new Game())
            {
                game.Run("pick 1 Devil's Bargain", "hook RoundStart");
                // One round gives 1 × 1.1 = 1.1 damage and 100 × 0.95 = 95 maximum health.
                AssertStats(game, 1.1f, 95f);
                game.Run("hook RoundStart");
                // Two rounds compound the factors: 1.1² = 1.21 and 100 × 0.95² = 90.25.
                AssertStats(game, 1.21f, 90.25f);
                game.Run("hook GameStart");
                AssertStats(game, 1f, 100f);
            }
        }

        [Fact]
        public void AStatResetKeepsTheFactorAndRemovingTheCardStartsTheCountAgain()
        {
            using (Game game = new Game())
            {
                // Picking and removing Knockout resets player 1's stats, but the round already
                // earned must still be applied afterwards.
                game.Run("pick 1 Devil's Bargain", "hook RoundStart", "pick 1 Knockout", "remove 1 Knockout");
                AssertStats(game, 1.1f, 95f);

                game.Run("remove 1 Devil's Bargain");
                AssertStats(game, 1f, 100f);
                // After the card is lost, a fresh pick and one round start give the single-round
                // values again, not two rounds' worth.
                game.Run("hook PickEnd", "pick 1 Devil's Bargain", "hook RoundStart");
                AssertStats(game, 1.1f, 95f);
            }
        }
    }
}
