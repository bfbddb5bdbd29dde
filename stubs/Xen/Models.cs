// Stand-in for Xen 1.x Xen.Ex (no real library available): models load blank (no art exists), with a blank first clip
// and one for every clip name asked for, each 1 s long with no bone motion; animations keep real time.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Material;

namespace Xen.Ex
{
    /// <summary>
    /// Bone transform: scale, then rotation, then translation.
    /// </summary>
    public struct Transform
    {
        /// <summary>
        /// Bone transforms and the model, skeleton, animation and particle types, with placeholder
        /// content: a ModelData has no geometry, zero bounds, no bones and a list of 1-second clips
        /// that grows by one blank clip for each new name passed to ClipIndex. ModelInstance
        /// creates one AnimationController on demand, and each PlayAnimation call adds a Playback
        /// to that controller. On the first play the controller registers itself with
        /// UpdateManager.Current, when there is one. Each update advances every playback by
        /// DeltaTimeSeconds times its speed and drops the finished ones. Once none remain it
        /// returns Terminate and clears its registration, so a later play registers it again.
        /// AnimationInstance is a handle that compares by playback, and an index the model lacks
        /// gives a handle that has already finished.
        /// </summary>
        public Vector3 Translation;
        public Quaternion Rotation;
        public float Scale;

        public static Transform Identity => new Transform { Rotation = Quaternion.Identity, Scale = 1 };

        /// <summary>Applies <paramref name="a"/> first, then <paramref name="b"/>.</summary>
        public static Transform operator *(Transform a, Transform b) => new Transform
        {
            Translation = Vector3.Transform(a.Translation * b.Scale, b.Rotation) + b.Translation,
            Rotation = b.Rotation * a.Rotation,
            Scale = a.Scale * b.Scale
        };
    }

    public struct ReadOnlyArrayCollection<T>
    {
        private readonly IList<T> m_Array;

        internal ReadOnlyArrayCollection(IList<T> array) { m_Array = array; }

        public T this[int index] => m_Array[index];
        public int Length => m_Array == null ? 0 : m_Array.Count;
    }
}

namespace Xen.Ex.Graphics.Content
{
    /// <summary>
    /// Model content. Loaded through the ContentManager it is a blank placeholder: no geometry, zero bounds, no bones,
    /// and blank clips of 1 second with no bone motion: a first one, and one more for each other name asked for.
    /// </summary>
    public sealed class ModelData
    {
        private readonly List<AnimationData> m_Clips = new List<AnimationData> { new AnimationData() };

        private ModelData() { }

        public ReadOnlyArrayCollection<AnimationData> Animations => new ReadOnlyArrayCollection<AnimationData>(m_Clips);

        /// <summary>Index of the named clip, added blank the first time the name is asked for.</summary>
        internal int ClipIndex(string name)
        {
            int index = m_Clips.FindIndex(clip => clip.Name == name);
            if (index < 0)
            {
                m_Clips.Add(new AnimationData { Name = name });
                index = m_Clips.Count - 1;
            }
            return index;
        }

        public GeometryBounds StaticBounds { get; }
        public SkeletonData Skeleton { get; } = new SkeletonData();
    }

    public sealed class SkeletonData
    {
        internal SkeletonData() { }

        public ReadOnlyArrayCollection<BoneData> BoneData { get; } = new ReadOnlyArrayCollection<BoneData>(Array.Empty<BoneData>());
    }

    public sealed class AnimationData
    {
        internal AnimationData() { }

        internal string Name { get; set; }
        internal float Duration { get; set; } = 1;
    }

    public class BoneData
    {
        internal BoneData() { }

        public string Name { get; internal set; }
        public int Index { get; internal set; }
        public int Parent { get; internal set; }
        public ReadOnlyArrayCollection<int> Children { get; internal set; }
    }

    public struct GeometryBounds
    {
        public GeometryBounds(Vector3 max, Vector3 min, float radius, Vector3 radiusCentre)
        {
            Maximum = max;
            Minimum = min;
            Radius = radius;
            RadiusCentre = radiusCentre;
        }

        public Vector3 Minimum { get; }
        public Vector3 Maximum { get; }
        public float Radius { get; }
        public Vector3 RadiusCentre { get; }
    }

    public struct MaterialData
    {
        public Texture2D Texture { get; }
    }

    public sealed class GeometryData
    {
        internal GeometryData() { }

        public void GetMaterial(out MaterialData material)
        {
            material = new MaterialData();
        }
    }

    public class ParticleSystemData
    {
        private ParticleSystemData() { }
    }

    /// <summary>Fires nothing: no particles exist here.</summary>
    public class ParticleSystemTrigger
    {
        internal ParticleSystemTrigger() { }

        public void FireTrigger(Vector3 position) { }
        public void FireTrigger(Vector3 position, float size) { }
        public void FireTrigger(ref Vector3 position, float size) { }
        public void FireTrigger(ref Vector3 position, int count, ref Vector3 velocity, int spread) { }
    }
}

namespace Xen.Ex.Graphics
{
    public interface IAnimationBoneModifier
    {
        bool PreProcessAnimation(Transform[] nonAnimatedBones, ModelData modelData, ReadOnlyArrayCollection<Transform> boneWorldSpaceIdentityTransforms, ReadOnlyArrayCollection<Transform> boneWorldSpaceIdentityInverseTransforms);
        bool ProcessBonesPreTransform(Transform[] boneSpaceTransforms, ModelData modelData, ReadOnlyArrayCollection<Transform> boneWorldSpaceTransforms, ReadOnlyArrayCollection<Transform> boneWorldSpaceInverseTransforms);
        void ProcessBonesPostTransform(Transform[] boneSpaceTransforms, ModelData modelData, ReadOnlyArrayCollection<Transform> boneWorldSpaceIdentityTransforms, ReadOnlyArrayCollection<Transform> boneWorldSpaceIdentityInverseTransforms);
    }

    public abstract class ModelInstanceShaderProvider
    {
        public abstract bool ProviderModifiesWorldMatrixInBeginDraw { get; }

        public virtual void BeginDraw(DrawState state) { }
        public virtual void BeginDraw(DrawState state, Transform[] animationBoneHierarchy, Vector4[] animationBoneHierarchyMatrix4x3) { }
        public virtual bool BeginGeometryShaderOverride(DrawState state, GeometryData geometry, MaterialLightCollection lights) => false;
    }

    /// <summary>A model placed in the world; it has no geometry to draw, so Draw only begins the shader override.</summary>
    public sealed class ModelInstance : IDraw
    {
        private AnimationController m_Controller;
        private ModelInstanceShaderProvider m_ShaderProvider;

        public ModelData ModelData { get; set; }

        /// <summary>The instance's one controller.</summary>
        public AnimationController GetAnimationController() => m_Controller ??= new AnimationController(this);

        public void SetShaderOverride(ModelInstanceShaderProvider provider)
        {
            m_ShaderProvider = provider;
        }

        public bool CullTest(ICuller culler) => ModelData == null || culler.TestBox(ModelData.StaticBounds.Minimum, ModelData.StaticBounds.Maximum);

        public void Draw(DrawState state)
        {
            m_ShaderProvider?.BeginDraw(state);
        }
    }

    /// <summary>
    /// Plays clips of its model's data. While a clip plays it is ticked by the update manager of the running application.
    /// </summary>
    public sealed class AnimationController : IUpdate
    {
        private readonly ModelInstance m_Model;
        private readonly List<AnimationInstance.Playback> m_Playing = new List<AnimationInstance.Playback>();
        private bool m_Registered;

        internal AnimationController(ModelInstance model)
        {
            m_Model = model;
        }

        public IAnimationBoneModifier AnimationBoneModifier { get; set; }

        /// <summary>Index of the named clip (every placeholder model has it), -1 when there is no model.</summary>
        public int AnimationIndex(string name) => m_Model.ModelData?.ClipIndex(name) ?? -1;

        public AnimationInstance PlayAnimation(int animationIndex) => Play(animationIndex, false);
        public AnimationInstance PlayLoopingAnimation(int animationIndex) => Play(animationIndex, true);

        private ReadOnlyArrayCollection<AnimationData> Clips => m_Model.ModelData?.Animations ?? default(ReadOnlyArrayCollection<AnimationData>);

        /// <summary>A clip the model doesn't have gives an instance that has already finished.</summary>
        private AnimationInstance Play(int index, bool looping)
        {
            ReadOnlyArrayCollection<AnimationData> clips = Clips;
            if (index < 0 || index >= clips.Length)
            {
                return new AnimationInstance(new AnimationInstance.Playback(null, false) { Finished = true });
            }
            AnimationInstance.Playback playback = new AnimationInstance.Playback(clips[index], looping);
            m_Playing.Add(playback);
            if (!m_Registered && UpdateManager.Current != null)
            {
                UpdateManager.Current.Add(this);
                m_Registered = true;
            }
            return new AnimationInstance(playback);
        }

        UpdateFrequency IUpdate.Update(UpdateState state)
        {
            m_Playing.RemoveAll(playback => !playback.Advance(state.DeltaTimeSeconds));
            if (m_Playing.Count == 0)
            {
                m_Registered = false;
                return UpdateFrequency.Terminate;
            }
            return UpdateFrequency.FullUpdate60hz;
        }
    }

    /// <summary>
    /// Handle to a playing clip; the default value is a finished, empty animation.
    /// </summary>
    public struct AnimationInstance : IEquatable<AnimationInstance>
    {
        internal sealed class Playback
        {
            public readonly AnimationData Data;
            public readonly bool Looping;
            public float Time;
            public float Speed = 1;
            public bool Finished;
            public bool LoopTransition = true;

            public Playback(AnimationData data, bool looping)
            {
                Data = data;
                Looping = looping;
            }

            /// <summary>Moves the time on; false once finished.</summary>
            public bool Advance(float seconds)
            {
                if (Finished)
                {
                    return false;
                }
                Time += seconds * Speed;
                if (Time >= Data.Duration)
                {
                    if (!Looping)
                    {
                        Time = Data.Duration;
                        Finished = true;
                        return false;
                    }
                    Time = Data.Duration > 0 ? Time % Data.Duration : 0;
                }
                return true;
            }
        }

        private readonly Playback m_Playback;

        internal AnimationInstance(Playback playback) { m_Playback = playback; }

        public float AnimationDuration => m_Playback?.Data?.Duration ?? 0;
        public bool AnimationFinished => m_Playback?.Finished ?? true;
        public string AnimationName => m_Playback?.Data?.Name;
        public bool Enabled => m_Playback != null && !m_Playback.Finished;
        public float Time => m_Playback?.Time ?? 0;

        public bool LoopTransitionEnabled
        {
            get { return m_Playback?.LoopTransition ?? false; }
            set { if (m_Playback != null) { m_Playback.LoopTransition = value; } }
        }

        public float PlaybackSpeed
        {
            get { return m_Playback?.Speed ?? 0; }
            set { if (m_Playback != null) { m_Playback.Speed = value; } }
        }

        public bool SeekAnimation(float animationTime)
        {
            if (m_Playback?.Data == null || m_Playback.Finished)
            {
                return false;
            }
            m_Playback.Time = Math.Clamp(animationTime, 0, m_Playback.Data.Duration);
            return true;
        }

        public bool StopAnimation()
        {
            if (m_Playback == null || m_Playback.Finished)
            {
                return false;
            }
            m_Playback.Finished = true;
            return true;
        }

        public static bool operator ==(AnimationInstance a, AnimationInstance b) => a.m_Playback == b.m_Playback;
        public static bool operator !=(AnimationInstance a, AnimationInstance b) => a.m_Playback != b.m_Playback;

        public bool Equals(AnimationInstance other) => m_Playback == other.m_Playback;
        public override bool Equals(object obj) => obj is AnimationInstance other && Equals(other);
        public override int GetHashCode() => m_Playback?.GetHashCode() ?? 0;
    }
}
