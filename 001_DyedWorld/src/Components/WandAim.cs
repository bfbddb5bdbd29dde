/*
 * Poses a skinned model's arm to hold a wand. When enabled, each animation pass overrides one
 * bone's rotation from a caller-supplied angle, then gives a hand bone further down the chain a
 * fixed pose. SetRotateBoneEnabled stores the angle that ProcessBonesPreTransform reads; the other
 * two modifier callbacks do nothing. Each pose is built in world space and converted to bone space
 * with that bone's world and inverse world transforms before being written into the animation's
 * bone array.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FarseerGames.FarseerPhysics.Collisions;
using Xen;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex;

namespace DyedWorld.Components
{
    class WandAim : IAnimationBoneModifier
    {
        /// <summary>
        /// The index must name a bone with at least one child, since the hand search starts from
        /// its Children[0].
        /// </summary>
        public WandAim(int spinBoneIndex)
        {
            this.spinBoneIndex = spinBoneIndex;
            this.rotationVector = Vector3.One;
        }

        /// <summary>
        /// Instructs the modifier to alter the transform of the specified 
        /// bone in the animation.
        /// </summary>
        public void SetRotateBoneEnabled(bool enabled, float rotationDelta)
        {
            this.enableModifySingleBone = enabled;
            if (enabled)
                this.rotationValue = rotationDelta;
            else
                this.rotationValue = 0;
        }


        #region IAnimationBoneModifier Members

        public bool PreProcessAnimation(Transform[] nonAnimatedBones, ModelData modelData,
                        ReadOnlyArrayCollection<Transform> boneWorldSpaceIdentityTransforms,
                        ReadOnlyArrayCollection<Transform> boneWorldSpaceIdentityInverseTransforms)
        {
            return true;
        }

        public bool ProcessBonesPreTransform(Transform[] boneSpaceTransforms, ModelData modelData,
                    ReadOnlyArrayCollection<Transform> boneWorldSpaceTransforms,
                    ReadOnlyArrayCollection<Transform> boneWorldSpaceInverseTransforms)
        {
            // When disabled, the animation's bone transforms pass through unchanged.
            if (this.enableModifySingleBone)
            {
                Transform t = Transform.Identity;
                // Offset (0.8, 0, 0.2), then 80 degrees about Z (converted with the pi/180
                // factor), then the stored angle minus pi/2 about Y, so an angle of pi/2 adds no Y
                // turn.
                t.Translation.X += 0.8f;
                t.Translation.Z += 0.2f;
                Quaternion q = Quaternion.Identity;
                q = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, 80f*0.017453292519943295769236907684886f);
                q *= Quaternion.CreateFromAxisAngle(Vector3.UnitY, rotationValue-(float)Math.PI/2);
                t.Rotation = q;
                // Placing the world-space pose between the bone's inverse world and world
                // transforms expresses it in the bone's own space, which is what
                // boneSpaceTransforms holds.
                t = boneWorldSpaceInverseTransforms[this.spinBoneIndex] * (t *
                    boneWorldSpaceTransforms[this.spinBoneIndex]);
                boneSpaceTransforms[this.spinBoneIndex] = t;

                
                #region Hand Pos
                int firstChild;

                firstChild = modelData.Skeleton.BoneData[spinBoneIndex].Children[0];
                
                BoneData bone=modelData.Skeleton.BoneData[firstChild];
                // Follows first children down from the spin bone, resetting each to identity until
                // the bone named L_pinky_1; every bone on the way needs a child, or Children[0]
                // fails. If the first child is already L_pinky_1, nothing is reset and bd becomes
                // the spin bone itself.
                while(bone.Name!="L_pinky_1")
                {
                    boneSpaceTransforms[bone.Index] = Transform.Identity;
                    bone = modelData.Skeleton.BoneData[bone.Children[0]];
                }
                // The pinky's parent receives the fixed hand pose, overwriting the identity the
                // loop gave it.
                BoneData bd = modelData.Skeleton.BoneData[bone.Parent];

                t = Transform.Identity;

                t.Translation = new Vector3(-0.5f, -0.1f, 0.2f);

                Vector3 rotAx=new Vector3(0.5f, 0, 0.5f);
                rotAx.Normalize();

                Quaternion q2= Quaternion.CreateFromAxisAngle(Vector3.UnitX, -(float)Math.PI / 2);
                t.Rotation = q2;

                // The normalised axis (0.707, 0, 0.707) turned -90 degrees about X becomes (0.707,
                // 0.707, 0), and the following quarter turn uses that rotated axis.
                rotAx = Vector3.Transform(rotAx, q2);

                t.Rotation *= Quaternion.CreateFromAxisAngle(rotAx, ((float)Math.PI / 2));
                #endregion
                t = boneWorldSpaceInverseTransforms[bd.Index] * (t * boneWorldSpaceTransforms[bd.Index]);
                boneSpaceTransforms[bd.Index] = t;
                
            }
            
            return true;
        }

        public void ProcessBonesPostTransform(Transform[] boneSpaceTransforms, ModelData modelData,
                                              ReadOnlyArrayCollection<Transform> boneWorldSpaceIdentityTransforms,
                                              ReadOnlyArrayCollection<Transform> boneWorldSpaceIdentityInverseTransforms)
        {
        }

        #endregion

        #region Private
        /// <summary>
        /// Changed only by SetRotateBoneEnabled, which keeps rotationValue at 0 whenever this is
        /// false.
        /// </summary>
        private bool enableModifySingleBone = false;
        private float rotationValue = 0f;
        private readonly int spinBoneIndex;
        private Vector3 rotationVector;
        #endregion
    }
}
