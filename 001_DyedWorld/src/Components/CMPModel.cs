/*
 * Places a model in the world from its entity's CMPPosition and fades its colouring. Init reads
 * the model name, offset, scale and Z rotation from the settings. LoadModel then creates a
 * WorldDraw and registers it with GraphicsSys under a draw layer chosen from the entity's name.
 * Each Update rebuilds the world matrix from the position component, the stored offsets and the
 * model's bounds, squashes depth by how coloured the model is, and moves ColouredAmount toward
 * TargetAmount. Activate and Deactivate show and hide the model, and Serialize writes back the
 * settings Init reads.
 */
namespace DyedWorld.Components
{
    using Xen;
    using System;
    using Xen.Ex.Graphics;
    using Xen.Ex.Graphics.Content;
    using DyedWorld.Systems;
    using Microsoft.Xna.Framework;

	public class CMPModel : IComponent
	{
        private WorldDraw model;
        private string modelName;
        public Vector3 offset;
        private Matrix offsetMatrix;
        public Vector3 scaleOffset;
        private Matrix scaleMatrix;
        private Matrix rotateMatrixZ;
        public float rotationZ;

        /// <summary>
        /// Draw layer the model is registered under; removal from the draw target must use this
        /// same value.
        /// </summary>
        private DrawOrders order;

        /// <summary>
        /// When true, Update scales the model's Z axis by its coloured amount. LoadModel clears it
        /// for ground entities and two specifically named ones.
        /// </summary>
        private bool scalable = true;

		public CMPModel(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
			: base (c_id, p_id, cfg)
		{
            m_ComponentType = ComponentType.CMPModel;
            loadOrder = (int)ComponentLoadOrder.CMPModel;
		}

        public override void Init()
        {
            //get the model name
            EasyConfig.Setting sets = null;
            if (Sets != null)
            {
                Sets.Settings.TryGetValue("ModelName", out sets);
            }
            if (sets != null)
            {
                modelName = sets.GetValueAsString();
            }
            else
            {
                modelName = "evil_mushroom"; // default to evil mushroom
            }

            //set the offset and scale matrices
            offset = Vector3.Zero;
            offsetMatrix = Matrix.Identity;

            rotateMatrixZ = Matrix.Identity;
            rotationZ = 0.0f;

            scaleOffset = Vector3.One;
            scaleMatrix = Matrix.Identity;

            if (Sets != null)
            {
                foreach (EasyConfig.Setting setting in Sets.Settings.Values)
                {
                    switch (setting.Name)
                    {
                        case "Offset":
                            // Offset and Scale need three floats each; a shorter array throws when
                            // indexed.
                            float[] f = setting.GetValueAsFloatArray();
                            this.offset = new Vector3(f[0], f[1], f[2]);
                            break;
                        case "Scale":
                            f = setting.GetValueAsFloatArray();
                            this.scaleOffset = new Vector3(f[0], f[1], f[2]);
                            break;
                        case "RotateZ":
                            this.rotationZ = setting.GetValueAsFloat();
                            break;
                    }
                }
            }

            Matrix.CreateTranslation(ref offset, out offsetMatrix);
            Matrix.CreateScale(ref scaleOffset, out scaleMatrix);
            // convert our angles to radians; rotationZ stays in degrees, as Update and the
            // bridge event use it.
            // Update rebuilds this matrix each frame, so the value made here is only used until
            // the first update.
            Matrix.CreateRotationZ(MathHelper.ToRadians(this.rotationZ), out rotateMatrixZ);

            //create the model and set its offset
            LoadModel();

            //subscribe to this message
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void CleanUp()
        {
            //unsub from draw
            GraphicsSys.Instance().RemoveFromDTarget(this.model, order);

            //unsubscribe from this message.
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void Update(UpdateState state)
        {
            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
            //get the component
            IComponent cmp = parent.GetComponentByType(ComponentType.CMPPosition);
            if (cmp != null)
            {
                if (cmp.GetComponentType() == ComponentType.CMPPosition)
                {
                    CMPPosition cmpPos = (CMPPosition)cmp;
                    // The world matrix uses XNA's row-vector convention, where Multiply(a, b)
                    // applies a before b. Each step below puts its matrix in front, so a vertex is
                    // transformed in reverse order. It is centred on its bounds, rotated about Y
                    // by the position's Rotation, scaled, offset, turned by the physics rotation,
                    // rotated about Z, and finally placed by the position transform.
                    Microsoft.Xna.Framework.Matrix completeMat = cmpPos.GetTrans();
                    Microsoft.Xna.Framework.Matrix physRot = cmpPos.GetPhysRot();
                    Matrix new_m = completeMat;
                    float yRadians = MathHelper.ToRadians(cmpPos.Rotation);
                    Matrix rotateY = Matrix.CreateRotationY(yRadians);
                    // Rotation, scale and offset matrices are rebuilt on every update from the
                    // public fields, so values written to offset, scaleOffset or rotationZ take
                    // effect on the next update.
                    this.rotateMatrixZ = Matrix.CreateRotationZ(MathHelper.ToRadians(this.rotationZ));
                    this.scaleMatrix = Matrix.CreateScale(this.scaleOffset);
                    if (scalable)
                    {
                        // Depth follows the coloured amount with a floor of 0.1. A ColouredAmount
                        // of 0.5 halves the Z scale and 0 leaves a tenth, so the model never
                        // collapses flat.
                        this.scaleMatrix *= Matrix.CreateScale(1.0f, 1.0f, MathHelper.Max(0.1f, model.ColouredAmount));
                    }
                    this.offsetMatrix = Matrix.CreateTranslation(this.offset);
                    Xen.Ex.Graphics.Content.GeometryBounds bounds = this.model.GetBounds();
                    // Translates by minus the bounds centre, so the model is centred on its own
                    // origin; bounds from (0, 0, 0) to (2, 4, 0) give a shift of (-1, -2, 0).
                    Matrix boundsOffset = Matrix.CreateTranslation(-(bounds.Minimum + bounds.Maximum) * 0.5f);
                    Microsoft.Xna.Framework.Matrix.Multiply(ref this.rotateMatrixZ, ref new_m, out new_m);
                    Microsoft.Xna.Framework.Matrix.Multiply(ref physRot, ref new_m, out new_m);
                    Microsoft.Xna.Framework.Matrix.Multiply(ref this.offsetMatrix, ref new_m, out new_m);
                    Microsoft.Xna.Framework.Matrix.Multiply(ref this.scaleMatrix, ref new_m, out new_m);
                    Microsoft.Xna.Framework.Matrix.Multiply(ref rotateY, ref new_m, out new_m);
                    Microsoft.Xna.Framework.Matrix.Multiply(ref boundsOffset, ref new_m, out new_m);
                    model.SetWorld(new_m);
                }
            }

            // Fade colour
            if (this.model.TargetAmount != this.model.ColouredAmount)
            {
                // Each update closes 4% of the remaining gap. Fading from 0 toward 1 gives 0.04,
                // then 0.0784, then about 0.115, and the fade stops once the two floats compare
                // equal.
                this.model.ColouredAmount = MathHelper.Lerp(this.model.ColouredAmount, this.model.TargetAmount, 0.04f);
            }
        }

        public override void SetData(EasyConfig.SettingsGroup cfg)
        {
            // Only ModelName is taken from cfg here; a new name reloads the model and re-registers
            // it.
            if (cfg.Settings.ContainsKey("ModelName"))
            {
                modelName = cfg.Settings["ModelName"].GetValueAsString();
                LoadModel();
            }
        }

        public WorldDraw GetWorldDraw()
        {
            return model;
        }

        private void LoadModel()
        {
            if (modelName == null)
            {
                return;
            }
            if (model != null)
            {
                // The old model is removed before order is reassigned below, so the removal uses
                // the layer it was added under.
                GraphicsSys.Instance().RemoveFromOrtho(model);
                GraphicsSys.Instance().RemoveFromDTarget(model, order);
            }
            model = new WorldDraw(modelName, null);

            string entName = EntityManager.Instance().GetEntityByID(m_ParentID).GetEntityName();
            model.BlankColour = 1.0f;
            // The prefix tests ignore case and run in this order, so the first match decides the
            // layer. Background models draw with a blank colour of 150/256, about 0.59, and
            // NoNormals 0.
            if (entName.StartsWith("background", true, null))
            {
                order = DrawOrders.Background;
                model.BlankColour = 150.0f / 256.0f;
                model.NoNormals = 0.0f;
            }
            else if (entName.StartsWith("backdrop", true, null))
            {
                order = DrawOrders.Backdrop;
            }
            else if (entName.StartsWith("Player", true, null))
            {
                // Player and ground models are drawn but left out of WorldDraw's on-screen report
                // to GamePlaySys.
                order = DrawOrders.Hue;
                model.AddToOnScreen = false;
            }
            else if (entName.StartsWith("ground", true, null) || entName == "lv3 end bit")
            {
                order = DrawOrders.Ground;
                model.AddToOnScreen = false;
                scalable = false;
            }
            else if (entName == "lv1 pit sides")
            {
                // This branch does not assign order, so the model keeps the layer from any earlier
                // load, or the enum's default value on the first load.
                scalable = false;
            }
            else
            {
                order = DrawOrders.Foreground;
            }
            // Enemy-named models set isEnemy, which makes WorldDraw flag enemy music whenever they
            // are drawn.
            if (entName.StartsWith("enemy", true, null))
            {
                model.isEnemy = true;
            }
            // The spider's minions don't count
            if (parent.GetComponentByType(ComponentType.CMPGameStateEnemy) != null)
            {
                model.AddToOnScreen = false;
            }
            GraphicsSys.Instance().AddToDTarget(model, order);
            GraphicsSys.Instance().AddToOrtho(model);
        }

        //handle messages
        public override void Activate()
        {
            //show our model
            m_Active = true;
            // Activate and Deactivate only toggle drawing; Update itself does not check m_Active,
            // so the matrix and the fade keep being computed.
            model.m_EnableDraw = true;
        }
		
		public override void Deactivate()
        {
            //hide our model
            m_Active = false;
            model.m_EnableDraw = false;
        }
		
        public GeometryBounds GetBounds()
        {
            
            return model.GetBounds();
        }

        public string ModelName
        {
            get
            {
                return modelName;
            }
            set
            {
                modelName = value;
                LoadModel();
            }
        }

        public Vector3 Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
                // The Offset and Scale setters rebuild their matrices at once, although Update
                // rebuilds them from the fields anyway.
                Matrix.CreateTranslation(ref offset, out offsetMatrix);
            }
        }

        public Vector3 Scale
        {
            get
            {
                return scaleOffset;
            }
            set
            {
                scaleOffset = value;
                Matrix.CreateScale(ref scaleOffset, out scaleMatrix);
            }
        }

        /// <summary>
        /// Exposes ColouredAmount as a percentage, so 75 stands for 0.75, and reads 0 when no model
        /// is loaded. The setter changes the current amount, not TargetAmount, so Update's fade
        /// then moves it back toward the target.
        /// </summary>
        public float SetColoured
        {
            get
            {
                if (model != null)
                {
                    return model.ColouredAmount * 100.0f;
                }
                return 0.0f;
            }
            set
            {
                if (model != null)
                {
                    model.ColouredAmount = value / 100.0f;
                }
            }
        }

        //Serialize
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            // Writes the four keys Init reads, with Offset and Scale stored as three-float arrays.
            sets.AddSetting("ModelName", modelName);
            sets.AddSetting("RotateZ", rotationZ);

            float[] offs = new float[]{ offset.X, offset.Y, offset.Z };
            sets.AddSetting("Offset", offs);

            float[] scale = new float[] { scaleOffset.X, scaleOffset.Y, scaleOffset.Z };
            sets.AddSetting("Scale", scale);
        }

	}
}
