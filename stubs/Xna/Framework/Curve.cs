// Stand-in for XNA Framework 3.1: Curve, CurveKey, CurveKeyCollection and CurveLoopType (real evaluation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public enum CurveLoopType
    {
        /// <summary>
        /// Constant is the only value here; XNA also defines Cycle, CycleOffset, Oscillate and
        /// Linear.
        /// </summary>
        Constant,
    }

    [Serializable]
    public class CurveKey : IEquatable<CurveKey>
    {
        internal float position;

        public CurveKey(float position, float value)
        {
            this.position = position;
            Value = value;
        }

        public float Position { get { return position; } }
        public float Value { get; set; }
        public float TangentIn { get; set; }
        public float TangentOut { get; set; }

        public bool Equals(CurveKey other)
        {
            return other != null && other.position == position && other.Value == Value && other.TangentIn == TangentIn
                && other.TangentOut == TangentOut;
        }
        public override bool Equals(object obj) { return Equals(obj as CurveKey); }
        public override int GetHashCode() { return position.GetHashCode() + Value.GetHashCode(); }
    }

    /// <summary>
    /// Keys kept sorted by position; a key added at a position already used goes after the keys there.
    /// </summary>
    [Serializable]
    public class CurveKeyCollection : ICollection<CurveKey>, IEnumerable<CurveKey>, IEnumerable
    {
        private List<CurveKey> keys = new List<CurveKey>();

        public CurveKey this[int index]
        {
            get { return keys[index]; }
            set
            {
                if (keys[index].Position == value.Position)
                {
                    keys[index] = value;
                }
                else
                {
                    keys.RemoveAt(index);
                    Add(value);
                }
            }
        }

        public int Count { get { return keys.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(CurveKey item)
        {
            int index = keys.Count;
            while (index > 0 && keys[index - 1].Position > item.Position)
            {
                index--;
            }
            keys.Insert(index, item);
        }
        public void Clear() { keys.Clear(); }
        public bool Contains(CurveKey item) { return keys.Contains(item); }
        public void CopyTo(CurveKey[] array, int arrayIndex) { keys.CopyTo(array, arrayIndex); }
        public bool Remove(CurveKey item) { return keys.Remove(item); }
        public IEnumerator<CurveKey> GetEnumerator() { return keys.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return keys.GetEnumerator(); }
    }

    [Serializable]
    public class Curve
    {
        private CurveKeyCollection keys = new CurveKeyCollection();

        /// <summary>
        /// Evaluate never reads PreLoop or PostLoop in this stub, so outside the keys it always
        /// gives the end key's value; XNA chooses the behaviour there from these settings.
        /// </summary>
        public CurveLoopType PreLoop { get; set; }
        public CurveLoopType PostLoop { get; set; }
        public CurveKeyCollection Keys { get { return keys; } }

        /// <summary>
        /// The value at a position: Hermite between keys (tangents per segment), the first or last key's value outside them.
        /// </summary>
        public float Evaluate(float position)
        {
            if (keys.Count == 0)
            {
                return 0f;
            }
            if (keys.Count == 1)
            {
                return keys[0].Value;
            }
            CurveKey first = keys[0];
            CurveKey last = keys[keys.Count - 1];
            if (position < first.Position)
            {
                return first.Value;
            }
            if (position > last.Position)
            {
                return last.Value;
            }
            return EvaluateSegment(position);
        }

        private float EvaluateSegment(float position)
        {
            int index = 0;
            while (index < keys.Count - 2 && keys[index + 1].Position < position)
            {
                index++;
            }
            CurveKey key0 = keys[index];
            CurveKey key1 = keys[index + 1];
            float span = key1.Position - key0.Position;
            if (span == 0f)
            {
                return key0.Value;
            }
            float t = MathHelper.Clamp((position - key0.Position) / span, 0f, 1f);
            return MathHelper.Hermite(key0.Value, key0.TangentOut, key1.Value, key1.TangentIn, t);
        }
    }
}
