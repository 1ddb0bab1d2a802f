/*
 * Holds shared read-only settings for the study planner: session length and study-time limits, a
 * flag, links to two app stores and a portal page, short key strings, and title and content text
 * pairs for states such as no subjects, no availability, no schedule, no priorities and plan
 * building.
 */
namespace StudyPlanner
{
    public class Constants
    {
        /// <summary>
        /// Minutes per study session; these are static readonly fields rather than const, so other
        /// assemblies read the current value at run time instead of having it copied in when they
        /// compile.
        /// </summary>
        public static readonly int SessionLengthMins = 15;
        /// <summary>
        /// The upper limit is in hours and the lower one in minutes, so convert before comparing: 6
        /// hours is 360 minutes, against a 30 minute minimum.
        /// </summary>
        public static readonly int MaxSelectableStudyHours = 6;
        public static readonly int MinSelectableStudyMins = 30;
        public static readonly bool usePreferredSessionLength = true;
        /// <summary>
        /// External links kept as plain strings; any code that opens these links reads them from
        /// here.
        /// </summary>
        public static readonly string AppleStoreUrl = "https://apps.apple.com/gb/app/my-exams/id360752078";
        public static readonly string PlayStoreUrl = "https://play.google.com/store/apps/details?id=com.selvofen.elnorio.myexams&hl=en_GB";
        public static readonly string MyElnorioUrl = "https://www.candidate-portal.example";

        /// <summary>
        /// The stored key text differs from the field names in case and spelling, so search for the
        /// string value when tracing where a key is read or written.
        /// </summary>
        public static readonly string PLAN_HASH = "planHash";
        public static readonly string DETECTED_MYEXAMS = "detectedMyExams";
        public static readonly string NOT_DETECTED_MYEXAMS = "notDetectedMyExams";
        public static readonly string PP_ACCEPTED = "ppaccepted";
        public static readonly string STEP1_HELP = "step1Help";
        public static readonly string STEP2_HELP = "step2Help";
        public static readonly string STEP3_HELP = "step3Help";

        /// <summary>
        /// Each Title field pairs with the Content field that has the same prefix.
        /// </summary>
        public static readonly string noSubjectsTitle = "Getting Started";
        public static readonly string noSubjectsContent = "Welcome to the ELNORIO MyStudyPlan. Please start by adding your subjects, followed by adjusting your priorities then finally adding your availability.";

        public static readonly string noAvailabilityTitle = "No availability has been set";
        public static readonly string noAvailabilityContent = "You currently have subjects, but you do not have any availability blocks created.";

        public static readonly string noScheduleTitle = "No studying planned today";
        public static readonly string noScheduleContent = "You currently do not have any scheduled subjects for todays study plan. If you can adjust this by editing your availability.";

        /// <summary>
        /// Alternative content with no title field of its own.
        /// </summary>
        public static readonly string noScheduleAltContent = "You currently do not have any scheduled subjects. Please add your subjects, then set your priorities and availability.";

        public static readonly string noPrioritiesTitle = "No priorities has been set";
        public static readonly string noPrioritiesContent = "You have subjects, but you do not have your priorities set.";

        public static readonly string buildingPlanTitle = "Building plan...";
        public static readonly string buildingPlanContent = "Please wait while we build your new plan.";
    }
}
