// Stand-in for UnboundLib (UnboundLib.Cards, UnboundLib.GameModes, UnboundLib.Networking): custom
// cards, game-mode hooks that the host triggers, and RPCs that run on this machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnboundLib.Cards
{
    public abstract class CustomCard : MonoBehaviour
    {
        /// <summary>Every card built, the card pool the host picks from.</summary>
        public static readonly List<CardInfo> cards = new List<CardInfo>();

        public CardInfo cardInfo;
        public Gun gun;
        public ApplyCardStats cardStats;
        public CharacterStatModifiers statModifiers;
        public Block block;

        public virtual void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats,
            CharacterStatModifiers statModifiers, Block block)
        {
        }

        public abstract void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats);

        public virtual void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
        }

        protected abstract string GetTitle();

        protected abstract string GetDescription();

        protected abstract GameObject GetCardArt();

        protected abstract CardInfo.Rarity GetRarity();

        protected abstract CardInfoStat[] GetStats();

        protected abstract CardThemeColor.CardThemeColorType GetTheme();

        public virtual string GetModName()
        {
            return "Modded";
        }

        /// <summary>
        /// Makes the card object, inactive like a prefab, lets the card set its own values, fills
        /// in its CardInfo and adds it to the pool.
        /// </summary>
        public static void BuildCard<T>(Action<CardInfo> callback) where T : CustomCard
        {
            GameObject card = new GameObject(typeof(T).Name);
            card.SetActive(false);
            T custom = card.AddComponent<T>();
            custom.cardInfo = card.AddComponent<CardInfo>();
            custom.gun = card.AddComponent<Gun>();
            custom.cardStats = card.AddComponent<ApplyCardStats>();
            custom.statModifiers = card.AddComponent<CharacterStatModifiers>();
            custom.block = card.AddComponent<Block>();
            custom.SetupCard(custom.cardInfo, custom.gun, custom.cardStats, custom.statModifiers, custom.block);
            custom.cardInfo.cardName = custom.GetTitle();
            custom.cardInfo.cardDestription = custom.GetDescription();
            custom.cardInfo.cardArt = custom.GetCardArt();
            custom.cardInfo.rarity = custom.GetRarity();
            custom.cardInfo.cardStats = custom.GetStats();
            custom.cardInfo.colorTheme = custom.GetTheme();
            card.name = $"__{custom.GetModName()}__{custom.cardInfo.cardName}";
            cards.Add(custom.cardInfo);
            callback?.Invoke(custom.cardInfo);
        }
    }
}

namespace UnboundLib.GameModes
{
    /// <summary>The running game mode; the host runs none, so hooks are handed null.</summary>
    public interface IGameModeHandler
    {
    }

    public static class GameModeHooks
    {
        public const string HookGameStart = "GameStart";
        public const string HookRoundStart = "RoundStart";
        public const string HookPickEnd = "PickEnd";
        public const string HookPointStart = "PointStart";
        public const string HookPointEnd = "PointEnd";
    }

    public static class GameModeManager
    {
        public static readonly Dictionary<string, List<Func<IGameModeHandler, IEnumerator>>> hooks =
            new Dictionary<string, List<Func<IGameModeHandler, IEnumerator>>>();

        public static void AddHook(string key, Func<IGameModeHandler, IEnumerator> action)
        {
            if (!hooks.TryGetValue(key, out List<Func<IGameModeHandler, IEnumerator>> list))
            {
                hooks[key] = list = new List<Func<IGameModeHandler, IEnumerator>>();
            }
            list.Add(action);
        }

        public static void RemoveHook(string key, Func<IGameModeHandler, IEnumerator> action)
        {
            if (hooks.TryGetValue(key, out List<Func<IGameModeHandler, IEnumerator>> list))
            {
                list.Remove(action);
            }
        }

        /// <summary>Runs each hook for the key in the order added, one after another.</summary>
        public static IEnumerator TriggerHook(string key)
        {
            if (!hooks.TryGetValue(key, out List<Func<IGameModeHandler, IEnumerator>> list))
            {
                yield break;
            }
            foreach (Func<IGameModeHandler, IEnumerator> hook in list.ToArray())
            {
                // UnboundLib passes GameModeManager.CurrentHandler, the running mode's handler,
                // where this stub passes null.
                IEnumerator run = hook(null);
                while (run.MoveNext())
                {
                    yield return run.Current;
                }
            }
        }
    }
}

namespace UnboundLib.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class UnboundRPC : Attribute
    {
    }

    public static class NetworkingManager
    {
        /// <summary>Every client is this machine, so the RPC runs here at once.</summary>
        public static void RPC(Type targetType, string methodName, params object[] data)
        {
            MethodInfo method = targetType.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public
                | BindingFlags.NonPublic);
            if (method == null || method.GetCustomAttribute<UnboundRPC>() == null)
            {
                throw new MissingMethodException(targetType.Name, methodName);
            }
            method.Invoke(null, data);
        }
    }
}
