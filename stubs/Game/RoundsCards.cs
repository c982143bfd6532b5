// Stand-in for the ROUNDS game's cards (Assembly-CSharp): what a card is, and picking and removing
// one as the game's ApplyCardStats does, with UnboundLib's OnAddCard and OnRemoveCard calls.
using UnboundLib.Cards;
using UnityEngine;

public class CardInfo : MonoBehaviour
{
    public enum Rarity
    {
        Common,
        Uncommon,
        Rare,
    }

    public string cardName;
    public string cardDestription;
    public Rarity rarity;
    public CardInfoStat[] cardStats;
    public CardThemeColor.CardThemeColorType colorTheme;
    public GameObject cardArt;
}

public class CardInfoStat
{
    public bool positive;
    public string stat;
    public string amount;
}

public class CardThemeColor
{
    public enum CardThemeColorType
    {
        DestructiveRed,
        FirepowerYellow,
        DefensiveBlue,
        TechWhite,
        EvilPurple,
        PoisonGreen,
        ColdBlue,
        MagicPink,
    }
}

/// <summary>
/// Sits on a card beside the card's own Gun and CharacterStatModifiers, whose values it applies:
/// multipliers multiply and counts add.
/// </summary>
public class ApplyCardStats : MonoBehaviour
{
    public void Pick(Player player)
    {
        ApplyStats(player);
        player.data.currentCards.Add(GetComponent<CardInfo>());
        CharacterData data = player.data;
        GetComponent<CustomCard>()?.OnAddCard(player, data.weaponHandler.gun,
            data.weaponHandler.gun.GetComponent<GunAmmo>(), data, data.healthHandler,
            player.GetComponent<Gravity>(), data.block, data.stats);
    }

    /// <summary>Takes one copy away, resets the player's stats and applies the cards that remain.</summary>
    public void Remove(Player player)
    {
        CharacterData data = player.data;
        if (!data.currentCards.Remove(GetComponent<CardInfo>()))
        {
            return;
        }
        GetComponent<CustomCard>()?.OnRemoveCard(player, data.weaponHandler.gun,
            data.weaponHandler.gun.GetComponent<GunAmmo>(), data, data.healthHandler,
            player.GetComponent<Gravity>(), data.block, data.stats);
        data.weaponHandler.gun.ResetStats();
        data.stats.ResetStats();
        foreach (CardInfo card in data.currentCards)
        {
            card.GetComponent<ApplyCardStats>().ApplyStats(player);
        }
    }

    private void ApplyStats(Player player)
    {
        Gun own = GetComponent<Gun>();
        Gun gun = player.data.weaponHandler.gun;
        gun.damage *= own.damage;
        gun.knockback *= own.knockback;
        gun.attackSpeed *= own.attackSpeed;
        gun.spread += own.spread;
        gun.reflects += own.reflects;
        gun.speedMOnBounce *= own.speedMOnBounce;
        GunAmmo gunAmmo = gun.GetComponent<GunAmmo>();
        gunAmmo.maxAmmo += own.ammo;
        gunAmmo.currentAmmo = gunAmmo.maxAmmo;
        CharacterStatModifiers mine = GetComponent<CharacterStatModifiers>();
        CharacterStatModifiers stats = player.data.stats;
        stats.numberOfJumps += mine.numberOfJumps;
        stats.jump *= mine.jump;
        stats.gravity *= mine.gravity;
    }
}
