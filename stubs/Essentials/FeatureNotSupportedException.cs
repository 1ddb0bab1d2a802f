// Stands in for Microsoft.Maui.Essentials' FeatureNotSupportedException.
namespace Microsoft.Maui.ApplicationModel
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        /// <summary>
        /// MAUI also offers parameterless and inner-exception constructors.
        /// </summary>
        public FeatureNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
