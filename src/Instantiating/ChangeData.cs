using UnityEngine;

namespace Instantiating
{
    /// <summary>
    /// Maps elapsed time and a starting value to the value at that time.
    /// </summary>
    public abstract class ChangeData<T>
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="time">Time.</param>
        /// <param name="startValue">Start value.</param>
        public abstract T GetValue(float time, T startValue);
    }
}
