/*
 * Lets a player place a recall marker with a block and, on a later eligible block at least two
 * seconds after, teleport back to it. The owning client decides in EndBlock through
 * EmergencyRecallState and broadcasts RPCA_Apply. Each receiving client queues ApplyAfterBlock,
 * which waits until no block is open before it shows the marker or moves the player. Clear raises
 * a generation counter, so block tokens and queued applies from before a reset are dropped, while
 * sequence numbers discard repeated or older messages. Clear runs on acquire, detach, death,
 * disable and scene load.
 */
using System.Collections;
using System.Collections.Generic;
using HarmonyLib;
using UnboundLib;
using UnboundLib.Networking;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FirstRoundsMod.Effects
{
    public sealed class EmergencyRecallEffect : MonoBehaviour
    {
        /// <summary>
        /// Registry for the static ClearMarkers and DetachAll; entries are added in Awake and
        /// removed in OnDestroy.
        /// </summary>
        private static readonly List<EmergencyRecallEffect> instances = new List<EmergencyRecallEffect>();
        private readonly EmergencyRecallState state = new EmergencyRecallState();
        private Player player;
        private bool acquired;
        /// <summary>
        /// Raised by every Clear; tokens from BeginBlock and coroutines started by RPCA_Apply
        /// compare against it, so work begun before a reset is ignored.
        /// </summary>
        private int generation;
        private int blocksInProgress;
        /// <summary>
        /// None of the three sequence counters is reset by Clear, so ordering checks still hold
        /// across resets; receivedSequence filters at RPC time and appliedSequence again when the
        /// coroutine resumes.
        /// </summary>
        private int sentSequence;
        private int receivedSequence;
        private int appliedSequence;
        /// <summary>
        /// Local time from TimeHandler.deltaTime; the two-second cooldown in EmergencyRecallState
        /// is measured against it.
        /// </summary>
        private double clock;
        private Vector3 markerPosition;
        private GameObject marker;
        private Material markerMaterial;

        private void Awake()
        {
            instances.Add(this);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        public void Acquire(Player owner)
        {
            player = owner;
            acquired = true;
            Clear();
        }

        public void Detach()
        {
            acquired = false;
            Clear();
        }

        private void Update()
        {
            clock += TimeHandler.deltaTime;
            // While the player stays dead this clears on every frame, so no marker survives a
            // death.
            if (player != null && player.data.dead)
            {
                Clear();
            }
        }

        /// <summary>
        /// The returned generation is the token the caller hands back to EndBlock.
        /// </summary>
        internal int BeginBlock()
        {
            blocksInProgress++;
            return generation;
        }

        internal void EndBlock(int token, Vector3 origin, bool eligible, bool completed)
        {
            // A changed generation means Clear ran mid-block and already set the counter to zero,
            // so it is not decremented again.
            if (token != generation)
            {
                return;
            }

            blocksInProgress = System.Math.Max(0, blocksInProgress - 1);
            // Only the client whose view IsMine decides and sends; the others act only through
            // RPCA_Apply.
            if (!completed || !acquired || player == null || player.data.dead || !player.data.isPlaying
                || player.data.view == null || !player.data.view.IsMine)
            {
                return;
            }

            EmergencyRecallState.Action action = state.TryBlock(clock, eligible);
            if (action == EmergencyRecallState.Action.None)
            {
                return;
            }
            if (action == EmergencyRecallState.Action.Place)
            {
                markerPosition = origin;
            }
            // Place sends the block origin and stores it; Recall sends the stored markerPosition,
            // so a marker placed at (3, 1) and a recall from (8, 4) sends (3, 1).
            Vector3 position = action == EmergencyRecallState.Action.Place ? origin : markerPosition;

            NetworkingManager.RPC(typeof(EmergencyRecallEffect), nameof(RPCA_Apply),
                player.playerID, ++sentSequence, action == EmergencyRecallState.Action.Recall, position);
        }

        [UnboundRPC]
        public static void RPCA_Apply(int playerId, int sequence, bool recall, Vector3 position)
        {
            Player target = PlayerManager.instance.players.Find(candidate => candidate.playerID == playerId);
            if (target == null)
            {
                return;
            }
            EmergencyRecallEffect effect = target.GetComponent<EmergencyRecallEffect>();
            // A sequence at or below receivedSequence is a repeat or an older message and is
            // dropped.
            if (effect == null || !effect.acquired || sequence <= effect.receivedSequence)
            {
                return;
            }
            effect.receivedSequence = sequence;
            effect.StartCoroutine(effect.ApplyAfterBlock(effect.generation, sequence, recall, position));
        }

        private IEnumerator ApplyAfterBlock(int token, int sequence, bool recall, Vector3 position)
        {
            // Polls once per frame until every open block has ended, so the marker or teleport
            // lands only after the block finishes.
            while (blocksInProgress > 0)
            {
                yield return null;
            }
            if (!acquired || token != generation || sequence <= appliedSequence || player == null
                || player.data.dead || !player.data.isPlaying)
            {
                yield break;
            }

            appliedSequence = sequence;
            if (!recall)
            {
                markerPosition = position;
                ShowMarker(position);
                yield break;
            }

            HideMarker();
            PlayerCollision collision = player.GetComponent<PlayerCollision>();
            if (collision != null)
            {
                // IgnoreWallForFrames and velocity are reached by reflection; the wall skip covers
                // the frames right after the position jumps.
                AccessTools.Method(typeof(PlayerCollision), "IgnoreWallForFrames").Invoke(collision, new object[] { 2 });
            }
            player.transform.position = position;
            AccessTools.Field(typeof(PlayerVelocity), "velocity").SetValue(player.data.playerVel, Vector2.zero);
            // Zeroing velocity and sinceGrounded makes the player arrive at rest as if just
            // grounded.
            player.data.sinceGrounded = 0f;
        }

        private void ShowMarker(Vector3 position)
        {
            HideMarker();
            // Each call builds a new object and material, which HideMarker destroys together.
            marker = new GameObject($"Emergency Recall Marker {player.playerID}");
            LineRenderer line = marker.AddComponent<LineRenderer>();
            markerMaterial = new Material(Shader.Find("Sprites/Default"));
            line.sharedMaterial = markerMaterial;
            line.useWorldSpace = true;
            line.loop = true;
            line.positionCount = 32;
            line.startWidth = line.endWidth = 0.08f;
            line.startColor = line.endColor = new Color(0.25f, 0.75f, 1f, 1f);
            line.sortingOrder = 100;
            for (int i = 0; i < 32; i++)
            {
                // 32 points on a radius of 0.7, e.g. i = 8 gives angle π/2, a point 0.7 above the
                // centre; z of -0.1 places it in front of the centre.
                float angle = i * Mathf.PI * 2f / 32f;
                line.SetPosition(i, position + new Vector3(Mathf.Cos(angle) * 0.7f, Mathf.Sin(angle) * 0.7f, -0.1f));
            }
            AddMarkerParticles(position);
        }

        private void AddMarkerParticles(Vector3 position)
        {
            GameObject particles = new GameObject("Recall Marker Shimmer");
            particles.transform.SetParent(marker.transform, false);
            particles.transform.position = position + new Vector3(0f, 0f, -0.1f);
            ParticleSystem system = particles.AddComponent<ParticleSystem>();
            // The new system is stopped and cleared first so the settings below are in place
            // before the single Play at the end.
            system.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            var main = system.main;
            main.loop = true;
            main.playOnAwake = false;
            main.startLifetime = new ParticleSystem.MinMaxCurve(0.5f, 0.9f);
            main.startSpeed = new ParticleSystem.MinMaxCurve(0.05f, 0.15f);
            main.startSize = new ParticleSystem.MinMaxCurve(0.04f, 0.09f);
            main.startColor = new Color(0.35f, 0.85f, 1f, 0.75f);
            main.gravityModifier = 0f;
            main.maxParticles = 20;
            main.simulationSpace = ParticleSystemSimulationSpace.World;
            var emission = system.emission;
            emission.rateOverTime = 8f;
            var shape = system.shape;
            shape.shapeType = ParticleSystemShapeType.Circle;
            shape.radius = 0.7f;
            shape.radiusThickness = 0.1f;
            // Alpha rises from 0 to full by 15% of a particle's life, then fades to 0 at its end.
            Gradient alpha = new Gradient();
            alpha.SetKeys(
                new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) },
                new[] { new GradientAlphaKey(0f, 0f), new GradientAlphaKey(1f, 0.15f), new GradientAlphaKey(0f, 1f) });
            var colorOverLifetime = system.colorOverLifetime;
            colorOverLifetime.enabled = true;
            colorOverLifetime.color = new ParticleSystem.MinMaxGradient(alpha);
            var sizeOverLifetime = system.sizeOverLifetime;
            sizeOverLifetime.enabled = true;
            sizeOverLifetime.size = new ParticleSystem.MinMaxCurve(1f, AnimationCurve.Linear(0f, 1f, 1f, 0f));
            ParticleSystemRenderer renderer = particles.GetComponent<ParticleSystemRenderer>();
            renderer.sharedMaterial = markerMaterial;
            renderer.renderMode = ParticleSystemRenderMode.Billboard;
            renderer.sortingOrder = 101;
            system.Play();
        }

        /// <summary>
        /// Destroying the marker also removes the particle child; the material is separate and
        /// needs its own Destroy.
        /// </summary>
        private void HideMarker()
        {
            if (marker != null)
            {
                Destroy(marker);
            }
            if (markerMaterial != null)
            {
                Destroy(markerMaterial);
            }
            marker = null;
            markerMaterial = null;
        }

        private void Clear()
        {
            generation++;
            blocksInProgress = 0;
            state.Clear();
            markerPosition = Vector3.zero;
            HideMarker();
        }

        private void OnDisable()
        {
            Clear();
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Clear();
        }

        public static void ClearMarkers()
        {
            foreach (EmergencyRecallEffect effect in instances.ToArray())
            {
                effect.Clear();
            }
        }

        public static void DetachAll()
        {
            foreach (EmergencyRecallEffect effect in instances.ToArray())
            {
                effect.Detach();
            }
        }

        private void OnDestroy()
        {
            Detach();
            SceneManager.sceneLoaded -= OnSceneLoaded;
            instances.Remove(this);
        }
    }

    /// <summary>
    /// Pure toggle and cooldown logic with no Unity state; EmergencyRecallEffect owns one instance.
    /// </summary>
    internal sealed class EmergencyRecallState
    {
        public enum Action
        {
            None,
            Place,
            Recall,
        }

        private double readyAt;
        public bool HasMarker { get; private set; }

        /// <summary>
        /// Example: with no marker, a block at now = 1 returns Place and sets readyAt to 3; a block
        /// at 2.5 returns None; one at 3 returns Recall and leaves no marker.
        /// </summary>
        public Action TryBlock(double now, bool primaryManualBlock)
        {
            if (!primaryManualBlock || now < readyAt)
            {
                return Action.None;
            }

            Action action = HasMarker ? Action.Recall : Action.Place;
            HasMarker = !HasMarker;
            readyAt = now + 2d;
            return action;
        }

        public void Clear()
        {
            HasMarker = false;
            readyAt = 0d;
        }
    }
}
