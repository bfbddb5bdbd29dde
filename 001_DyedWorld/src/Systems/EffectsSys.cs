/*
 * Singleton that owns the game's particle effects, keyed by EffectType. Init must run first, after
 * the graphics system exists: it creates the particle systems and their drawers and hands the
 * drawers to the graphics system. LoadParticles then loads each system's data from content and
 * looks up the named triggers that GetTrigger returns. Cleanup disables every system and empties
 * the system map.
 */
using System.Collections.Generic;
using Xen.Camera;
using Xen.Graphics;
using Xen.Graphics.ShaderSystem;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using DyedWorld.Systems;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;

namespace DyedWorld.Systems
{
    public class EffectsSys
    {
        Dictionary<EffectType, ParticleSystem> pSystems;
        Dictionary<EffectType, ParticleSystemTrigger> pTriggers;
        Dictionary<EffectType, Xen.Ex.Graphics.Display.ParticleDrawer3D> pDrawers;

        static EffectsSys _instance = new EffectsSys();

        public static EffectsSys Instance()
        {
            return _instance;
        }

        public void Init()
        {
            pSystems = new Dictionary<EffectType, ParticleSystem>();
            pTriggers = new Dictionary<EffectType, ParticleSystemTrigger>();
            pDrawers = new Dictionary<EffectType, Xen.Ex.Graphics.Display.ParticleDrawer3D>();


            // PaintExplosion and OrbExplosion share one particle system but get separate drawers,
            // so both drawers display the same particles.
            pSystems[EffectType.PaintExplosion] = new ParticleSystem(GraphicsSys.Instance().xenApp.UpdateManager);            
            pDrawers[EffectType.PaintExplosion] = new Xen.Ex.Graphics.Display.BillboardParticles3D(pSystems[EffectType.PaintExplosion]);
            pSystems[EffectType.OrbExplosion] = pSystems[EffectType.PaintExplosion];
            pDrawers[EffectType.OrbExplosion] = new Xen.Ex.Graphics.Display.BillboardParticles3D(pSystems[EffectType.OrbExplosion]);

            pSystems[EffectType.WaterSplash] = new ParticleSystem(GraphicsSys.Instance().xenApp.UpdateManager);
            pDrawers[EffectType.WaterSplash] = new Xen.Ex.Graphics.Display.VelocityBillboardParticles3D(pSystems[EffectType.WaterSplash], true);

            pSystems[EffectType.Dust] = new ParticleSystem(GraphicsSys.Instance().xenApp.UpdateManager);
            pDrawers[EffectType.Dust] = new Xen.Ex.Graphics.Display.BillboardParticles3D(pSystems[EffectType.Dust]);

            ParticleSystem.ForceUseCpuParticleSystem = true;

            // Three drawers go to the graphics system's draw target. The OrbExplosion drawer goes
            // to the UI list instead.
            GraphicsSys.Instance().AddToDTarget(pDrawers[EffectType.Dust], true);
            GraphicsSys.Instance().AddToDTarget(pDrawers[EffectType.PaintExplosion], true);
            GraphicsSys.Instance().AddToDTarget(pDrawers[EffectType.WaterSplash], true);
            GraphicsSys.Instance().AddUIItem(pDrawers[EffectType.OrbExplosion]);
            
        }

        /// <summary>
        /// Needs Init to have filled pSystems and needs ContentSys to have its content manager
        /// ready.
        /// </summary>
        public void LoadParticles()
        {
            Microsoft.Xna.Framework.Content.ContentManager content = DyedWorld.Systems.ContentSys.Instance().content;
            pSystems[EffectType.PaintExplosion].ParticleSystemData = content.Load<ParticleSystemData>("Particles/Burst");
            pSystems[EffectType.WaterSplash].ParticleSystemData = content.Load<ParticleSystemData>("Particles/watersplash");
            pSystems[EffectType.Dust].ParticleSystemData = content.Load<ParticleSystemData>("Particles/dust");

            // SmallPaintExplosion is a second trigger on the shared burst system. OrbExplosion
            // gets no trigger entry here, so GetTrigger returns null for it.
            pTriggers[EffectType.PaintExplosion] = pSystems[EffectType.PaintExplosion].GetTriggerByName("burst");
            pTriggers[EffectType.SmallPaintExplosion] = pSystems[EffectType.PaintExplosion].GetTriggerByName("burstsmall");
            pTriggers[EffectType.WaterSplash] = pSystems[EffectType.WaterSplash].GetTriggerByName("splash");
            pTriggers[EffectType.Dust] = pSystems[EffectType.Dust].GetTriggerByName("dust");
        }

        public ParticleSystemTrigger GetTrigger(EffectType type)
        {
            // Returns null for any type without a loaded trigger, including every type after Init
            // but before LoadParticles.
            ParticleSystemTrigger t_out = null;
            pTriggers.TryGetValue(type, out t_out);
            return t_out;
        }

        public void Cleanup()
        {
            // The shared burst system appears under two keys, so it is disabled twice.
            foreach (ParticleSystem ps in pSystems.Values)
            {
                ps.Enabled = false;
            }
            pSystems.Clear();
        }
    }
}
