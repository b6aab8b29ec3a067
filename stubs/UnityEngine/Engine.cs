// A plain stand-in for the Unity engine's player loop and physics step, written for the game
// scripts in src/: not the engine. One frame is one physics step of Time.fixedDeltaTime.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The running scene; a GameObject taken out of it (a prefab) does not run.</summary>
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        public static int frame;

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>
        /// Each frame runs FixedUpdate, the physics step and Update exactly once, then OnGUI once.
        /// Unity can run FixedUpdate zero or several times per frame and OnGUI several times.
        /// </summary>
        public static void Frame()
        {
            if (SceneManager.pending >= 0)
            {
                Clear();
                int index = SceneManager.pending;
                SceneManager.pending = -1;
                SceneManager.scenes[index]();
            }
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            Each("FixedUpdate");
            Step();
            Each("Update");
            foreach (Animator a in All<Animator>()) a.Advance();
            GUI.labels.Clear();
            Each("OnGUI");
            foreach (Object o in doomed) Remove(o);
            doomed.Clear();
            Input.last = new HashSet<KeyCode>(Input.held);
            frame++;
            Time.time += Time.deltaTime;
        }

        public static void Clear()
        {
            foreach (GameObject g in scene.ToList()) Remove(g);
            doomed.Clear();
            touching.Clear();
        }

        static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is Component c) c.gameObject.components.Remove(c);
            if (o is not GameObject g) return;
            scene.Remove(g);
            foreach (Component k in g.components) k.destroyed = true;
        }

        internal static List<T> All<T>() => scene.SelectMany(g => g.components).OfType<T>().ToList();

        static void Each(string message)
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>()) if (b.started) Send(b, message);
        }

        /// <summary>Calls the script's own method of that name, private or not, as the engine does.</summary>
        static void Send(MonoBehaviour b, string message, params object[] args) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);

        static void Tell(Collider2D to, string message, object arg)
        {
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, message, arg);
        }

        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            Vector2 g = Physics2D.gravity;
            float friction = 0.4f * MathF.Sqrt(g.x * g.x + g.y * g.y) * dt;
            List<Collider2D> colliders = All<Collider2D>();
            foreach (Rigidbody2D body in All<Rigidbody2D>())
            {
                if (!body.isKinematic) body.velocity += g * (body.gravityScale * dt);
                body.rotation += body.angularVelocity * dt;
                // Colliders stay axis-aligned whatever the body's rotation, unlike Unity, where
                // turning a body turns its colliders.
                Collider2D own = body.GetComponent<Collider2D>();
                bool pushed = !body.isKinematic && own && !own.isTrigger;
                // Sub-steps of at most a quarter unit, so that a fast body cannot pass through a thin one.
                Vector2 move = body.velocity * dt;
                int steps = 1 + (int)(Math.Max(Math.Abs(move.x), Math.Abs(move.y)) * 4);
                for (int s = 0; s < steps; s++)
                {
                    body.position += body.velocity * (dt / steps);
                    if (!pushed) continue;
                    foreach (Collider2D other in colliders)
                        if (other.gameObject != body.gameObject && !other.isTrigger) PushOut(body, own.Shape(), other.Shape(), friction);
                }
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(a.GetComponent<Rigidbody2D>() || b.GetComponent<Rigidbody2D>())) continue;
                    Shape sa = a.Shape(), sb = b.Shape();
                    if (!sa.Touches(sb) || !now.Add((a, b)) || touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Tell(a, "OnTriggerEnter2D", b);
                        Tell(b, "OnTriggerEnter2D", a);
                        continue;
                    }
                    var contact = new[] { new ContactPoint2D { point = new Vector2(Middle(sa.c.x, sa.HalfX, sb.c.x, sb.HalfX), Middle(sa.c.y, sa.HalfY, sb.c.y, sb.HalfY)) } };
                    Tell(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, contacts = contact });
                    Tell(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, contacts = contact });
                }
            touching = now;
        }

        /// <summary>Out along the axis of least overlap, losing the speed into the other (and friction on top).</summary>
        static void PushOut(Rigidbody2D body, Shape a, Shape b, float friction)
        {
            float dx = a.c.x - b.c.x, dy = a.c.y - b.c.y;
            float ox = a.HalfX + b.HalfX - Math.Abs(dx), oy = a.HalfY + b.HalfY - Math.Abs(dy);
            if (ox <= 0 || oy <= 0) return;
            Vector2 v = body.velocity;
            if (ox < oy)
            {
                float side = dx < 0 ? -1 : 1;
                body.position += new Vector2(side * ox, 0);
                if (v.x * side < 0) v.x = 0;
            }
            else
            {
                float side = dy < 0 ? -1 : 1;
                body.position += new Vector2(0, side * oy);
                if (v.y * side < 0) v.y = 0;
                if (side > 0) v.x -= Mathf.Clamp(v.x, -friction, friction);
            }
            body.velocity = v;
        }

        static float Middle(float a, float ha, float b, float hb) => (Math.Max(a - ha, b - hb) + Math.Min(a + ha, b + hb)) / 2;
    }
}
