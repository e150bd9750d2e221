// Stand-in for the Unity engine's physics, which can't be had here: rigidbodies move by their
// velocity each fixed step, boxes are axis-aligned around their object's world position, and two
// enabled colliders that begin to overlap (one of them with a Rigidbody) get OnTriggerEnter or
// OnCollisionEnter. There is no collision response; the scripts make their own.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has None, FreezeRotationX and FreezeRotationY, which this stub leaves out.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class PhysicMaterial : Object
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        /// <summary>
        /// Adds the whole force times the fixed step to velocity at once, as if the mass were one.
        /// Unity's AddForce, in its default force mode, divides by the body's mass and applies the
        /// change during the next physics step.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * Time.fixedDeltaTime;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal virtual void GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box stays aligned with the world axes and has no center offset. Unity's BoxCollider
        /// turns with its object's rotation and is placed by its center.
        /// </summary>
        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 half = Vector3.Scale(transform.lossyScale, size) / 2;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = transform.position - half;
            max = transform.position + half;
        }
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static void Clear()
        {
            touching.Clear();
        }

        static List<Collider> Live()
        {
            return World.All<Collider>().FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in World.All<Rigidbody>())
            {
                if (!body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Vector3 v = body.velocity;
                if (body.useGravity)
                {
                    // Gravity is fixed at 9.81 downward here, while Unity uses Physics.gravity,
                    // which can be changed.
                    v.y -= 9.81f * dt;
                }
                if ((body.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                body.velocity = v;
                body.transform.position = body.transform.position + v * dt;
            }
            List<Collider> colliders = Live();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            var events = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !Overlap(a, b))
                    {
                        continue;
                    }
                    var pair = new KeyValuePair<Collider, Collider>(a, b);
                    now.Add(pair);
                    if (!touching.Contains(pair))
                    {
                        events.Add(pair);
                    }
                }
            }
            touching = now;
            foreach (KeyValuePair<Collider, Collider> pair in events)
            {
                bool trigger = pair.Key.isTrigger || pair.Value.isTrigger;
                Deliver(pair.Key, pair.Value, trigger);
                Deliver(pair.Value, pair.Key, trigger);
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 amin, amax, bmin, bmax;
            a.GetBox(out amin, out amax);
            b.GetBox(out bmin, out bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        static void Deliver(Collider self, Collider other, bool trigger)
        {
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed)
                    {
                        if (trigger)
                        {
                            ((MonoBehaviour)c).Send("OnTriggerEnter", other);
                        }
                        else
                        {
                            ((MonoBehaviour)c).Send("OnCollisionEnter", new Collision { collider = other });
                        }
                    }
                }
            }
        }

        /// <summary>Hits the nearest enabled box that the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Live())
            {
                Vector3 min, max;
                c.GetBox(out min, out max);
                float near = 0, far = float.PositiveInfinity;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = ray.origin[axis], d = ray.direction[axis], lo = min[axis], hi = max[axis];
                    if (Math.Abs(d) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss && near > 0 && near <= best)
                {
                    best = near;
                    found = true;
                    hit = new RaycastHit { point = ray.origin + ray.direction * near, collider = c };
                }
            }
            return found;
        }
    }
}
