// Stand-in for Unity's Rigidbody: keeps the body's state; the physics step moves it by its velocity and rests it on the ground; no gravity of its own, no other collisions.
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

        // The physics step: each free body moves by its velocity and comes to rest on a solid collider below it.
        internal static void Step(float dt)
        {
            foreach (var go in Engine.ActiveObjects())
            {
                var body = go.GetComponent<Rigidbody>();
                if (body == null || body.isKinematic)
                    continue;
                var step = body.velocity * dt;
                var position = go.transform.position;
                RaycastHit ground;
                // The body's own layer is left out, so that it does not land on its own colliders.
                if (step.y < 0 && Physics.Raycast(new Ray(position + Vector3.up * 0.5f, Vector3.down), out ground, 0.5f - step.y,
                    Physics.DefaultRaycastLayers & ~(1 << go.layer), QueryTriggerInteraction.Ignore))
                {
                    step.y = ground.point.y - position.y;
                    body.velocity.y = 0;
                }
                go.transform.position = position + step;
            }
        }
    }
}
