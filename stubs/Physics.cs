// A stand-in for the Unity engine, not the engine itself: plain physics, written from the game's
// calls. Every collider is a box centred on its object; overlapping boxes send trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Counts => enabled && !destroyed && gameObject.inScene && gameObject.activeInHierarchy;

        internal Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 centre = transform.position;
            return new Vector3(Mathf.Clamp(point.x, centre.x - size.x / 2, centre.x + size.x / 2),
                Mathf.Clamp(point.y, centre.y - size.y / 2, centre.y + size.y / 2),
                Mathf.Clamp(point.z, centre.z - size.z / 2, centre.z + size.z / 2));
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            return System.MathF.Abs(d.x) < (size.x + other.size.x) / 2 && System.MathF.Abs(d.y) < (size.y + other.size.y) / 2
                && System.MathF.Abs(d.z) < (size.z + other.size.z) / 2;
        }
    }

    // Moves as told and stands on the floor plane at y = 0.
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        /// <summary>
        /// Unlike Unity's CharacterController, Move here ignores every other collider and stops
        /// only at the floor, so isGrounded reflects that plane alone.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 position = transform.position + motion;
            isGrounded = position.y <= 0f;
            if (isGrounded) position.y = 0f;
            transform.position = position;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        private Vector3 acceleration;

        // The mass is 1, so a force is an acceleration.
        public void AddForce(Vector3 force, ForceMode mode) => acceleration += force;

        internal void Integrate()
        {
            linearVelocity += (Physics.gravity + acceleration) * Time.deltaTime;
            acceleration = Vector3.zero;
            transform.position += linearVelocity * Time.deltaTime;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().FindAll(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();

        private static List<Collider> Colliders()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject gameObject in Engine.Objects)
                foreach (Component component in gameObject.components)
                    if (component is Collider collider && collider.Counts) colliders.Add(collider);
            return colliders;
        }

        // One fixed step: bodies move, then pairs that start or stop overlapping are told.
        internal static void Step()
        {
            foreach (GameObject gameObject in Engine.Objects.ToArray())
                if (gameObject.activeInHierarchy) gameObject.GetComponent<Rigidbody>()?.Integrate();
            List<Collider> colliders = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].Overlaps(colliders[j])) now.Add((colliders[i], colliders[j]));
            // Unlike Unity, which sends trigger messages only when one of the pair is a trigger
            // and a Rigidbody or CharacterController is involved, this stub tells every pair of
            // counted colliders that starts overlapping, each side getting the other as argument.
            foreach ((Collider a, Collider b) in now)
                if (!touching.Contains((a, b))) Tell(a, b, "OnTriggerEnter");
            foreach ((Collider a, Collider b) in touching)
                if (!now.Contains((a, b)) && a.Counts && b.Counts) Tell(a, b, "OnTriggerExit");
            touching = now;
        }

        private static void Tell(Collider a, Collider b, string message)
        {
            foreach (Component component in a.gameObject.components.ToArray())
                if (component is MonoBehaviour behaviour) Engine.Send(behaviour, message, b);
            foreach (Component component in b.gameObject.components.ToArray())
                if (component is MonoBehaviour behaviour) Engine.Send(behaviour, message, a);
        }
    }
}
