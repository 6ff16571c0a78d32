// Stand-in for Unity: the host side, playing the part of the Unity editor and player — it empties the
// world, runs frames (as the host or as the joined client), lands a spawn on the client, presses
// input, sets serialized fields as a scene would, sets the build list and connects client ids. Frame
// order follows Unity: the scene loads queued last frame, Awake, Start, FixedUpdate, the physics
// step, Update, coroutines, timed Destroy, then one-frame input clears.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Engine
    {
        internal static readonly List<(UnityEngine.Object target, float due)> pendingDestroys = new List<(UnityEngine.Object, float)>();
        private static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Empties the world: objects, scenes, input, session, time and settings.</summary>
        public static void Reset()
        {
            foreach (var gameObject in GameObject.world.ToArray())
            {
                gameObject.MarkDestroyed();
            }
            pendingDestroys.Clear();
            touching.Clear();
            ClearInput();
            Input.axes.Clear();
            SceneManager.Reset();
            NetworkManager.Singleton = null;
            Time.deltaTime = 0.02f;
            Time.time = 0;
            Screen.fullScreen = false;
            Application.ClearQuitting();
        }

        /// <summary>
        /// No OnEnable, OnDisable or LateUpdate is sent in this stub, unlike Unity's frame.
        /// </summary>
        public static void Frame()
        {
            SceneManager.ApplyQueued();
            Each(b => b.Wake());
            Each(b =>
            {
                if (!b.started && b.enabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            });
            // FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
            // frame to keep a fixed timestep.
            Each(b => Call(b, "FixedUpdate"));
            PhysicsStep();
            Each(b => Call(b, "Update"));
            // Yielded values such as wait instructions are ignored, so every coroutine resumes on
            // the very next frame; and a coroutine on a deactivated object pauses here and resumes
            // on reactivation, while Unity stops it.
            Each(b =>
            {
                foreach (var routine in b.coroutines.ToArray())
                {
                    if (!Run(b, routine.MoveNext))
                    {
                        b.coroutines.Remove(routine);
                    }
                }
            });
            Time.time += Time.deltaTime;
            foreach (var due in pendingDestroys.Where(d => d.due <= Time.time + 1e-4f).ToArray())
            {
                pendingDestroys.Remove(due);
                if (due.target is GameObject gameObject)
                {
                    gameObject.MarkDestroyed();
                }
                else
                {
                    due.target.destroyed = true;
                    ((Component)due.target).gameObject.components.Remove((Component)due.target);
                }
            }
            ClearInput();
        }

        /// <summary>Runs one frame as the joined client's process.</summary>
        public static void FrameAsClient() => AsClient(Frame);

        /// <summary>Runs the action as the joined client's process: local id 1, not the host.</summary>
        public static void AsClient(Action action)
        {
            var manager = NetworkManager.Singleton;
            var (host, client, id) = (manager.IsHost, manager.IsClient, manager.LocalClientId);
            (manager.IsHost, manager.IsClient, manager.LocalClientId) = (false, true, 1);
            try
            {
                action();
            }
            finally
            {
                (manager.IsHost, manager.IsClient, manager.LocalClientId) = (host, client, id);
            }
        }

        public static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                Frame();
            }
        }

        public static void Press(string button) => Input.buttonsDown.Add(button);

        public static void Press(KeyCode key) => Input.keysDown.Add(key);

        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;

        /// <summary>The server's spawn of the object reaching the joined client's process.</summary>
        public static void SpawnAsClient(NetworkObject networkObject) => AsClient(networkObject.Spawned);

        public static void ConnectClient(ulong clientId) => NetworkManager.Singleton.connected.Add(clientId);

        public static void SetBuildScenes(params string[] scenes) => SceneManager.buildScenes = scenes;

        /// <summary>Sets a field, private or inherited, as the scene file would.</summary>
        public static void Set(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Members);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        private static void ClearInput()
        {
            Input.buttonsDown.Clear();
            Input.keysDown.Clear();
        }

        private static void Each(Action<MonoBehaviour> action)
        {
            var behaviours = GameObject.world.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    action(behaviour);
                }
            }
        }

        private static void Call(MonoBehaviour behaviour, string message)
        {
            if (behaviour.started && behaviour.enabled)
            {
                Send(behaviour, message);
            }
        }

        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, Members);
                if (method != null)
                {
                    Run(behaviour, () => method.Invoke(behaviour, args));
                    return;
                }
            }
        }

        /// <summary>As Unity does, an exception in a script is logged and the frame goes on.</summary>
        private static T Run<T>(MonoBehaviour behaviour, Func<T> body)
        {
            try
            {
                return body();
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException { InnerException: not null } ? e.InnerException : e;
                Console.Error.WriteLine($"{behaviour.GetType().Name}: {inner.GetType().Name}: {inner.Message}");
                return default;
            }
        }

        private static void PhysicsStep()
        {
            foreach (var body in GameObject.world.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToArray())
            {
                // Velocity alone moves the body here: no gravity, drag or collision response,
                // unlike Unity's Rigidbody2D, whose default gravity scale is 1.
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            var boxes = GameObject.world.SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(b => b.Live).ToArray();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (var i = 0; i < boxes.Length; i++)
            {
                var body = boxes[i].attachedRigidbody;
                for (var j = i + 1; j < boxes.Length; j++)
                {
                    // Colliders on one Rigidbody2D never touch or trigger each other.
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && (body is null || body != boxes[j].attachedRigidbody) && boxes[i].Overlaps(boxes[j]))
                    {
                        // Only overlaps with a trigger are reported, and pairs with no Rigidbody2D
                        // still trigger here; Unity needs a Rigidbody2D on one side, and solid
                        // colliders here neither block nor send collision messages.
                        now.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach (var pair in now)
            {
                if (!touching.Contains(pair))
                {
                    Report(pair, "OnTriggerEnter2D");
                }
                Report(pair, "OnTriggerStay2D");
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray())
            {
                Report(pair, "OnTriggerExit2D");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Report((BoxCollider2D a, BoxCollider2D b) pair, string message)
        {
            Tell(pair.a, pair.b, message);
            Tell(pair.b, pair.a, message);
        }

        private static void Tell(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed)
            {
                return;
            }
            var targets = self.gameObject.components.OfType<MonoBehaviour>().ToList();
            var body = self.attachedRigidbody;
            if (body is not null && body.gameObject != self.gameObject)
            {
                targets.AddRange(body.gameObject.components.OfType<MonoBehaviour>());
            }
            foreach (var behaviour in targets)
            {
                Send(behaviour, message, other);
            }
        }
    }
}
