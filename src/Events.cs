/*
 * Gives fixed string names to app events: update prompts and progress, home page clicks, manual or
 * imported subject adding, import progress, refresh, plan generator start and finish, opening a
 * store, autodetection on the subject page, notification taps and calendar selection. Sender and
 * listener must both use the same field, because a retyped string that differs by one letter would
 * not match.
 */
namespace StudyPlanner
{
    public class Events
    {

        /// <summary>
        /// Each value is distinct, so no two events can be mistaken for one another.
        /// </summary>
        public static readonly string UPDATE_PROMPT_USER_DECISION = "updatePromptUserDecision";
        public static readonly string PROMPT_USER_FOR_UPDATE = "promptUserForUpdate";
        public static readonly string UPDATE_COMPLETE = "updateComplete";
        public static readonly string UPDATE_STARTED = "updateStarted";
        public static readonly string UPDATE_ERROR = "updateError";

        public static readonly string HOME_PAGE_SUBJECTS_CLICK = "homePageSubjectsClick";
        public static readonly string HOME_PAGE_PRIORITY_CLICK = "homePagePriorityClick";
        /// <summary>
        /// The string value is spelled differently from the field name, so match it through the
        /// field and do not retype it.
        /// </summary>
        public static readonly string HOME_PAGE_AVAILABILITY_CLICK = "homePageAvailabiltyClick";

        public static readonly string ADD_SUBJECTS_IMPORT = "addImported";
        public static readonly string ADD_SUBJECTS_MANUAL = "addManual";

        public static readonly string IMPORT_STARTED = "importStarted";
        public static readonly string IMPORT_COMPLETED = "importCompleted";
        public static readonly string IMPORT_ERROR = "importError";

        public static readonly string REFRESH = "refresh";

        public static readonly string GENERATOR_STARTED = "generatorStarted";
        public static readonly string GENERATOR_FINISHED = "generatorFinished";

        public static readonly string OPEN_MY_EXAMS_STORE = "openMyExamStore";

        /// <summary>
        /// This value also differs from its field name.
        /// </summary>
        public static readonly string AUTODETECT_MY_EXAMS_ON_SUBJECT_PAGE = "autoSetectOnSubject";

        public static readonly string NOTIFICATION_TAP = "notificationTap";

        public static readonly string SELECT_CALENDAR = "selectCalendar";
    }
}
