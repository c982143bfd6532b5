// The start's game part: BepInEx loads the plugin, then the game brings two players and the host
// reads commands one a line. The tests use the same setup.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using UnboundLib.Cards;
using UnboundLib.GameModes;
using UnityEngine;

namespace FirstRoundsMod.Host
{
    public sealed class World : IDisposable
    {
        private static readonly string[] hookNames =
        {
            GameModeHooks.HookGameStart, GameModeHooks.HookRoundStart, GameModeHooks.HookPickEnd,
            GameModeHooks.HookPointStart, GameModeHooks.HookPointEnd,
        };
        private static readonly FieldInfo velocity = typeof(PlayerVelocity).GetField("velocity",
            BindingFlags.Instance | BindingFlags.NonPublic);
        private readonly TextWriter output;
        private readonly GameObject manager;

        public World(TextWriter output)
        {
            this.output = output;
            Engine.Reset();
            PlayerManager.instance.players.Clear();
            // BepInEx's part: Awake runs as the component is added, Start on the first frame.
            manager = new GameObject("BepInEx_Manager");
            manager.AddComponent<Plugin>();
            // This single fixed step is the only frame before the players spawn. The plugin's
            // Start therefore runs while the player list is still empty.
            Engine.Step(1f / 60f);
            Spawn(0, new Vector2(-5f, 0f), new Vector3(1f, 0f, 0f));
            Spawn(1, new Vector2(5f, 0f), new Vector3(-1f, 0f, 0f));
        }

        public Player[] Players => PlayerManager.instance.players.ToArray();

        private static void Spawn(int id, Vector2 position, Vector3 aim)
        {
            GameObject body = new GameObject($"Player {id}");
            body.transform.position = position;
            CharacterData data = body.AddComponent<CharacterData>();
            Player player = body.AddComponent<Player>();
            player.playerID = id;
            player.data = data;
            data.player = player;
            data.view = body.AddComponent<PhotonView>();
            data.healthHandler = body.AddComponent<HealthHandler>();
            data.block = body.AddComponent<Block>();
            data.playerVel = body.AddComponent<PlayerVelocity>();
            data.stats = body.AddComponent<CharacterStatModifiers>();
            data.mainCol = body.AddComponent<Collider2D>();
            body.AddComponent<PlayerCollision>();
            body.AddComponent<DamageOverTime>();
            body.AddComponent<Gravity>();
            GameObject weapon = new GameObject("Gun");
            weapon.transform.SetParent(body.transform, false);
            weapon.transform.forward = aim;
            Gun gun = weapon.AddComponent<Gun>();
            gun.player = player;
            weapon.AddComponent<GunAmmo>();
            data.weaponHandler = body.AddComponent<WeaponHandler>();
            data.weaponHandler.gun = gun;
            PlayerManager.instance.players.Add(player);
        }

        /// <summary>Runs one command line; a wrong one prints a short message.</summary>
        public void Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            try
            {
                Run(words);
            }
            catch (FormatException)
            {
                output.WriteLine($"bad line: {line}");
            }
            catch (IndexOutOfRangeException)
            {
                output.WriteLine($"bad line: {line}");
            }
        }

        private void Run(string[] words)
        {
            switch (words[0])
            {
                case "pick":
                case "remove":
                    Player holder = Find(words[1]);
                    CardInfo card = CustomCard.cards.FirstOrDefault(info => info != null && info.cardName == words[2]);
                    if (holder == null || card == null)
                    {
                        output.WriteLine(holder == null ? $"no player {words[1]}" : $"no card {words[2]}");
                    }
                    else if (words[0] == "pick")
                    {
                        card.GetComponent<ApplyCardStats>().Pick(holder);
                    }
                    else
                    {
                        card.GetComponent<ApplyCardStats>().Remove(holder);
                    }
                    break;
                case "move":
                case "shoot":
                    string[] place = words[2].Split(' ');
                    Player mover = Find(words[1]);
                    Vector2 point = new Vector2(Number(place[0]), Number(place[1]));
                    if (mover == null)
                    {
                        output.WriteLine($"no player {words[1]}");
                    }
                    else if (words[0] == "move")
                    {
                        mover.transform.position = point;
                    }
                    else
                    {
                        Gun gun = mover.data.weaponHandler.gun;
                        gun.transform.forward = (Vector3)(point - (Vector2)mover.transform.position);
                        gun.Attack(1f, false, 1f, 1f, true);
                    }
                    break;
                case "block":
                    Player blocker = Find(words[1]);
                    if (blocker == null)
                    {
                        output.WriteLine($"no player {words[1]}");
                    }
                    else
                    {
                        blocker.data.block.TryBlock();
                    }
                    break;
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "hook":
                    string name = hookNames.FirstOrDefault(hook => hook == words[1]);
                    if (name == null)
                    {
                        output.WriteLine($"no hook {words[1]}");
                        break;
                    }
                    IEnumerator run = GameModeManager.TriggerHook(name);
                    // The hook's enumerator is drained at once, so every yield inside it returns
                    // immediately and no frame passes between its steps. A Unity coroutine instead
                    // waits for a later frame at each yield.
                    while (run.MoveNext())
                    {
                    }
                    break;
                case "status":
                    Status();
                    break;
                default:
                    output.WriteLine($"unknown command: {words[0]}");
                    break;
            }
        }

        public void Wait(float seconds)
        {
            // Time moves only in fixed 1/60 s frames, so the seconds are rounded to a whole frame
            // count: wait 0.05 gives 3 frames and wait 0.3 gives 18. In a running Unity game,
            // frame length varies and time passes without being asked.
            for (int frame = 0; frame < Math.Round(seconds * 60f); frame++)
            {
                Engine.Step(1f / 60f);
            }
        }

        private Player Find(string id)
        {
            return PlayerManager.instance.players.FirstOrDefault(player => player.playerID.ToString() == id);
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private void Status()
        {
            foreach (Player player in PlayerManager.instance.players)
            {
                CharacterData data = player.data;
                Gun gun = data.weaponHandler.gun;
                GunAmmo ammo = gun.GetComponent<GunAmmo>();
                output.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "player {0}: position {1} velocity {2} health {3:F2}/{4:F2} mass {5:F2} dead {6} damage {7:F3} "
                    + "knockback {8:F2} attack speed {9:F3} spread {10:F2} ammo {11}/{12} reflects {13} "
                    + "speed on bounce {14:F2} jumps {15} jump {16:F2} gravity {17:F2} cards [{18}]",
                    player.playerID, (Vector2)player.transform.position, velocity.GetValue(data.playerVel),
                    data.health, data.maxHealth, data.playerVel.mass, data.dead, gun.damage, gun.knockback,
                    gun.attackSpeed, gun.spread, ammo.currentAmmo, ammo.maxAmmo, gun.reflects,
                    gun.speedMOnBounce, 1 + data.stats.numberOfJumps, data.stats.jump, data.stats.gravity,
                    string.Join(", ", data.currentCards.Select(card => card.cardName))));
            }
            foreach (ProjectileHit bullet in UnityEngine.Object.FindObjectsOfType<ProjectileHit>())
            {
                output.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "bullet: owner {0} position {1} damage {2:F2} components [{3}]",
                    bullet.ownPlayer != null ? bullet.ownPlayer.playerID.ToString() : "none",
                    (Vector2)bullet.transform.position, bullet.damage,
                    string.Join(", ", bullet.GetComponents<Component>().Where(part => !(part is Transform))
                        .Select(part => part.GetType().Name))));
            }
        }

        /// <summary>BepInEx's part at exit: the plugin's object goes, so OnDestroy runs.</summary>
        public void Dispose()
        {
            UnityEngine.Object.Destroy(manager);
            int hooks = GameModeManager.hooks.Values.Sum(list => list.Count);
            output.WriteLine($"Plugin unloaded: {hooks} hooks left, Harmony patches left: "
                + $"{HarmonyLib.Harmony.HasAnyPatches(Plugin.Id)}");
            Engine.Reset();
        }
    }
}
