/*
 * Defines the Kirby Flight card entirely through three values set once in SetupCard on the card's
 * own stat modifiers, so nothing is added to the player and OnAddCard is empty.
 */
using UnboundLib.Cards;
using UnityEngine;

namespace FirstRoundsMod.Cards
{
    /// <summary>
    /// Many weak jumps and lighter gravity, to float across the map.
    /// </summary>
    public sealed class KirbyFlight : CustomCard
    {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats,
            CharacterStatModifiers statModifiers, Block block)
        {
            // Each value has a hand-written twin in GetStats: 6 shows as +6 jumps, 0.7 as -30%
            // jump strength and 0.9 as -10% gravity, so changing one means changing the other.
            statModifiers.numberOfJumps = 6;
            statModifiers.jump = 0.7f;
            statModifiers.gravity = 0.9f;
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
        }

        protected override string GetTitle()
        {
            return "Kirby Flight";
        }

        protected override string GetDescription()
        {
            // The description gives no numbers, so only GetStats has to follow the values above.
            return "Flap your way through the air with many small jumps.";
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
            return new[]
            {
                new CardInfoStat { positive = true, stat = "Jumps", amount = "+6" },
                new CardInfoStat { positive = false, stat = "Jump Strength", amount = "-30%" },
                new CardInfoStat { positive = true, stat = "Gravity", amount = "-10%" },
            };
        }

        protected override CardThemeColor.CardThemeColorType GetTheme()
        {
            return CardThemeColor.CardThemeColorType.MagicPink;
        }

        public override string GetModName()
        {
            return "FRM";
        }
    }
}
