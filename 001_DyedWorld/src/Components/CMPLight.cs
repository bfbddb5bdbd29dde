/*
 * Owns one Xen material light, builds it from the settings and, for point lights, moves it to the
 * entity's position on every Update. Init fills defaults, overrides them from the settings, then
 * SetupLight creates the light in the shared light collection from GraphicsSys. A change of Type
 * rebuilds the light. The property setters write both the field and the live light, so Serialize
 * saves the values in use. CleanUp removes the light from the collection and unregisters the
 * component.
 */
using System;
using Xen.Ex.Material;
using Microsoft.Xna.Framework.Graphics;
using DyedWorld.Systems;
using Microsoft.Xna.Framework;
using Xen;
using Xen.Ex;

namespace DyedWorld.Components
{
    class CMPLight : IComponent
    {
        /// <summary>
        /// Null until SetupLight runs. The property setters dereference it, so they need SetupLight
        /// to have run first.
        /// </summary>
        Xen.Ex.Material.IMaterialLight light;

        bool enabled;
        LightType type;
        bool ppLight;
        float specPow;
        float constant;
        float linear;
        float quadratic;
        Vector3 diffuse;
        Vector3 specular;
        Vector3 dirpos; //direction or position. used depending on light type implemented

        public CMPLight(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPLight;
            loadOrder = (int)ComponentLoadOrder.CMPLight;
        }

        /// <summary>
        /// Removes any previous light first, so rebuilding after a Type change does not leave the
        /// old light in the collection. A new light is created only for Directional or Point.
        /// </summary>
        void SetupLight()
        {
            var mlc = GraphicsSys.Instance().GetLights();
            if (light != null)
            {
                mlc.RemoveLight(light);
            }
            if (type == LightType.Directional)
            {
                light = mlc.AddDirectionalLight(ppLight, dirpos, diffuse, specular);
            }
            if (type == LightType.Point)
            {
                // Point lights get a fixed range of 100; the attenuation is applied below.
                light = mlc.AddPointLight(ppLight, dirpos, 100.0f, diffuse, specular);
            }

            // These steps run after the light exists, so the stored values reach it. Each setter
            // also writes its field back to the same value.
            this.light.SpecularPowerScaler = specPow;
            // The setters hand the rest to the new light; attenuation reaches point lights only.
            Enabled = enabled;
            Constant = constant;
            Linear = linear;
            Quadratic = quadratic;
        }

        /// <summary>
        /// Defaults: a per-pixel white point light with specular power 20 and quadratic attenuation
        /// 20. constant and linear are not reset here.
        /// </summary>
        public override void Init()
        {
            light = null;
            enabled = true;
            type = LightType.Point;
            ppLight = true;
            specPow = 20.0f;
            this.quadratic = 20.0f;
            dirpos = Vector3.One;
            diffuse = Color.White.ToVector3();
            specular = Color.White.ToVector3();

            if (Sets != null)
            {
                foreach (var i in Sets.Settings.Values)
                {
                    switch (i.Name)
                    {
                        case "Type":
                            {
                                // Enum.Parse throws on a name that is not a LightType member, and
                                // it matches case by default.
                                type = (LightType)Enum.Parse(typeof(LightType), i.GetValueAsString());
                            } break;
                        // One setting holds either a direction or a position, depending on the
                        // type.
                        case "Direction":
                            {
                                float[] p = i.GetValueAsFloatArray();
                                dirpos.X = p[0];
                                dirpos.Y = p[1];
                                dirpos.Z = p[2];
                            } break;
                        case "Enabled":
                            {
                                enabled = i.GetValueAsBool();
                            } break;
                        case "PerPixel":
                            {
                                ppLight = i.GetValueAsBool();
                            } break;
                        case "Diffuse":
                            {
                                float[] p = i.GetValueAsFloatArray();
                                diffuse.X = p[0];
                                diffuse.Y = p[1];
                                diffuse.Z = p[2];
                            } break;
                        case "Specular":
                            {
                                float[] p = i.GetValueAsFloatArray();
                                specular.X = p[0];
                                specular.Y = p[1];
                                specular.Z = p[2];
                            } break;
                        case "SpecularPower":
                            {
                                specPow = i.GetValueAsFloat();
                            } break;
                        case "Constant":
                            {
                                constant = i.GetValueAsFloat();
                            } break;
                        case "Linear":
                            {
                                linear = i.GetValueAsFloat();
                            } break;
                        case "Quadratic":
                            {
                                quadratic = i.GetValueAsFloat();
                            } break;
                    }
                }
            }

            SetupLight();
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// Expects the parent entity to exist, since ent is used without a check.
        /// </summary>
        public override void Update(UpdateState state)
        {
            IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);

            //update position
            IComponent posComp = ent.GetComponentByType(ComponentType.CMPPosition);
            if (posComp != null)
            {
                // Only point lights are moved; a directional light keeps its direction.
                if (type == LightType.Point)
                {
                    // Copies the full 3D position, so Serialize later saves the last position seen
                    // here as "Direction".
                    dirpos = (posComp as CMPPosition).GetPosition();
                    (this.light as IMaterialPointLight).Position = dirpos;
                }
            }
        }


        public override void CleanUp()
        {
            var mlc = GraphicsSys.Instance().GetLights();
            if (light != null)
            {
                mlc.RemoveLight(light);
            }
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// Writes the same keys that Init reads, so a saved light loads back with the same
        /// settings.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("Type", type.ToString());
            sets.AddSetting("Enabled", enabled);
            sets.AddSetting("PerPixel", ppLight);
            sets.AddSetting("SpecularPower", specPow);
            float[] dirarr = { dirpos.X, dirpos.Y, dirpos.Z };
            sets.AddSetting("Direction", dirarr);
            sets.AddSetting("Constant", constant);
            sets.AddSetting("Linear", linear);
            sets.AddSetting("Quadratic", quadratic);
            float[] diffarr = { diffuse.X, diffuse.Y, diffuse.Z };
            sets.AddSetting("Diffuse", diffarr);
            float[] specarr = { specular.X, specular.Y, specular.Z };
            sets.AddSetting("Specular", specarr);
        }

        public bool Enabled
        {
            get { return enabled; }
            set { this.light.Enabled = value; enabled = value; }
        }

        /// <summary>
        /// Read-only. Per-pixel mode is fixed when the light is created.
        /// </summary>
        public bool PerPixelLighting
        {
            get { return ppLight; }
        }

        public float SpecularPowerScaler
        {
            get { return specPow; }
            set { this.light.SpecularPowerScaler = value; specPow = value; }
        }

        public Vector3 Colour
        {
            get { return diffuse; }
            set { this.light.Colour = value; diffuse = value; }
        }

        public Vector3 SpecularColour
        {
            get { return this.specular; }
            set { this.light.SpecularColour = value; specular = value; }
        }

        public LightType Type
        {
            get { return type; }
            // Rebuilds the light only when the type actually changes.
            set { if (value != type) { type = value; SetupLight(); } }
        }

        /// <summary>
        /// The value is always stored, but only point lights receive it. A directional light keeps
        /// it for Serialize and for a later switch to Point.
        /// </summary>
        public float Constant
        {
            get { return constant; }
            set { constant = value; if (this.type == LightType.Point) { (this.light as IMaterialPointLight).ConstantAttenuation = this.constant; } }
        }

        public float Linear
        {
            get { return linear; }
            set { linear = value; if (this.type == LightType.Point) { (this.light as IMaterialPointLight).LinearAttenuation = this.linear; } }
        }

        public float Quadratic
        {
            get { return quadratic; }
            set { quadratic = value; if (this.type == LightType.Point) { (this.light as IMaterialPointLight).QuadraticAttenuation = this.quadratic; } }
        }
    }
}
