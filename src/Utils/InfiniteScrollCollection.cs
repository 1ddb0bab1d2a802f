using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;

namespace StudyPlanner.Utils
{
    /// <summary> A collection that loads its next page when the list asks for more. </summary>
    /// <typeparam name="T"> The item type. </typeparam>
    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader, IInfiniteScrollLoading
    {
        /// <summary>
        /// Backing field for IsLoadingMore; only LoadMoreAsync changes it.
        /// </summary>
        bool isLoadingMore;

        /// <summary>
        /// Gets or sets the function that loads the next page.
        /// </summary>
        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }

        /// <summary>
        /// Gets or sets the function that tells whether there is a next page.
        /// </summary>
        public Func<bool> OnCanLoadMore { get; set; }

        /// <summary>
        /// Gets a value indicating whether more items can be loaded.
        /// </summary>
        public bool CanLoadMore => OnCanLoadMore?.Invoke() ?? true;

        /// <summary>
        /// Gets a value indicating whether more items are being loaded.
        /// </summary>
        public bool IsLoadingMore
        {
            get => isLoadingMore;
            private set
            {
                // Events fire only on a real change, so setting the same value twice raises
                // nothing.
                if (isLoadingMore != value)
                {
                    isLoadingMore = value;
                    // Bindings are notified first, then LoadingMore subscribers.
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLoadingMore)));
                    LoadingMore?.Invoke(this, new LoadingMoreEventArgs(isLoadingMore));
                }
            }
        }

        /// <summary> Raised when loading starts and when it ends. </summary>
        public event EventHandler<LoadingMoreEventArgs> LoadingMore;

        /// <summary> Adds the items at the end of the collection. </summary>
        /// <param name="items"> The items. </param>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                // Each Add raises its own CollectionChanged, one per item.
                Add(item);
            }
        }

        /// <summary> Loads the next page and adds it. </summary>
        public async Task LoadMoreAsync()
        {
            try
            {
                // The flag is set inside the try, so the finally clears it even when OnLoadMore
                // throws or is null. The exception still reaches the caller.
                IsLoadingMore = true;
                IEnumerable<T> result = await OnLoadMore();
                // A null page counts as empty.
                if (result != null)
                {
                    AddRange(result);
                }
            }
            finally
            {
                IsLoadingMore = false;
            }
        }
    }
}
