using System.Threading.Tasks;

namespace StudyPlanner.Utils
{
    /// <summary> The loader interface. </summary>
    public interface IInfiniteScrollLoader
    {
        /// <summary>
        /// Gets a value indicating whether more items can be loaded.
        /// </summary>
        bool CanLoadMore { get; }

        /// <summary> Loads more items. </summary>
        Task LoadMoreAsync();
    }
}
