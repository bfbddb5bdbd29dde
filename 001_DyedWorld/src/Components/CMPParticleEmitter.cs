/*
 * Creates a particle system driven by the graphics system's Xen update manager and a 2D
 * velocity-billboard drawer for it, then adds the drawer to the graphics system's draw target.
 * CleanUp undoes this: it takes the drawer back out, disables the particle system and unsubscribes
 * the entity. Init must run before CleanUp, because CleanUp uses both fields without checking them
 * for null.
 */
using Microsoft.Xna.Framework;
using Xen;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics2D;
using Xen.Ex.Graphics.Display;
using FarseerGames.FarseerPhysics;

namespace DyedWorld.Components
{
    class CMPParticleEmitter : IComponent
    {
        #region Shared member variables
        #endregion
        #region Non-Shared member variables
        ParticleSystem particles;
        ParticleDrawer2DElement particleDrawer;
        #endregion
        #region BaseComponent Methods
        public CMPParticleEmitter( int c_id, int p_id, EasyConfig.SettingsGroup cfg )
            : base( c_id, p_id, cfg )
        {
            m_ComponentType = ComponentType.CMPParticleEmitter;
            loadOrder = (int)ComponentLoadOrder.CMPParticleEmitter; //after everything
        }

        public override void Init()
        {

            particles = new ParticleSystem( Systems.GraphicsSys.Instance().xenApp.UpdateManager );
            // The drawer is built around the particle system created just above, so that system
            // has to exist first.
            particleDrawer = new VelocityBillboardParticles2DElement( particles, true );
            particleDrawer.VerticalAlignment = VerticalAlignment.Bottom;
            particleDrawer.HorizontalAlignment = HorizontalAlignment.Right;
            Systems.GraphicsSys.Instance().AddToDTarget( particleDrawer );
            // Register with Entity manager
            EntityManager.Instance().SubscribeEntity( m_ParentID, m_ComponentType );
        }

        public override void CleanUp()
        {
            Systems.GraphicsSys.Instance().RemoveFromDTarget( particleDrawer );
            particles.Enabled = false;
            // Unregister
            EntityManager.Instance().UnsubscribeEntity( m_ParentID, m_ComponentType );
        }
        #endregion
    }
}
