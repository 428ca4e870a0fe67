/*
 * Contract for receiving a GameObject, a list of Unity particle collision events and a collision
 * count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public interface ICollisionHandler
    {
        void HandleCollision(GameObject obj, List<ParticleCollisionEvent> collision, int collisionCount);
    }
}
