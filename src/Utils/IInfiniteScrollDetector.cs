namespace StudyPlanner.Utils
{
    /// <summary> The detector interface. </summary>
    public interface IInfiniteScrollDetector
    {
        /// <summary>
        /// The ShouldLoadMore.
        /// </summary>
        /// <param name="currentItem"> The currentItem <see cref="object"/>. </param>
        /// <returns> The <see cref="bool"/>. </returns>
        bool ShouldLoadMore(object currentItem);
    }
}
