// Stand-in for the Unity engine's physics: not Unity itself, and plain, enough for a race on a
// straight road. A body with wheels moves along its forward axis, driven and braked by the wheels'
// torques and turned by its front wheels; box colliders report new contacts, and a body stops
// moving into a collider that has no body on every step of contact.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None, FreezeRotation }

    public class Rigidbody : Component
    {
        const float Grip = 9.81f;
        public Vector3 velocity;
        public float mass = 1;
        public Vector3 centerOfMass;
        /// <summary>
        /// Nothing in this stub reads constraints, so FreezeRotation has no effect here, unlike
        /// Unity.
        /// </summary>
        public RigidbodyConstraints constraints;

        /// <summary>
        /// No gravity acts here, unlike Unity, where a Rigidbody falls by default. Move never
        /// changes the velocity of a body without wheels, and for a body with wheels it sets the
        /// velocity only along the forward axis, so such a body never slides sideways.
        /// </summary>
        internal void Move(float dt)
        {
            var wheels = Engine.Hierarchy(gameObject).Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<WheelCollider>()).ToList();
            if (wheels.Count > 0)
            {
                float v = Vector3.Dot(velocity, transform.forward);
                // The tyres grip up to 1 g: more torque makes them slip, not push harder.
                v += Mathf.Clamp(wheels.Sum(w => w.motorTorque / w.radius) / mass, -Grip, Grip) * dt;
                float brake = Math.Min(wheels.Sum(w => Math.Abs(w.brakeTorque) / w.radius) / mass, Grip) * dt;
                v = Math.Abs(v) <= brake ? 0 : v - Math.Sign(v) * brake;
                var axle = wheels.Select(w => (wheel: w, z: transform.InverseTransformDirection(w.transform.position - transform.position).z)).ToList();
                float front = axle.Max(a => a.z), wheelbase = front - axle.Min(a => a.z);
                double steer = axle.Where(a => a.z > front - 0.01f).Average(a => a.wheel.steerAngle) * Math.PI / 180;
                if (wheelbase > 0)
                    transform.rotation = Quaternion.AngleAxis((float)(v * Math.Tan(steer) / wheelbase * dt * 180 / Math.PI), Vector3.up) * transform.rotation;
                velocity = transform.forward * v;
                foreach (var w in wheels)
                {
                    w.rpm = (float)(v / (2 * Math.PI * w.radius) * 60);
                    w.spin = (w.spin + w.rpm * 6 * dt) % 360;
                }
            }
            transform.position = transform.position + velocity * dt;
        }
    }

    public class Collider : Component
    {
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody body)
                        return body;
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal float Min(int axis) => Get(transform.position + center, axis) - Get(size, axis) / 2;
        internal float Max(int axis) => Get(transform.position + center, axis) + Get(size, axis) / 2;
        internal static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        internal bool Contains(Vector3 p, float tolerance) =>
            Enumerable.Range(0, 3).All(k => Get(p, k) >= Min(k) - tolerance && Get(p, k) <= Max(k) + tolerance);
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public struct WheelHit
    {
        public Collider collider;
        public float forwardSlip, sidewaysSlip;
    }

    public class WheelCollider : Collider
    {
        public float motorTorque, brakeTorque, steerAngle, rpm, radius = 0.34f;
        public WheelFrictionCurve sidewaysFriction;
        internal float spin;

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(spin, steerAngle, 0);
        }

        /// <summary>Finds the box under the wheel; slips stay 0.</summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            var bottom = transform.position - Vector3.up * radius;
            hit = new WheelHit
            {
                collider = Physics.Boxes().FirstOrDefault(b => b.attachedRigidbody != attachedRigidbody && b.Contains(bottom, 0.05f))
            };
            return hit.collider != null;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        internal static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        static IEnumerable<T> Live<T>() => Engine.SceneObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

        internal static IEnumerable<BoxCollider> Boxes() => Live<BoxCollider>();

        internal static void Simulate(float dt)
        {
            foreach (var body in Live<Rigidbody>().ToList())
                body.Move(dt);
            var boxes = Boxes().ToList();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == rb || Enumerable.Range(0, 3).Any(k => a.Min(k) >= b.Max(k) + 0.01f || b.Min(k) >= a.Max(k) + 0.01f))
                        continue;
                    now.Add((a, b));
                    // The level axis of least overlap gives the normal, pointing from b to a.
                    int axis = new[] { 0, 2 }.OrderBy(k => Math.Min(a.Max(k) - b.Min(k), b.Max(k) - a.Min(k))).First();
                    float depth = Math.Min(a.Max(axis) - b.Min(axis), b.Max(axis) - a.Min(axis));
                    var normal = new Vector3(axis == 0 ? 1 : 0, axis == 1 ? 1 : 0, axis == 2 ? 1 : 0);
                    if (a.Min(axis) + a.Max(axis) < b.Min(axis) + b.Max(axis))
                        normal = normal * -1;
                    var point = new Vector3((Math.Max(a.Min(0), b.Min(0)) + Math.Min(a.Max(0), b.Max(0))) / 2,
                        (Math.Max(a.Min(1), b.Min(1)) + Math.Min(a.Max(1), b.Max(1))) / 2,
                        (Math.Max(a.Min(2), b.Min(2)) + Math.Min(a.Max(2), b.Max(2))) / 2);
                    var relative = (ra?.velocity ?? default) - (rb?.velocity ?? default);
                    if (rb == null)
                        Stop(ra, normal, depth);
                    else if (ra == null)
                        Stop(rb, normal * -1, depth);
                    if (contacts.Contains((a, b)))
                        continue;
                    Send(a, b, relative, point, normal);
                    Send(b, a, relative * -1, point, normal * -1);
                }
            contacts = now;
        }

        // The normal points from the collider to the body: only motion into the collider stops.
        static void Stop(Rigidbody body, Vector3 normal, float depth)
        {
            if (Vector3.Dot(body.velocity, normal) < 0)
                body.velocity = default;
            if (depth > 0)
                body.transform.position = body.transform.position + normal * depth;
        }

        static void Send(BoxCollider self, BoxCollider other, Vector3 relative, Vector3 point, Vector3 normal)
        {
            var collision = new Collision
            {
                gameObject = other.attachedRigidbody?.gameObject ?? other.gameObject,
                collider = other,
                relativeVelocity = relative,
                contacts = new[] { new ContactPoint { point = point, normal = normal } }
            };
            foreach (var target in new[] { self.gameObject, self.attachedRigidbody?.gameObject }.Where(g => g != null).Distinct())
                foreach (var script in target.components.OfType<MonoBehaviour>().ToList())
                    Engine.Call(script, "OnCollisionEnter", collision);
        }

        /// <summary>
        /// A box that holds the origin is hit at distance 0 here, unlike Unity, where a ray that
        /// starts inside a collider does not detect it.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var best = maxDistance;
            foreach (var box in Boxes())
            {
                float near = 0, far = best;
                for (int k = 0; k < 3 && near <= far; k++)
                {
                    float o = BoxCollider.Get(origin, k), d = BoxCollider.Get(direction, k);
                    if (Math.Abs(d) < 1e-9f)
                    {
                        if (o < box.Min(k) || o > box.Max(k))
                            near = far + 1;
                        continue;
                    }
                    float t1 = (box.Min(k) - o) / d, t2 = (box.Max(k) - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = box };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
