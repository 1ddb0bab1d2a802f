using System;

namespace StudyPlanner.Utils
{
    /// <summary> Ignores repeated calls (e.g. double taps) within an interval. </summary>
    public class DebounceHandler
    {
        /// <summary>
        /// MinValue makes the first call always accepted.
        /// </summary>
        DateTime lastCall = DateTime.MinValue;

        /// <summary>
        /// Records a call.
        /// </summary>
        /// <param name="milliseconds"> The interval in which a further call is ignored. </param>
        /// <returns> true when the call came within the interval of the last accepted call and must be ignored. </returns>
        public bool Debounce(int milliseconds)
        {
            // UTC time, so a change of local time zone or clock offset does not affect the
            // interval.
            DateTime now = DateTime.UtcNow;
            if ((now - lastCall).TotalMilliseconds < milliseconds)
            {
                return true;
            }

            lastCall = now;
            return false;
        }
    }
}
