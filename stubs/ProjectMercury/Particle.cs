// Stand-in for the ProjectMercury particle library's Particle (not served by any registry):
// a small replacement written from this game's callers.
using Microsoft.Xna.Framework;

namespace ProjectMercury
{
    /// <summary>
    /// One live particle of an emitter.
    /// </summary>
    public class Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;

        /// <summary>
        /// The on-screen size in pixels; the renderer divides it by the texture width.
        /// </summary>
        public float Scale;

        public Vector4 Colour;
        public float Rotation;
        public float Spin;
        public float Age;
    }
}
