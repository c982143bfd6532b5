/*
 * Checks that Panic Shot makes player 1 fire one shot when a bullet hits them. The shot goes
 * toward the attacker's side and leaves the gun's normal fire timer untouched. A blocked hit, or a
 * hit after the card is removed, fires nothing.
 */
using Xunit;

namespace FirstRoundsMod.Tests
{
    public sealed class PanicShotTests
    {
        [Fact]
        public void AHitOnTheOwnerFiresOneFreeShotAlongItsAim()
        {
            using (Game game = new Game())
            {
                game.Run("pick 1 Panic Shot", "shoot 0 5 0", "wait 0.3");
                Gun gun = game[1].data.weaponHandler.gun;

                ProjectileHit[] shots = game.Bullets(1);
                Assert.Single(shots);
                // The free shot lies on the far side of player 1 from its own position, toward the
                // shooter.
                Assert.True(shots[0].transform.position.x < game[1].transform.position.x);
                Assert.Equal(3, gun.GetComponent<GunAmmo>().currentAmmo);
                // The reflex shot leaves the normal fire timer running.
                Assert.True(gun.sinceAttack > 10f);
            }
        }

        [Fact]
        public void ABlockingOwnerOrOneWhoRemovedTheCardFiresNothing()
        {
            using (Game game = new Game())
            {
                // The block comes before the bullet lands, so the hit is stopped and no reflex
                // shot follows.
                game.Run("pick 1 Panic Shot", "shoot 0 5 0", "block 1", "wait 0.3");
                Assert.Empty(game.Bullets(1));

                game.Run("wait 1", "remove 1 Panic Shot", "shoot 0 5 0", "wait 0.3");
                // 100 − 55 = 45 shows that the hit really landed, yet with the card gone nothing
                // was fired back.
                Assert.Equal(45f, game[1].data.health, 2);
                Assert.Empty(game.Bullets(1));
            }
        }
    }
}
