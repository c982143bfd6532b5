/*
 * For each stat card, compares the first line of player 0's status before and after picking it.
 * The card's stat values must appear only after the pick, and the line must end with the card
 * list.
 */
using Xunit;

namespace FirstRoundsMod.Tests
{
    public sealed class StatCardTests
    {
        [Theory]
        [InlineData("Knockout", "damage 0.500 knockback 10.00 ")]
        [InlineData("Scattershot", "attack speed 0.667 spread 0.30 ammo 7/7 ")]
        [InlineData("Kirby Flight", "jumps 7 jump 0.70 gravity 0.90 ")]
        [InlineData("Reckless Ricochet", "reflects 1 speed on bounce 1.50 ")]
        public void PickingAStatCardChangesThePlayersStats(string title, string stats)
        {
            using (Game game = new Game())
            {
                // The first status line is taken to describe player 0, the player the card is
                // picked for.
                string before = game.Run("status").Split('\n')[0];
                string after = game.Run($"pick 0 {title}", "status").Split('\n')[0];
                Assert.DoesNotContain(stats, before);
                Assert.Contains(stats, after);
                // Trailing whitespace is trimmed, so the card list must be the last thing on the
                // line.
                Assert.EndsWith($"cards [{title}]", after.TrimEnd());
            }
        }
    }
}
