using System;

namespace StudyPlanner.Utils
{
    /// <summary> Defines the <see cref="IInfiniteScrollLoading" /> interface. </summary>
    public interface IInfiniteScrollLoading
    {
        /// <summary>
        /// Gets a value indicating whether IsLoadingMore.
        /// </summary>
        bool IsLoadingMore { get; }

        /// <summary> Defines the LoadingMore event. </summary>
        event EventHandler<LoadingMoreEventArgs> LoadingMore;
    }
}
