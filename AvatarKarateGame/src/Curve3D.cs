/*
 * Records a 3D path as three XNA Curves, one per axis, each pre-filled with 1000 keys spaced 20
 * time units apart, so key n sits at time 20n. The add methods write values into the next key in
 * order. SetAllTangents smooths the keys written so far, and GetPointOnCurve samples all three
 * curves at one time. Once full, the next add resets the count instead of storing the point.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarKarateGame
{
    using System;

    class Curve3D
    {
        const int curveAmount = 1000;
        Curve[] curve;
        /// <summary>
        /// Count of keys written so far, which is also the index of the next one. Keys at or past
        /// it keep whatever values they last held.
        /// </summary>
        int curveIndex;
        Vector3 point = Vector3.Zero;

        public Curve3D()
        {
            curve = new Curve[3];
            for (int i = 0; i < curve.Length; ++i)
            {
                curve[i] = new Curve();
                // Constant looping holds the first key's value before time 0 and the last key's
                // value after time 19980.
                curve[i].PreLoop = CurveLoopType.Constant;
                curve[i].PostLoop = CurveLoopType.Constant;

                float curvePosition = 0;
                for (int j = 0; j < curveAmount; ++j)
                {
                    curve[i].Keys.Add(new CurveKey(curvePosition, 0));
                    curvePosition += 20f;
                }
            }
        }

        public void SetAllTangents()
        {
            int previousCurveKey = 0;
            int currentCurveKey = 0;
            int nextCurveKey = 0;

            // The neighbours are clamped to the written range, so the first key is its own
            // previous and the last key is its own next.
            for (currentCurveKey = 0; currentCurveKey < curveIndex; ++currentCurveKey)
            {
                previousCurveKey = currentCurveKey - 1;
                if (previousCurveKey < 0)
                {
                    previousCurveKey = currentCurveKey;
                }

                nextCurveKey = currentCurveKey + 1;
                if (nextCurveKey == curveIndex)
                {
                    nextCurveKey = currentCurveKey;
                }

                for (int i = 0; i < curve.Length; ++i)
                {
                    var prev = curve[i].Keys[previousCurveKey];
                    var next = curve[i].Keys[nextCurveKey];
                    var curr = curve[i].Keys[currentCurveKey];
                    SetCurveKeyTangent(ref prev, ref curr, ref next);
                    curve[i].Keys[currentCurveKey] = curr;
                }
            }
        }

        private static void SetCurveKeyTangent(ref CurveKey previousCurveKey, ref CurveKey currentCurveKey, ref CurveKey nextCurveKey)
        {
            // Keys at 20, 40, 60 holding 1, 5, 9 give dx 40 and dy 8, so both tangents are 8 × 20
            // / 40 = 4. At a clamped end one span is zero, so that tangent is 0. A lone key has
            // prev = next, making dy 0, and the zero branch avoids dividing by dx = 0.
            float dx = nextCurveKey.Position - previousCurveKey.Position;
            float dy = nextCurveKey.Value - previousCurveKey.Value;

            if (Math.Abs(dy) < float.Epsilon)
            {
                currentCurveKey.TangentIn = 0;
                currentCurveKey.TangentOut = 0;
            }
            else
            {
                currentCurveKey.TangentIn = dy * ((currentCurveKey.Position - previousCurveKey.Position) / dx);
                currentCurveKey.TangentOut = dy * ((nextCurveKey.Position - currentCurveKey.Position) / dx);
            }
        }

        /// <summary>
        /// Same calculation as the ref overload, taking the keys as plain parameters.
        /// </summary>
        private static void SetCurveKeyTangent(CurveKey previousCurveKey, CurveKey currentCurveKey, CurveKey nextCurveKey)
        {
            float dx = nextCurveKey.Position - previousCurveKey.Position;
            float dy = nextCurveKey.Value - previousCurveKey.Value;

            if (Math.Abs(dy) < float.Epsilon)
            {
                currentCurveKey.TangentIn = 0;
                currentCurveKey.TangentOut = 0;
            }
            else
            {
                currentCurveKey.TangentIn = dy * ((currentCurveKey.Position - previousCurveKey.Position) / dx);
                currentCurveKey.TangentOut = dy * ((nextCurveKey.Position - currentCurveKey.Position) / dx);
            }
        }


        public Vector3 GetPointOnCurve(float time)
        {
            // Times between keys are interpolated from key values and tangents. All 1000 keys take
            // part, including those past the written count.
            point.X = curve[0].Evaluate(time);
            point.Y = curve[1].Evaluate(time);
            point.Z = curve[2].Evaluate(time);

            return point;
        }

        public void AddPoint(Vector3 point)
        {
            // At 1000 keys this call drops the point and resets the count, so the next call writes
            // key 0.
            if (curveIndex < curveAmount)
            {
                curve[0].Keys[curveIndex].Value = point.X;
                curve[1].Keys[curveIndex].Value = point.Y;
                curve[2].Keys[curveIndex].Value = point.Z;

                curveIndex++;
            }
            else
            {
                RemoveAllPoints();
            }
        }

        public void AddPointAndSetTangent(Vector3 point)
        {
            if (curveIndex < curveAmount)
            {
                curve[0].Keys[curveIndex].Value = point.X;
                curve[1].Keys[curveIndex].Value = point.Y;
                curve[2].Keys[curveIndex].Value = point.Z;

                // From the fourth point on, the key before the new one gets tangents from its two
                // neighbours, the new key being its successor.
                if (curveIndex > 2 && curveIndex < curveAmount)
                {
                    for (int i = 0; i < curve.Length; ++i)
                    {
                        SetCurveKeyTangent(curve[i].Keys[curveIndex - 2], curve[i].Keys[curveIndex - 1], curve[i].Keys[curveIndex]);
                    }
                }
                curveIndex++;
            }
            else
            {
                RemoveAllPoints();
            }
        }

        public void RemoveAllPoints()
        {
            // Only the count resets; old key values stay until overwritten.
            curveIndex = 0;
        }
    }
}
