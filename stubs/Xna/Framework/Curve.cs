// Stand-in for XNA Framework 3.1: Curve, CurveKey, CurveKeyCollection and their enums (real evaluation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public enum CurveLoopType
    {
        Constant,
        Cycle,
        CycleOffset,
        Oscillate,
        Linear,
    }

    public enum CurveContinuity
    {
        Smooth,
        Step,
    }

    [Serializable]
    public class CurveKey : IEquatable<CurveKey>, IComparable<CurveKey>
    {
        internal float position;

        public CurveKey(float position, float value) : this(position, value, 0f, 0f, CurveContinuity.Smooth) { }
        public CurveKey(float position, float value, float tangentIn, float tangentOut, CurveContinuity continuity)
        {
            this.position = position;
            Value = value;
            TangentIn = tangentIn;
            TangentOut = tangentOut;
            Continuity = continuity;
        }

        public float Position { get { return position; } }
        public float Value { get; set; }
        public float TangentIn { get; set; }
        public float TangentOut { get; set; }
        public CurveContinuity Continuity { get; set; }

        public int CompareTo(CurveKey other) { return position.CompareTo(other.position); }
        public bool Equals(CurveKey other)
        {
            return other != null && other.position == position && other.Value == Value && other.TangentIn == TangentIn
                && other.TangentOut == TangentOut && other.Continuity == Continuity;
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
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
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
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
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

        public CurveLoopType PreLoop { get; set; }
        public CurveLoopType PostLoop { get; set; }
        public CurveKeyCollection Keys { get { return keys; } }

        /// <summary>
        /// The value at a position: Hermite between keys (tangents per segment), the loop types outside them.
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
            float length = last.Position - first.Position;
            float offset = 0f;
            if (position < first.Position || position > last.Position)
            {
                bool before = position < first.Position;
                CurveLoopType loop = before ? PreLoop : PostLoop;
                int cycle = GetNumberOfCycle(position, first.Position, length);
                switch (loop)
                {
                    case CurveLoopType.Constant:
                        return before ? first.Value : last.Value;
                    case CurveLoopType.Linear:
                        return before ? first.Value - first.TangentIn * (first.Position - position) : last.Value + last.TangentOut * (position - last.Position);
                    case CurveLoopType.Cycle:
                        position -= cycle * length;
                        break;
                    case CurveLoopType.CycleOffset:
                        position -= cycle * length;
                        offset = cycle * (last.Value - first.Value);
                        break;
                    case CurveLoopType.Oscillate:
                        position -= cycle * length;
                        if (cycle % 2 != 0)
                        {
                            position = first.Position + last.Position - position;
                        }
                        break;
                }
            }
            return EvaluateSegment(position) + offset;
        }

        private static int GetNumberOfCycle(float position, float start, float length)
        {
            if (length == 0f)
            {
                return 0;
            }
            float cycle = (position - start) / length;
            if (cycle < 0f)
            {
                cycle -= 1f;
            }
            return (int)cycle;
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
            if (key0.Continuity == CurveContinuity.Step)
            {
                return t >= 1f ? key1.Value : key0.Value;
            }
            return MathHelper.Hermite(key0.Value, key0.TangentOut, key1.Value, key1.TangentIn, t);
        }
    }
}
