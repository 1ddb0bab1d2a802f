using System;

namespace StudyPlanner.Utils
{
    /// <summary> Defines the <see cref="LoadingMoreEventArgs" />. </summary>
    public class LoadingMoreEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingMoreEventArgs"/> class.
        /// </summary>
        /// <param name="isLoadingMore"> Whether more items are being loaded. </param>
        public LoadingMoreEventArgs(bool isLoadingMore)
        {
            // The state is fixed when the args are made: true when loading starts, false when it
            // ends.
            IsLoadingMore = isLoadingMore;
        }

        /// <summary>
        /// Gets a value indicating whether more items are being loaded.
        /// </summary>
        public bool IsLoadingMore { get; }
    }
}
