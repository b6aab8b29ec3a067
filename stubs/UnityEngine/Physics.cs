// A plain stand-in for the Unity engine's 2D physics types, written for the game scripts in src/:
// not the engine. Boxes are axis-aligned, circles are circles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public bool isKinematic;
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public float rotation { get => transform.rotation.z; set => transform.rotation.z = value; }
        /// <summary>Only the impulse that the scripts use, on a mass of 1.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
        /// <summary>Taken as a turn in degrees per second.</summary>
        public void AddTorque(float torque) => angularVelocity += torque;
        public void MovePosition(Vector2 p) => position = p;
        public void MoveRotation(float angle) => rotation = angle;
    }

    /// <summary>A box of half-size h around c, grown by r: a circle when h is zero.</summary>
    internal struct Shape
    {
        public Vector2 c, h;
        public float r;
        public float HalfX => h.x + r;
        public float HalfY => h.y + r;
        public bool Touches(Shape o)
        {
            float dx = Math.Max(0, Math.Abs(c.x - o.c.x) - h.x - o.h.x), dy = Math.Max(0, Math.Abs(c.y - o.c.y) - h.y - o.h.y);
            float reach = r + o.r + 0.01f;
            return dx * dx + dy * dy <= reach * reach;
        }
    }

    public abstract class Collider2D : Component
    {
        public bool isTrigger;
        internal abstract Shape Shape();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        internal override Shape Shape()
        {
            Vector3 p = transform.position, s = transform.localScale;
            return new Shape
            {
                c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y),
                h = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2)
            };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Shape Shape() => new Shape { c = transform.position, r = radius * Math.Abs(transform.localScale.x) };
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>Only the zero direction that the scripts use: the colliders overlapping the circle.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction) =>
            Overlapping(origin, radius).Select(c => new RaycastHit2D { collider = c, rigidbody = c.GetComponent<Rigidbody2D>() }).ToArray();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Overlapping(point, radius).Where(c => (layerMask >> c.gameObject.layer & 1) != 0).ToArray();

        static IEnumerable<Collider2D> Overlapping(Vector2 point, float radius) =>
            Engine.All<Collider2D>().Where(c => c.Shape().Touches(new Shape { c = point, r = radius }));
    }

    public static class LayerMask
    {
        /// <summary>The layer-name table, by layer number; the scene set-up fills it.</summary>
        public static readonly string[] names = new string[32];
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(n => Array.IndexOf(names, n)).Where(i => i >= 0).Sum(i => 1 << i);
    }
}
