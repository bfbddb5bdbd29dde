/*
 * Holds an entity's placement: a 3D position, forward and up vectors, a rotation read from config,
 * and translation and Z-rotation matrices that are rebuilt on each update. When the parent entity
 * has a CMPPhys component, each Update or SetData copies that body's 2D position into X and Y,
 * keeps Z, and uses the body's rotation for the Z matrix. Without one, the stored position is used
 * with no rotation. Init registers the component with the EntityManager and CleanUp removes that
 * registration. Editor properties show the rotation in degrees, and the position setter also moves
 * the physics body.
 */
using Microsoft.Xna.Framework;
using DyedWorld.Systems;
using System.ComponentModel;


namespace DyedWorld.Components
{
    public class CMPPosition : IComponent
    {
        #region INIT

        //Holds all the stuff
        private GameLayer layer;
        /// <summary>
        /// Init looks this depth up from the Gameplay settings group using the layer name; it stays
        /// 0 until Init runs.
        /// </summary>
        private float layerDepth;
        
        //Vectors that need storing
        public Matrix worldMat;
        /// <summary>
        /// ConstructPos rebuilds this from position, and GetTrans returns it; Init sets it to
        /// identity.
        /// </summary>
        public Matrix translation;
        /// <summary>
        /// This is built from the physics body's rotation, or from an angle of zero when there is
        /// no body; GetPhysRot returns it.
        /// </summary>
        public Matrix zrot;

        Vector3 position;
        Vector3 forward;
        Vector3 right;
        Vector3 up;

        /// <summary>
        /// Stored in radians: config and Serialize use radians, while the Rotation property works
        /// in degrees.
        /// </summary>
        float rotation;
        
        //Substitute In Contructor
        public CMPPosition(int c_id, int p_id, EasyConfig.SettingsGroup cfg):base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPPosition;
            loadOrder = (int)ComponentLoadOrder.CMPPosition;
        }


        //first added Component because everything else relies on this one (hah! fat lot of good it did me...)
        //Planned to set down constant forward, right and up vectors for convenience, but don't think that will
        //be necessary.
        public override void Init()
        {
            //load in 'nothing' for unspecified attributes
            worldMat = Matrix.Identity;
            translation = Matrix.Identity;
            zrot = Matrix.Identity;
            position = Vector3.Zero; ;
            right = Vector3.UnitZ;
            forward = Vector3.UnitX;
            up = Vector3.Up;
            rotation = 0.0f;

            // This holds the name of a key in the Gameplay settings group, not a depth; a Layer
            // setting replaces it.
            string layer = "ForegroundDepth"; //default to 'something'


            //Load Our Attributes.
            if (Sets != null)
            {
                foreach (EasyConfig.Setting s in this.Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "Layer":
                            {
                                layer = s.GetValueAsString();
                                break;
                            }

                        case "Position":
                            {
                                // Position, Forward and Up each need at least three floats; only
                                // the first three are used, and a shorter array throws on the
                                // index.
                                float[] temp = s.GetValueAsFloatArray();
                                this.position = new Vector3(temp[0], temp[1], temp[2]);
                                break;
                            }
                        case "Forward":
                            {
                                float[] temp = s.GetValueAsFloatArray();
                                this.forward = new Vector3(temp[0], temp[1], temp[2]);
                                break;
                            }
                        case "Up":
                            {
                                float[] temp = s.GetValueAsFloatArray();
                                this.up = new Vector3(temp[0], temp[1], temp[2]);
                                break;
                            }
                        case "Rotation":
                            {
                                // Read as radians with no conversion, which matches what Serialize
                                // writes.
                                this.rotation = s.GetValueAsFloat();
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
               
            }

            //get the value here instead! This makes the "Position" render order setting redundant.
            this.layerDepth = SettingsSys.Instance().GetSetting("Gameplay", layer).GetValueAsFloat();

            //active as default
            m_Active = true;

            // Pairs with the Unsubscribe call in CleanUp.
            EntityManager.Instance().SubscribeEntity(this.m_ParentID, this.m_ComponentType);
        }


        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(this.m_ParentID, this.m_ComponentType);
        }


        private void ConstructPos()
        {
            // The parent is looked up every time this runs, so it must stay registered for as long
            // as the component updates.
            IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent comp = ent.GetComponentByType(ComponentType.CMPPhys);

            // With no physics body this stays zero, so zrot becomes the identity; the rotation
            // field is not used here.
            float rot = 0.0f;

            // Without a CMPPhys, position keeps whatever Init, SetPosition or the Position
            // property last stored.
            if (comp != null)
            {
                Vector2 temp = ((CMPPhys)comp).GetPosition();
                position.X = temp.X;
                position.Y = temp.Y;
                position.Z = position.Z;

                rot = ((CMPPhys)comp).GetBody().Rotation;

                Matrix.CreateTranslation(ref position, out translation);
                Matrix.CreateRotationZ(rot, out zrot);
                
            }

            // Runs in both cases. For example, with a body at (3, 4) and a stored Z of 0.5, the
            // translation moves to (3, 4, 0.5).
            Matrix.CreateTranslation(ref position, out translation);
            Matrix.CreateRotationZ(rot, out zrot);
        
        }       

        #endregion

        #region UTILITY METHODS

        public Matrix GetTrans()
        {
            return translation;
        }

        public Matrix GetPhysRot()
        {
            return zrot;
        }

        public Vector3 GetPosition()
        {
            return position;
        }

        /// <summary>
        /// This does not touch the physics body, so when a CMPPhys is present the next Update
        /// overwrites X and Y from the body; the Position property moves both.
        /// </summary>
        public void SetPosition(Vector3 pos)
        {
            position = pos;
        }

        public Vector3 GetForward()
        {
            return forward;
        }

        public void SetForward(Vector3 fw)
        {
            Forward = fw;
        }

        public Vector3 GetUp()
        {
            return up;
        }

        public void SetUp(Vector3 u)
        {
            up = u;
        }
        
        
        /// <summary>
        /// Rebuilds the matrices on every update, so GetTrans and GetPhysRot follow the body as of
        /// the latest frame.
        /// </summary>
        public override void Update(Xen.UpdateState state)
        {
            ConstructPos();
        }

        /// <summary>
        /// The cfg argument is not read; this call only rebuilds the matrices.
        /// </summary>
        public override void SetData(EasyConfig.SettingsGroup cfg)
        {
            ConstructPos();
        }

        #endregion

        #region PROPERTIES FOR WORLD EDITOR
        public Vector3 Position 
        {
            get
            {
                return position;
            }
            set
            {
                this.position = value;
                // The parent entity must be registered with EntityManager, because
                // GetComponentByType is called on whatever the lookup returns.
                CMPPhys phys = (CMPPhys)EntityManager.Instance().GetEntityByID(m_ParentID).GetComponentByType(ComponentType.CMPPhys);
                // this is neccesary as the physics system will not update anything whilst the editor is active. Therefore the stationary body component is necessary to update the xna matrices that are used for rendering.
                if (phys != null)
                {
                    // Only X and Y reach the body; Z stays here as the depth.
                    phys.Position = new Vector2( position.X , position.Y );
                }
            }
        }

        public Vector3 Forward
        {
            get
            {
                return forward;
            }
            set
            {
                this.forward = value;
            }
        }


        [TypeConverter(typeof(Vector3))]
        public float Rotation
        {
            get
            {
                // For example, a stored value of 1.5708 radians shows as about 90 degrees, and
                // setting 90 stores about 1.5708.
                return MathHelper.ToDegrees(this.rotation);
            }
            set
            {
                // Value is necessarily in degrees, rotation is in radians.
                this.rotation = MathHelper.ToRadians(value); 
            }
        }
        #endregion
        #region SERIALISATION
        /// <summary>
        /// Writes Rotation in radians, plus three-float arrays in the form Init reads back; Up and
        /// Layer are not among the keys written.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("Position", new float[] { position.X, position.Y, position.Z });
            sets.AddSetting("Forward", new float[] {forward.X, forward.Y, forward.Z});
            sets.AddSetting("Rotation", this.rotation);
        }
        #endregion
    }
}
