// Stand-in for the Unity engine: UnityEngine.Rigidbody2D (plain data, no simulation: nothing moves
// by itself). AddForce changes velocity as one physics step of that force would.
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;
        public float mass { get; set; } = 1f;

        /// <summary>The body's position: the transform's world x/y.</summary>
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        /// <summary>
        /// Force: velocity += force / mass * fixedDeltaTime (one step); Impulse: velocity += force / mass.
        /// Kinematic or unsimulated bodies ignore forces, as in Unity.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic || !simulated)
            {
                return;
            }
            Vector2 change = force / mass;
            velocity += mode == ForceMode2D.Impulse ? change : change * Time.fixedDeltaTime;
        }
    }
}
