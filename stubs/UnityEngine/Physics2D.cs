// Stand-in for the Unity engine's 2D physics (UnityEngine): bodies move by velocity and gravity,
// every collider is a circle about its object, and contacts send the trigger and collision
// messages. No bounce.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic }

    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        public float gravityScale = 1;
        public float angularVelocity;
        public float mass = 1;

        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force * (1 / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// Any collider other than CircleCollider2D, PolygonCollider2D included, counts here as a
        /// circle of radius 1 times its larger absolute scale axis. Unity uses the collider's real
        /// shape.
        /// </summary>
        internal virtual float radius2D => 1;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float radius2D => radius;
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        const int Substeps = 4;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(List<GameObject> live)
        {
            var bodies = new List<Rigidbody2D>();
            var colliders = new List<Collider2D>();
            foreach (GameObject o in live)
                foreach (Component c in o.components)
                {
                    if (c is Rigidbody2D rb)
                        bodies.Add(rb);
                    if (c is Collider2D col)
                        colliders.Add(col);
                }
            float h = Time.deltaTime / Substeps;
            for (int s = 0; s < Substeps; s++)
            {
                foreach (Rigidbody2D rb in bodies)
                {
                    if (rb.bodyType == RigidbodyType2D.Dynamic)
                        rb.velocity += new Vector2(0, -9.81f * rb.gravityScale * h);
                    if (rb.velocity.x != 0 || rb.velocity.y != 0)
                        rb.transform.position += rb.velocity * h;
                }
                Contacts(colliders);
            }
        }

        static bool Live(Collider2D c) => c.enabled && c.gameObject.activeInHierarchy;
        static bool Dynamic(Collider2D c) => c.GetComponent<Rigidbody2D>()?.bodyType == RigidbodyType2D.Dynamic;

        static void Contacts(List<Collider2D> colliders)
        {
            var live = colliders.FindAll(Live);
            var centres = live.ConvertAll(c => c.transform.position);
            var radii = live.ConvertAll(c => c.radius2D * System.Math.Max(System.Math.Abs(c.transform.lossyScale.x), System.Math.Abs(c.transform.lossyScale.y)));
            var dynamic = live.ConvertAll(Dynamic);
            var now = new HashSet<(Collider2D, Collider2D)>();
            var begun = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    float dx = centres[i].x - centres[j].x, dy = centres[i].y - centres[j].y, r = radii[i] + radii[j];
                    // A contact is only reported here: the bodies keep their velocities and pass
                    // through each other. Unity's solver stops non-trigger colliders.
                    if ((dynamic[i] || dynamic[j]) && live[i].gameObject != live[j].gameObject && dx * dx + dy * dy < r * r)
                    {
                        var pair = dynamic[i] ? (live[i], live[j]) : (live[j], live[i]);
                        now.Add(pair);
                        if (!touching.Contains(pair))
                            begun.Add(pair);
                    }
                }
            touching = now;
            // Only the Enter messages are sent, once when a pair starts touching. Unity also sends
            // the Stay and Exit messages.
            foreach ((Collider2D a, Collider2D b) in begun)
                if (Live(a) && Live(b))
                {
                    bool trigger = a.isTrigger || b.isTrigger;
                    Deliver(a.gameObject, b, trigger);
                    Deliver(b.gameObject, a, trigger);
                }
        }

        /// <summary>
        /// Every script on the object gets the message, disabled ones too, as in Unity.
        /// </summary>
        static void Deliver(GameObject o, Collider2D other, bool trigger)
        {
            foreach (Component c in o.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    if (trigger)
                        PlayerLoop.Send(b, "OnTriggerEnter2D", other);
                    else
                        PlayerLoop.Send(b, "OnCollisionEnter2D", new Collision2D { collider = other });
                }
        }
    }
}
