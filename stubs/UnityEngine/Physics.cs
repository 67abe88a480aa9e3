// Plain stand-in for the engine's physics: no collisions and no gravity. A body with wheel
// colliders under it moves as a plain car (a bicycle model): the wheels' motor torque speeds it
// up, their brake torque slows it to a stop, the front wheels' steer angle turns its heading.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private const float WheelRadius = 0.5f;
        private float speed; // signed, along the heading

        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1;

        internal void Step(float dt)
        {
            WheelCollider[] wheels = gameObject.GetComponentsInChildren<WheelCollider>().ToArray();
            if (wheels.Length == 0)
                return;
            WheelCollider[] front = wheels.Where(w => w.transform.localPosition.z > 0).ToArray();
            WheelCollider[] rear = wheels.Where(w => w.transform.localPosition.z <= 0).ToArray();
            if (isKinematic)
                speed = 0;
            else
            {
                speed += wheels.Sum(w => w.motorTorque) / (WheelRadius * mass) * dt;
                float brake = wheels.Sum(w => w.brakeTorque) / (WheelRadius * mass) * dt;
                speed = speed > 0 ? Math.Max(0, speed - brake) : Math.Min(0, speed + brake);
                float wheelbase = front.Average(w => w.transform.localPosition.z) - rear.Average(w => w.transform.localPosition.z);
                float steer = front.Average(w => w.steerAngle) * Mathf.Deg2Rad;
                float turn = speed * (float)Math.Tan(steer) / wheelbase * Mathf.Rad2Deg * dt;
                transform.rotation = Quaternion.AngleAxis(turn, Vector3.up) * transform.rotation;
            }
            Vector3 heading = transform.rotation * Vector3.forward;
            heading.y = 0;
            velocity = heading * (speed / heading.magnitude);
            transform.position += velocity * dt;
            foreach (WheelCollider w in wheels)
            {
                w.rpm = speed / (2 * (float)Math.PI * WheelRadius) * 60;
                w.spin += w.rpm * 6 * dt;
            }
        }
    }

    public class PhysicMaterial : Object { }

    public class Collider : Behaviour
    {
        public PhysicMaterial material;
    }

    public class TerrainCollider : Collider { }

    public struct WheelHit
    {
        public Collider collider;
    }

    public class WheelCollider : Collider
    {
        internal float spin;

        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public float rpm { get; internal set; }

        /// <summary>The ground under the wheel, set by the host; none by default.</summary>
        public Collider ground;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit { collider = ground };
            return ground != null;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.AngleAxis(steerAngle, Vector3.up) * Quaternion.AngleAxis(spin, Vector3.right);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// A ray along +z hits the nearest active collider whose box (its position, sized by its
        /// scale) holds the ray's x and y.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit
            {
                collider = Object.FindObjectsOfType<Collider>()
                    .Where(c => c.enabled && Math.Abs(c.transform.position.x - ray.origin.x) <= c.transform.localScale.x / 2 && Math.Abs(c.transform.position.y - ray.origin.y) <= c.transform.localScale.y / 2)
                    .OrderBy(c => c.transform.position.z).FirstOrDefault()
            };
            return hit.collider != null;
        }
    }
}
