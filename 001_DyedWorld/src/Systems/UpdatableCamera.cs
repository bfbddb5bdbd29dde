/*
 * Camera3D subclass adding overridable Move, Zoom and Update methods whose bodies here do nothing.
 */
using Xen;
using Xen.Camera;

namespace DyedWorld.Systems
{
    public class UpdatableCamera : Camera3D
    {
        public virtual void Move(Microsoft.Xna.Framework.Vector2 newPos)
        {
            
        }
        public virtual void Zoom(float dir)
        {
            
        }
        public virtual void Update(UpdateState state)
        {
            
        }
    }
}
