using System;

namespace StudyPlanner.Utils
{
    /// <summary>An attribute used to protect the type and its member used by reflection from being removed by linker.</summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    [Preserve(AllMembers = true)]
    public sealed class PreserveAttribute : System.Attribute
    {
        /// <summary>Whether all members of the type need to be preserved.</summary>
        public bool AllMembers;

        /// <summary>Whether the attribute should be applied conditionally if the type is included.</summary>
        public bool Conditional;
    }
}
