using System;
using UnityEngine;

namespace UiParticles
{
    internal static class SetPropertyUtility
    {
        public static bool SetColor(ref Color currentValue, Color newValue)
        {
            // Channels are compared exactly, so even a tiny float difference counts as a change.
            if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
            {
                return false;
            }

            currentValue = newValue;
            return true;
        }

        /// <summary>
        /// Method to set a struct such as a Vector2 or a Vector3
        /// </summary>
        /// <typeparam name="T">Class to set</typeparam>
        /// <param name="currentValue">Current value by reference</param>
        /// <param name="newValue">New value to set</param>
        /// <returns>Return if the value changed</returns>
        public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
        {
            // Returns true only when the value was replaced, so callers can skip work for
            // unchanged values.
            if (currentValue.Equals(newValue))
            {
                return false;
            }

            currentValue = newValue;
            return true;
        }

        /// <summary>
        /// Method to set a class
        /// </summary>
        /// <typeparam name="T">Class to set</typeparam>
        /// <param name="currentValue">Current value by reference</param>
        /// <param name="newValue">New value to set</param>
        /// <returns>Return if the value changed</returns>
        public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
        {
            // Two nulls count as equal, and null becoming non-null counts as a change. The current
            // value's Equals decides otherwise.
            if (currentValue == null && newValue == null || (currentValue != null && currentValue.Equals(newValue)))
            {
                return false;
            }

            currentValue = newValue;
            return true;
        }
    }
}
