// Stand-in for XNA Framework 3.1: models (placeholders have one bone, one mesh and one part with a BasicEffect) and vertex/index buffers.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class Model
    {
        /// <summary>
        /// A blank placeholder: bone "Root", mesh named after the asset, one part drawn with a BasicEffect.
        /// </summary>
        internal Model(GraphicsDevice graphicsDevice, string assetName)
        {
            ModelBone root = new ModelBone(0);
            ModelMesh mesh = new ModelMesh(assetName, root, new IndexBuffer(graphicsDevice, 12, BufferUsage.None, IndexElementSize.SixteenBits),
                                           new VertexBuffer(graphicsDevice, 96, BufferUsage.None));
            mesh.AddPart(new ModelMeshPart(new BasicEffect(graphicsDevice, null)));
            Bones = new ModelBoneCollection(new List<ModelBone> { root });
            Meshes = new ModelMeshCollection(new List<ModelMesh> { mesh });
        }

        public ModelBoneCollection Bones { get; private set; }

        public ModelMeshCollection Meshes { get; private set; }

        /// <summary>
        /// The transforms are combined as XNA does, but a null or too-short array fails with the
        /// runtime's own exceptions rather than XNA's argument checks.
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < Bones.Count; i++)
            {
                ModelBone bone = Bones[i];
                destinationBoneTransforms[i] = bone.Parent == null ? bone.Transform : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }
    }

    public sealed class ModelBone
    {
        internal ModelBone(int index)
        {
            Index = index;
            Transform = Matrix.Identity;
        }

        public int Index { get; private set; }

        public ModelBone Parent { get; private set; }

        public Matrix Transform { get; set; }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> list)
            : base(list)
        {
        }
    }

    public sealed class ModelMesh
    {
        readonly List<ModelMeshPart> parts = new List<ModelMeshPart>();
        readonly List<Effect> effects = new List<Effect>();

        internal ModelMesh(string name, ModelBone parentBone, IndexBuffer indexBuffer, VertexBuffer vertexBuffer)
        {
            Name = name;
            ParentBone = parentBone;
            IndexBuffer = indexBuffer;
            VertexBuffer = vertexBuffer;
            MeshParts = new ModelMeshPartCollection(parts);
            Effects = new ModelEffectCollection(effects);
            // The sphere is fixed here at the origin with radius 1. XNA computes it from the
            // mesh's vertices when the model is built.
            BoundingSphere = new BoundingSphere { Center = Vector3.Zero, Radius = 1.0f };
        }

        internal void AddPart(ModelMeshPart part)
        {
            part.Mesh = this;
            parts.Add(part);
            UpdateEffects();
        }

        /// <summary>
        /// Effects lists each part's effect once, as XNA does; kept in step when a part's effect is set.
        /// </summary>
        internal void UpdateEffects()
        {
            effects.Clear();
            foreach (ModelMeshPart part in parts)
                if (part.Effect != null && !effects.Contains(part.Effect))
                    effects.Add(part.Effect);
        }

        public string Name { get; private set; }

        public ModelBone ParentBone { get; private set; }

        public BoundingSphere BoundingSphere { get; private set; }

        public ModelEffectCollection Effects { get; private set; }

        public ModelMeshPartCollection MeshParts { get; private set; }

        public IndexBuffer IndexBuffer { get; private set; }

        public VertexBuffer VertexBuffer { get; private set; }

        /// <summary>
        /// Both Draw overloads draw nothing here. XNA draws every part with its effect.
        /// </summary>
        public void Draw()
        {
        }

        public void Draw(SaveStateMode saveStateMode)
        {
        }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list)
            : base(list)
        {
        }
    }

    public sealed class ModelMeshPart
    {
        Effect effect;

        internal ModelMeshPart(Effect effect)
        {
            this.effect = effect;
        }

        internal ModelMesh Mesh { get; set; }

        public Effect Effect
        {
            get { return effect; }
            set
            {
                effect = value;
                if (Mesh != null)
                    Mesh.UpdateEffects();
            }
        }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> list)
            : base(list)
        {
        }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> list)
            : base(list)
        {
        }
    }

    #region Buffers
    public class VertexBuffer : GraphicsResource
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
        {
            SizeInBytes = sizeInBytes;
        }

        public int SizeInBytes { get; private set; }

        /// <summary>
        /// Keeps none of the data here. XNA copies it into the buffer for drawing.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
        }
    }

    public class IndexBuffer : GraphicsResource
    {
        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize)
        {
            SizeInBytes = sizeInBytes;
        }

        public int SizeInBytes { get; private set; }
    }
    #endregion
}
