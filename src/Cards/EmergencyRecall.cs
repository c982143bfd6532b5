/*
 * Defines the Emergency Recall card, which sets no stats: each pick finds or adds one
 * EmergencyRecallEffect on the player and calls Acquire with the player, and each removal calls
 * Detach on that component instead of destroying it.
 */
using FirstRoundsMod.Effects;
using UnboundLib.Cards;
using UnityEngine;

namespace FirstRoundsMod.Cards
{
    /// <summary>
    /// Block to place a marker, block again to return to it; EmergencyRecallEffect does the work.
    /// </summary>
    public sealed class EmergencyRecall : CustomCard
    {
        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            EmergencyRecallEffect effect = player.GetComponent<EmergencyRecallEffect>();
            // A second copy reuses the effect already on the player.
            if (effect == null)
            {
                effect = player.gameObject.AddComponent<EmergencyRecallEffect>();
            }
            // Runs once per copy picked, on the single shared component.
            effect.Acquire(player);
        }

        public override void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // The ?. makes this a no-op when no effect was ever added; after Detach the component
            // stays on the player.
            player.GetComponent<EmergencyRecallEffect>()?.Detach();
        }

        protected override string GetTitle()
        {
            return "Emergency Recall";
        }

        protected override string GetDescription()
        {
            // The 2 seconds here and in GetStats are text only; this class enforces no wait, so
            // they must track the effect by hand.
            return "Block to place a recall marker. Block again at least 2 seconds later to teleport back to it.";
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
                new CardInfoStat { positive = true, stat = "Recall", amount = "Block twice" },
                new CardInfoStat { positive = false, stat = "Recall Cooldown", amount = "2s" },
            };
        }

        protected override CardThemeColor.CardThemeColorType GetTheme()
        {
            return CardThemeColor.CardThemeColorType.ColdBlue;
        }

        public override string GetModName()
        {
            return "FRM";
        }
    }
}
