/*
 * Service contracts. IDataStore is generic asynchronous add, update, delete and fetch keyed by a
 * string id. It sits alongside an event tracker and a subject importer whose members match the
 * StudyPlanner namespace interfaces.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using StudyPlanner.Models;

namespace StudyPlanner.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }

    public interface IEventTracker
    {
        void SendEvent(string eventId);
        void SendEvent(string eventId, string paramName, string value);
        void SendEvent(string eventId, IDictionary<string, string> parameters);
    }

    public interface ISubjectImporter
    {
        string Test();
        bool IsMyExamsInstalledAndReady();
        void ImportFromMyExams();

    }
}
