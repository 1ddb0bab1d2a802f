/*
 * Contract for sending a named event with no parameters, one name-value parameter, or a dictionary
 * of them.
 */
using System.Collections.Generic;
using StudyPlanner.Models;

namespace StudyPlanner
{
    public interface IFirebaseEventTracker
    {
        void SendEvent(string eventId);
        void SendEvent(string eventId, string paramName, string value);
        void SendEvent(string eventId, IDictionary<string, string> parameters);
    }
}
