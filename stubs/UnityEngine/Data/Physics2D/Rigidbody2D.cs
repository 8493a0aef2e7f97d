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

        /// <summary>The body's position: the transform's world x/y.</summary>
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        /// <summary>
        /// velocity += force / mass * fixedDeltaTime (one step; the mass is Unity's default, 1).
        /// Kinematic or unsimulated bodies ignore forces, as in Unity.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic || !simulated)
            {
                return;
            }
            velocity += force * Time.fixedDeltaTime;
        }
    }
}
