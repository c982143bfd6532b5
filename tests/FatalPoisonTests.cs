using System.Linq;
using FirstRoundsMod.Effects;
using UnityEngine;
using Xunit;

namespace FirstRoundsMod.Tests
{
    public sealed class FatalPoisonTests
    {
        [Fact]
        public void ABulletPoisonsForFiveTimesItsDamageOverTwentySeconds()
        {
            using (Game game = new Game())
            {
                CharacterData victim = game[1].data;
                victim.maxHealth = victim.health = 1000f;
                game.Run("pick 0 Fatal Poison", "shoot 0 5 0", "wait 0.05");

                ProjectileHit bullet = game.Bullets(0).Single();
                Assert.True(bullet.GetComponent<FatalPoisonVisual>().enabled);
                Transform glow = bullet.transform.Find("Fatal Poison Glow and Tail");
                Assert.NotNull(glow.GetComponent<TrailRenderer>());
                Assert.Equal(0.55f, bullet.GetComponent<SpriteRenderer>().color.g);

                // The hit lands after about 0.22 s and deals nothing at once.
                game.Run("wait 0.2");
                Assert.Equal(1000f, victim.health);
                // Ticks of 5 * 55 / 40 every 0.5 s.
                game.Run("wait 2");
                Assert.Equal(1000f - 4 * 6.875f, victim.health, 2);
                game.Run("wait 18.5");
                Assert.Equal(1000f - 275f, victim.health, 2);

                game.Run("remove 0 Fatal Poison", "shoot 0 5 0", "wait 0.3");
                Assert.Equal(1000f - 275f - 55f, victim.health, 2);
            }
        }

        [Fact]
        public void TicksStopWhenTheVictimDies()
        {
            using (Game game = new Game())
            {
                CharacterData victim = game[1].data;
                game.Run("pick 0 Fatal Poison", "shoot 0 5 0", "wait 8");
                Assert.True(victim.dead);

                // The next tick finds the victim dead and ends the poison, so a revived victim
                // takes no more ticks from the poison it died of.
                game.Run("wait 1");
                victim.dead = false;
                victim.health = 100f;
                game.Run("wait 5");
                Assert.Equal(100f, victim.health);
            }
        }
    }
}
