using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace StudyPlanner.Utils
{
    /// <summary> The meta file ELNORIO publishes beside its exam timetable; its version changes when exams are re-scheduled. </summary>
    public class ELNORIOMetaFile
    {
        /// <summary> The address of the meta file; the environment variable ELNORIO_META_FILE_URL overrides it. </summary>
        static readonly string MetaFileUrl = "https://www.elnorio.org.uk/elnorio/mystudyplan.meta";

        /// <summary> The version string returned when the meta file cannot be read. </summary>
        public const string UnknownVersion = "-1:-1";

        /// <summary>
        /// One client is shared by every instance and reused across calls.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Reads the version string of the remote meta file.
        /// </summary>
        /// <returns> The version string, or "-1:-1" when the meta file cannot be read. </returns>
        public async Task<string> getRemoteVersionStr()
        {
            // The variable is read on each call, so a change takes effect on the next read.
            string url = Environment.GetEnvironmentVariable("ELNORIO_META_FILE_URL") ?? MetaFileUrl;
            try
            {
                // Trimming removes a trailing line break, so the version string compares as
                // published.
                return (await client.GetStringAsync(url)).Trim();
            }
            catch (Exception)
            {
                // Network errors and unsuccessful statuses both end up here and give the same
                // value.
                return UnknownVersion;
            }
        }
    }
}
