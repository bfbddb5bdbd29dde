/*
 * Declares a drop-shadow component with its own type and load order. Init and CleanUp are empty,
 * so beyond being attached to an entity and found by its type it does nothing in this code.
 */
using Xen;
using Xen.Camera;
using Xen.Ex.Graphics.Content;
using Xen.Graphics;
using Xen.Ex.Graphics;
using EasyConfig;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Dynamics.Springs;

namespace DyedWorld.Components
{
    class CMPDropShadow:IComponent
    {
        public CMPDropShadow(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id,cfg)
        {
            m_ComponentType = DyedWorld.Components.ComponentType.CMPDropShadow;
            loadOrder = (int)ComponentLoadOrder.CMPDropShadow;
        }
        public override void Init()
        {
            
        }
        public override void CleanUp()
        {
        }
    }
}
