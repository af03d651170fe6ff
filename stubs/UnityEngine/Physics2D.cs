// Stand-in for the Unity engine (not the engine itself): plain 2D physics for axis-aligned boxes,
// no more than the game's scripts need: bodies that move and fall, triggers and solid contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints;
        internal Vector2 force;

        public void AddForce(Vector2 amount, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity = velocity + amount / mass;
            else force = force + amount;
        }

        internal bool Frozen(RigidbodyConstraints2D axis) => (constraints & axis) != 0;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.localScale;
                return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            }
        }

        internal Vector2 HalfSize
        {
            get
            {
                Vector3 s = transform.localScale;
                return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            }
        }

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy && !gameObject.pendingDestroy;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float ContactSlop = 0.01f;

        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>The live box collider under the point, the latest created on top.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored: only a box holding the origin point is hit, unlike Unity,
            // which casts the ray along the direction.
            foreach (BoxCollider2D box in Colliders().Reverse())
            {
                Vector2 d = origin - box.Center, h = box.HalfSize;
                if (Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y) return new RaycastHit2D { collider = box };
            }
            return new RaycastHit2D();
        }

        static IEnumerable<BoxCollider2D> Colliders() =>
            PlayerLoop.Objects.ToList().SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(b => b.Live).ToList();

        static bool Moving(Rigidbody2D body) => body != null && body.bodyType != RigidbodyType2D.Static;

        /// <summary>One fixed step: move the bodies, then find what touches.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in PlayerLoop.Objects.ToList().Where(g => g.activeInHierarchy && !g.pendingDestroy)
                .SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                if (body.bodyType == RigidbodyType2D.Static) continue;
                if (body.bodyType == RigidbodyType2D.Dynamic)
                    body.velocity = body.velocity + (gravity * body.gravityScale + body.force / body.mass) * dt;
                body.force = Vector2.zero;
                if (body.Frozen(RigidbodyConstraints2D.FreezePositionX)) body.velocity.x = 0;
                if (body.Frozen(RigidbodyConstraints2D.FreezePositionY)) body.velocity.y = 0;
                body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
                // The rotation changes, but collision boxes stay axis-aligned whatever it is,
                // whereas Unity's box colliders turn with their transform.
                if (!body.Frozen(RigidbodyConstraints2D.FreezeRotation))
                {
                    Vector3 e = body.transform.localRotation.euler;
                    body.transform.localRotation = Quaternion.Euler(e.x, e.y, e.z + body.angularVelocity * dt);
                }
            }

            List<BoxCollider2D> boxes = Colliders().ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            var messages = new List<Action>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if (bodyA != null && bodyA == bodyB) continue;
                    if (!Moving(bodyA) && !Moving(bodyB)) continue;
                    Vector2 d = b.Center - a.Center, ha = a.HalfSize, hb = b.HalfSize;
                    float overlapX = ha.x + hb.x - Math.Abs(d.x), overlapY = ha.y + hb.y - Math.Abs(d.y);
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (overlapX < (trigger ? 0 : -ContactSlop) || overlapY < (trigger ? 0 : -ContactSlop)) continue;
                    if (trigger && (overlapX <= 0 || overlapY <= 0)) continue;
                    now.Add((a, b));
                    if (!trigger) Separate(a, b, bodyA, bodyB, d, overlapX, overlapY);
                    if (touching.Contains((a, b))) continue;
                    string message = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
                    messages.Add(() => Send(a, b, message, trigger));
                }
            // Only collision exits are reported; this stub sends no OnTriggerExit2D, which Unity
            // sends when a trigger contact ends.
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
                if (!pair.Item1.isTrigger && !pair.Item2.isTrigger)
                    messages.Add(() => Send(pair.Item1, pair.Item2, "OnCollisionExit2D", false));
            touching.Clear();
            touching.UnionWith(now);
            foreach (Action send in messages) send();
        }

        /// <summary>Pushes the moving body out along the shallower axis and stops its speed on that axis.</summary>
        static void Separate(BoxCollider2D a, BoxCollider2D b, Rigidbody2D bodyA, Rigidbody2D bodyB, Vector2 d, float overlapX, float overlapY)
        {
            // Only one body moves, and its speed on that axis is zeroed, with no share by mass and
            // no bounce as Unity's contact solver would give.
            bool alongX = overlapX < overlapY;
            float overlap = alongX ? overlapX : overlapY;
            if (overlap <= 0) return;
            var axis = alongX ? RigidbodyConstraints2D.FreezePositionX : RigidbodyConstraints2D.FreezePositionY;
            bool movesA = bodyA != null && bodyA.bodyType == RigidbodyType2D.Dynamic && !bodyA.Frozen(axis);
            bool movesB = bodyB != null && bodyB.bodyType == RigidbodyType2D.Dynamic && !bodyB.Frozen(axis);
            Rigidbody2D pushed = movesA ? bodyA : movesB ? bodyB : null;
            if (pushed == null) return;
            float towardB = alongX ? d.x : d.y;
            float away = (pushed == bodyA ? -1 : 1) * (towardB < 0 ? -1 : 1);
            Vector3 shift = alongX ? new Vector3(away * overlap, 0, 0) : new Vector3(0, away * overlap, 0);
            pushed.transform.position = pushed.transform.position + shift;
            if (alongX) pushed.velocity.x = 0;
            else pushed.velocity.y = 0;
        }

        /// <summary>Both objects hear of the contact, and so do the objects of their bodies.</summary>
        static void Send(BoxCollider2D a, BoxCollider2D b, string message, bool trigger)
        {
            Deliver(a, b, message, trigger);
            Deliver(b, a, message, trigger);
        }

        static void Deliver(BoxCollider2D to, BoxCollider2D other, string message, bool trigger)
        {
            if (to.destroyed || to.gameObject.destroyed || other.destroyed) return;
            object argument = trigger ? (object)other : new Collision2D { collider = other };
            var receivers = new List<GameObject> { to.gameObject };
            Rigidbody2D body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) receivers.Add(body.gameObject);
            foreach (GameObject receiver in receivers)
                foreach (MonoBehaviour mb in receiver.components.OfType<MonoBehaviour>().ToList())
                    mb.SendMessageToSelf(message, argument);
        }

        internal static void Reset() => touching.Clear();
    }
}
