// Stand-in for XNA Framework 3.1: effects whose every parameter and technique name resolves and keeps its value; BasicEffect.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect : GraphicsResource
    {
        #region Fields
        EffectParameterCollection parameters = new EffectParameterCollection();
        EffectTechniqueCollection techniques = new EffectTechniqueCollection();
        EffectTechnique currentTechnique;
        #endregion

        /// <summary>
        /// A blank placeholder named after its asset.
        /// </summary>
        internal Effect(GraphicsDevice graphicsDevice, string assetName)
        {
            Name = assetName;
        }

        #region Properties
        public EffectParameterCollection Parameters
        {
            get { return parameters; }
        }

        public EffectTechniqueCollection Techniques
        {
            get { return techniques; }
        }

        /// <summary>
        /// The first technique until one is set.
        /// </summary>
        public EffectTechnique CurrentTechnique
        {
            get { return currentTechnique ?? (currentTechnique = techniques[0]); }
            set { currentTechnique = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// This does nothing here; XNA's Begin prepares the device for the effect's passes.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }

        /// <summary>
        /// A copy with the same parameter values and techniques; its current technique has the same name.
        /// </summary>
        public virtual Effect Clone(GraphicsDevice device)
        {
            Effect clone = (Effect)MemberwiseClone();
            clone.parameters = parameters.Copy();
            clone.techniques = techniques.Copy();
            clone.currentTechnique = currentTechnique == null ? null : clone.techniques[currentTechnique.Name];
            return clone;
        }
        #endregion
    }

    public class EffectPool
    {
    }

    public sealed class EffectParameter
    {
        /// <summary>
        /// Array parameters of the Bloom/Gaussian blur shaders (names starting with "Sample") have this many elements.
        /// </summary>
        internal const int SampleArrayLength = 15;

        internal EffectParameter(string name, int elementCount)
        {
            Name = name;
            Elements = new EffectParameterCollection();
            // Elements are separate parameters here, so setting one leaves the array parameter's
            // Value unchanged, whereas XNA elements write into the array.
            for (int i = 0; i < elementCount; i++)
                Elements.Add(new EffectParameter(name + "[" + i + "]", 0));
        }

        public string Name { get; private set; }

        public EffectParameterCollection Elements { get; private set; }

        /// <summary>
        /// The last value set.
        /// </summary>
        internal object Value { get; private set; }

        #region SetValue
        /// <summary>
        /// Any of these types is stored on any parameter; XNA throws InvalidCastException when the
        /// type does not match the declared one.
        /// </summary>
        public void SetValue(bool value) { Value = value; }
        public void SetValue(int value) { Value = value; }
        public void SetValue(float value) { Value = value; }
        public void SetValue(float[] value) { Value = value; }
        public void SetValue(Matrix value) { Value = value; }
        public void SetValue(Texture value) { Value = value; }
        public void SetValue(Vector2[] value) { Value = value; }
        public void SetValue(Vector3 value) { Value = value; }
        #endregion

        internal EffectParameter Copy()
        {
            EffectParameter copy = new EffectParameter(Name, 0);
            copy.Elements = Elements.Copy();
            copy.Value = Value is Array ? ((Array)Value).Clone() : Value;
            return copy;
        }
    }

    /// <summary>
    /// Every name resolves: an unknown name adds a parameter.
    /// </summary>
    public sealed class EffectParameterCollection : IEnumerable<EffectParameter>
    {
        readonly List<EffectParameter> parameters = new List<EffectParameter>();

        internal EffectParameterCollection()
        {
        }

        /// <summary>
        /// The count starts at 0 and grows with each new name looked up, whereas in XNA it is the
        /// shader's declared parameter count.
        /// </summary>
        public int Count
        {
            get { lock (parameters) return parameters.Count; }
        }

        public EffectParameter this[string name]
        {
            get
            {
                lock (parameters)
                {
                    EffectParameter parameter = parameters.Find(p => p.Name == name);
                    if (parameter == null)
                    {
                        // XNA returns null for a name the shader does not declare. Names starting
                        // with "Sample" get 15 elements here, so "SampleWeights" yields
                        // SampleWeights[0] to SampleWeights[14].
                        parameter = new EffectParameter(name, name.StartsWith("Sample") ? EffectParameter.SampleArrayLength : 0);
                        parameters.Add(parameter);
                    }
                    return parameter;
                }
            }
        }

        internal void Add(EffectParameter parameter)
        {
            parameters.Add(parameter);
        }

        internal EffectParameterCollection Copy()
        {
            EffectParameterCollection copy = new EffectParameterCollection();
            lock (parameters)
                foreach (EffectParameter parameter in parameters)
                    copy.parameters.Add(parameter.Copy());
            return copy;
        }

        public IEnumerator<EffectParameter> GetEnumerator()
        {
            lock (parameters)
                return new List<EffectParameter>(parameters).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class EffectTechnique
    {
        internal EffectTechnique(string name)
        {
            Name = name;
            Passes = new EffectPassCollection();
        }

        public string Name { get; private set; }

        /// <summary>
        /// One pass.
        /// </summary>
        public EffectPassCollection Passes { get; private set; }
    }

    /// <summary>
    /// Every name resolves: an unknown name adds a technique; index 0 always exists.
    /// </summary>
    public sealed class EffectTechniqueCollection : IEnumerable<EffectTechnique>
    {
        readonly List<EffectTechnique> techniques = new List<EffectTechnique>();

        internal EffectTechniqueCollection()
        {
            techniques.Add(new EffectTechnique("Technique1"));
        }

        public EffectTechnique this[int index]
        {
            get { lock (techniques) return techniques[index]; }
        }

        public EffectTechnique this[string name]
        {
            get
            {
                lock (techniques)
                {
                    EffectTechnique technique = techniques.Find(t => t.Name == name);
                    // XNA returns null for an unknown technique name.
                    if (technique == null)
                    {
                        technique = new EffectTechnique(name);
                        techniques.Add(technique);
                    }
                    return technique;
                }
            }
        }

        internal EffectTechniqueCollection Copy()
        {
            EffectTechniqueCollection copy = new EffectTechniqueCollection();
            copy.techniques.Clear();
            lock (techniques)
                foreach (EffectTechnique technique in techniques)
                    copy.techniques.Add(new EffectTechnique(technique.Name));
            return copy;
        }

        public IEnumerator<EffectTechnique> GetEnumerator()
        {
            lock (techniques)
                return new List<EffectTechnique>(techniques).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class EffectPass
    {
        internal EffectPass()
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public sealed class EffectPassCollection : IEnumerable<EffectPass>
    {
        readonly List<EffectPass> passes = new List<EffectPass> { new EffectPass() };

        internal EffectPassCollection()
        {
        }

        public int Count
        {
            get { return passes.Count; }
        }

        public EffectPass this[int index]
        {
            get { return passes[index]; }
        }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return passes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Keeps the values set through its properties.
    /// </summary>
    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device, null)
        {
        }

        /// <summary>
        /// These values live only in the properties, so Parameters["World"] creates a separate,
        /// empty parameter; XNA's BasicEffect backs them with effect parameters.
        /// </summary>
        public Matrix World { get; set; } = Matrix.Identity;
        public Matrix View { get; set; } = Matrix.Identity;
        public Matrix Projection { get; set; } = Matrix.Identity;
        public Texture2D Texture { get; set; }
        public bool TextureEnabled { get; set; }
        public bool LightingEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        public Vector3 DiffuseColor { get; set; } = Vector3.One;
        public float Alpha { get; set; } = 1.0f;

        public void EnableDefaultLighting()
        {
            // Only the flag is set here; XNA's EnableDefaultLighting also sets up three
            // directional lights and the ambient light colour.
            LightingEnabled = true;
        }
    }
}
