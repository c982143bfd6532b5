/*
 * Defines the Panic Shot card, which sets no stats: each pick finds or adds one PanicShotEffect on
 * the player and calls Acquire with the player, and each removal calls Detach on it. The free
 * shot, and the promise that ammo and reload stay unchanged, rest on that effect.
 */
using FirstRoundsMod.Effects;
using UnboundLib.Cards;
using UnityEngine;

namespace FirstRoundsMod.Cards
{
    /// <summary>
    /// A bullet hit fires one free shot back; PanicShotEffect does the work.
    /// </summary>
    public sealed class PanicShot : CustomCard
    {
        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            PanicShotEffect effect = player.GetComponent<PanicShotEffect>();
            // A second copy reuses the effect already on the player.
            if (effect == null)
            {
                effect = player.gameObject.AddComponent<PanicShotEffect>();
            }
            // Runs once per copy picked, always on the single shared component.
            effect.Acquire(player);
        }

        public override void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // When no effect was ever added the ?. makes this a no-op; Detach leaves the component
            // on the player.
            player.GetComponent<PanicShotEffect>()?.Detach();
        }

        protected override string GetTitle()
        {
            return "Panic Shot";
        }

        protected override string GetDescription()
        {
            return "When a bullet hits you, your gun fires a free shot. Ammo and reload are unchanged.";
        }

        protected override GameObject GetCardArt()
        {
            return null;
        }

        protected override CardInfo.Rarity GetRarity()
        {
            return CardInfo.Rarity.Uncommon;
        }

        protected override CardInfoStat[] GetStats()
        {
            // Only one positive line: GetStats shows no cost for this card.
            return new[]
            {
                new CardInfoStat { positive = true, stat = "Free Shot", amount = "On bullet hit" },
            };
        }

        protected override CardThemeColor.CardThemeColorType GetTheme()
        {
            return CardThemeColor.CardThemeColorType.FirepowerYellow;
        }

        public override string GetModName()
        {
            return "FRM";
        }
    }
}
