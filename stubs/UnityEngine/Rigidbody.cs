// Stand-in for Unity's Rigidbody: keeps the body's state; no physics step moves it.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        // A force applied over one fixed step changes the velocity of a unit mass.
        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
                velocity += force * Time.fixedDeltaTime;
        }

        // No inertia tensor is modelled.
        public void ResetInertiaTensor() { }
    }
}
