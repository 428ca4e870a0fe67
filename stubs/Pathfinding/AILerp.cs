// Stand-in for the A* Pathfinding Project (Pathfinding): AILerp moves its transform to destination in a straight line at speed; JsonFx is imported only.
using UnityEngine;

namespace Pathfinding
{
    public class AILerp : MonoBehaviour
    {
        public float speed = 3f;
        Vector3 target;
        bool hasPath;
        public Vector3 destination { get; set; }

        /// <summary>Takes destination as the new path's end.</summary>
        public void SearchPath() { target = destination; hasPath = true; }

        void Update()
        {
            if (!hasPath) return;
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            hasPath = transform.position != target;
        }
    }
}

namespace Pathfinding.Serialization.JsonFx
{
    /// <summary>Marks the namespace, which src imports without using a member.</summary>
    static class JsonFxNamespace { }
}
