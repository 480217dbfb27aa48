#region Using Statements
#endregion

namespace AvatarKarateMenu
{
    #region Rolling Average
    /// <summary>
    /// Keeps a running average over a fixed number of the most recent samples.
    /// </summary>
    class RollingAverage
    {
        #region Fields
        float[] sampleValues;
        int sampleCount;

        float valueSum;
        int currentPosition;
        #endregion
        #region Properites
        /// <summary>
        /// The average of the samples added so far.
        /// </summary>
        public float AverageValue
        {
            get
            {
                // Before any sample is added, this returns 0 instead of dividing by zero.
                if (sampleCount == 0)
                {
                    return 0;
                }

                // While the buffer is filling, this divides by the samples added so far, not by
                // the buffer size.
                return valueSum / sampleCount;
            }
        }
        #endregion
        #region Rolling Average Method
        /// <summary>
        /// Creates a rolling average over the given number of samples.
        /// </summary>
        /// <param name="sampleCount">The number of samples kept</param>
        public RollingAverage(int sampleCount)
        {
            // The argument must be at least 1, or AddValue indexes an empty array. The field of
            // the same name starts at 0 and counts up as samples arrive.
            sampleValues = new float[sampleCount];
        }
        #endregion
        #region Add Values Method
        /// <summary>
        /// Adds a new sample, replacing the oldest one.
        /// </summary>
        /// <param name="newValue">The sample value to add</param>
        public void AddValue(float newValue)
        {
            // Removes the sample about to be overwritten. Slots start at 0, so the first pass
            // removes nothing.
            valueSum -= sampleValues[currentPosition];
            valueSum += newValue;

            sampleValues[currentPosition] = newValue;

            ++currentPosition;

            // The count grows to the buffer length on the first pass and then stays there.
            if (currentPosition > sampleCount)
            {
                sampleCount = currentPosition;
            }

            if (currentPosition >= sampleValues.Length)
            {
                currentPosition = 0;
                // On each wrap, the sum is rebuilt from the stored samples so float drift from
                // repeated add and subtract does not build up.
                valueSum = 0;

                foreach (float value in sampleValues)
                {
                    valueSum += value;
                }
            }
        }
        #endregion
    }
    #endregion
}
