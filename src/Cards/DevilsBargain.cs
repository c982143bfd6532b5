/*
 * Defines the Devil's Bargain card, which sets no stats when built: each pick finds or adds a
 * DevilsBargainEffect on the player and passes it the player and gun through Acquire. Each removal
 * calls Suspend on that same component instead of destroying it, so repeated picks share one
 * component.
 */
using FirstRoundsMod.Effects;
using UnboundLib.Cards;
using UnityEngine;

namespace FirstRoundsMod.Cards
{
    /// <summary>
    /// More damage and less health every round while held; DevilsBargainEffect does the work.
    /// </summary>
    public sealed class DevilsBargain : CustomCard
    {
        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            DevilsBargainEffect effect = player.GetComponent<DevilsBargainEffect>();
            // A second copy reuses the effect already on the player.
            if (effect == null)
            {
                effect = player.gameObject.AddComponent<DevilsBargainEffect>();
            }
            // Acquire runs once for every copy picked, always on that shared component, with the
            // gun this pick was given.
            effect.Acquire(player, gun);
        }

        public override void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // If no effect was ever added, the ?. skips the call; otherwise the component stays on
            // the player after Suspend.
            player.GetComponent<DevilsBargainEffect>()?.Suspend();
        }

        protected override string GetTitle()
        {
            return "Devil's Bargain";
        }

        protected override string GetDescription()
        {
            // The 10% and 5% are display text; nothing in this class applies them.
            return "Each round you hold this, gain 10% damage and lose 5% max health.";
        }

        protected override GameObject GetCardArt()
        {
            return null;
        }

        protected override CardInfo.Rarity GetRarity()
        {
            return CardInfo.Rarity.Rare;
        }

        protected override CardInfoStat[] GetStats()
        {
            return new[]
            {
                new CardInfoStat { positive = true, stat = "Damage", amount = "+10% per round" },
                new CardInfoStat { positive = false, stat = "Max Health", amount = "-5% per round" },
            };
        }

        protected override CardThemeColor.CardThemeColorType GetTheme()
        {
            return CardThemeColor.CardThemeColorType.EvilPurple;
        }

        public override string GetModName()
        {
            return "FRM";
        }
    }
}
