/*
 * Measures Rocket Jump by having player 0 shoot player 1 at close range. The tests check that both
 * players take blast damage, both are pushed apart, and one blast visual appears. They also check
 * the cases with no blast, and that Training Wheels halves the shooter's own blast damage for each
 * copy.
 */
using UnityEngine;
using Xunit;

namespace FirstRoundsMod.Tests
{
    public sealed class RocketJumpTests
    {
        /// <summary>Player 0 shoots player 1 two units away; returns each one's health lost.</summary>
        private static Vector2 Blast(Game game, params string[] first)
        {
            // High health keeps both players alive, so the health lost is read straight from 1000.
            game[0].data.maxHealth = game[0].data.health = 1000f;
            game[1].data.maxHealth = game[1].data.health = 1000f;
            game.Run(first);
            // Player 1 stands at the aim point, and 0.05 s is enough for the bullet to land and
            // explode.
            game.Run("move 1 -3 0", "shoot 0 -3 0", "wait 0.05");
            return new Vector2(1000f - game[0].data.health, 1000f - game[1].data.health);
        }

        [Fact]
        public void TheBulletExplodesAndPushesBothPlayersAway()
        {
            using (Game game = new Game())
            {
                Vector2 lost = Blast(game, "pick 0 Rocket Jump");
                // Player 1 takes the bullet and a blast of nearly full strength.
                Assert.InRange(lost.y, 55f + 50f, 110f);
                // Player 0, about 1 unit from the blast, takes a quarter-strength blast.
                Assert.InRange(lost.x, 0.25f * 55f * 0.6f, 0.25f * 55f * 0.7f);
                // Player 1 is pushed toward +x, and player 0 is pushed the other way and faster,
                // as the shooter receives the larger force.
                Assert.True(game.Velocity(1).x > 0f);
                Assert.True(game.Velocity(0).x < -game.Velocity(1).x);
                Assert.Single(Object.FindObjectsOfType<FirstRoundsMod.Effects.RocketJumpBlastVisual>());
            }
        }

        [Fact]
        public void BlockingFarOrWithoutTheCardNothingExplodes()
        {
            using (Game game = new Game())
            {
                // Blocking with the card means the shooter loses nothing and is not moved.
                Vector2 lost = Blast(game, "pick 0 Rocket Jump", "block 0");
                Assert.Equal(0f, lost.x);
                Assert.Equal(Vector2.zero, game.Velocity(0));

                // Here the hit is too far from player 0 for any of the blast to reach back.
                game.Run("wait 1", "move 1 0 0", "shoot 0 0 0", "wait 0.2");
                Assert.Equal(0f, 1000f - game[0].data.health);

                game.Run("wait 1", "remove 0 Rocket Jump");
                float before = game[1].data.health;
                game.Run("move 1 -3 0", "shoot 0 -3 0", "wait 0.05");
                // Without the card, only the plain 55 bullet damage is dealt.
                Assert.Equal(55f, before - game[1].data.health, 2);
            }
        }

        [Fact]
        public void TrainingWheelsHalvesTheSelfBlastPerCopy()
        {
            // Each copy count gets its own Game, so stats never carry over between runs.
            Vector2[] lost = new Vector2[3];
            for (int copies = 0; copies < 3; copies++)
            {
                using (Game game = new Game())
                {
                    for (int i = 0; i < copies; i++)
                    {
                        game.Run("pick 0 Training Wheels");
                    }
                    lost[copies] = Blast(game, "pick 0 Rocket Jump");
                }
            }
            // One copy halves the shooter's self-blast and two copies quarter it, while player 1's
            // loss stays the same.
            Assert.Equal(lost[0].x / 2f, lost[1].x, 3);
            Assert.Equal(lost[0].x / 4f, lost[2].x, 3);
            Assert.Equal(lost[0].y, lost[2].y, 3);
        }
    }
}
