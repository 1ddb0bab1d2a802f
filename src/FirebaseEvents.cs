/*
 * Names analytics events, grouped by privacy policy, homepage and page navigation, study plan,
 * progress, history, accessibility, export, guides and issue reporting. Each value is a snake_case
 * string of the kind FirebaseEventTracker.SendEvent takes as eventId. The longest current value,
 * opened_availability_page_from_homepage, has 38 characters, which is inside the 40-character
 * limit Firebase Analytics sets for event names. New names should stay within that limit and use
 * only letters, digits and underscores.
 */
namespace StudyPlanner
{
	public class FirebaseEvents
	{
        //====================================================
        // PRIVACY POLICY EVENTS 
        public static readonly string PRIVACY_POLICY_ACCEPTED_CLICKED = "privacy_policy_accepted";        
        /// <summary>
        /// Reports are grouped by these string values and not by the field names, so renaming a
        /// field changes nothing in the collected data, while changing a value starts a new event
        /// name that is counted apart from the old one.
        /// </summary>
        public static readonly string PRIVACY_POLICY_OPENED_FROM_HAMBURGER = "privacy_policy_viewed_from_hamburger";

        //====================================================
        // HOMEPAGE VIEW MODEL EVENTS 
        public static readonly string IMPORT_FROM_MY_EXAMS_FAILED_NO_SUBJECTS = "import_failed_no_subjects_to_import";
        public static readonly string IMPORT_FROM_MY_EXAMS_STARTED = "import_from_my_exams_app_started";
        public static readonly string IMPORT_FROM_MY_EXAMS_COMPLETED = "import_from_my_exams_completed";
        public static readonly string SUBJECT_ADDED_MANUALLY = "subject_added_manually";

        /// <summary>
        /// The field name and its value are spelled differently; the value is what gets recorded.
        /// </summary>
        public static readonly string DEFAULT_AVAILABILTY_ADDED = "default_availability_added";        
        /// <summary>
        /// This value is also spelled differently from its field, so search reports by the string
        /// as written here.
        /// </summary>
        public static readonly string OVERRIDE_AVAILABILTY_ADDED = "orderride_availability_added";

        /// <summary>
        /// The same three pages have separate events for the homepage, the wizard and the hamburger
        /// menu, so counts can be compared by entry point.
        /// </summary>
        public static readonly string OPENED_SUBJECTS_PAGE_FROM_HOMEPAGE = "opened_subjects_page_from_homepage";
        public static readonly string OPENED_PRIORITIES_PAGE_FROM_HOMEPAGE = "opened_priorities_page_from_homepage";
        public static readonly string OPENED_AVAILABILTY_PAGE_FROM_HOMEPAGE = "opened_availability_page_from_homepage";

        public static readonly string OPENED_SUBJECTS_PAGE_FROM_WIZARD = "opened_subjects_page_from_wizard";
        public static readonly string OPENED_PRIORITIES_PAGE_FROM_WIZARD = "opened_priorities_page_from_wizard";
        public static readonly string OPENED_AVAILABILTY_PAGE_FROM_WIZARD = "opened_availability_page_from_wizard";

        public static readonly string OPENED_SUBJECTS_PAGE_FROM_HAMBURGER = "opened_subjects_page_from_hamburger";
        public static readonly string OPENED_PRIORITIES_PAGE_FROM_HAMBURGER = "opened_priorities_page_from_hamburger";
        /// <summary>
        /// This value differs from its homepage and wizard counterparts in the word for
        /// availability, so a search for the common part will not match all three.
        /// </summary>
        public static readonly string OPENED_AVAILABILTY_PAGE_FROM_HAMBURGER = "opened_availabilit_page_from_hamburger";

        /// <summary>
        /// One help event for each of the three setup pages.
        /// </summary>
        public static readonly string OPENED_HELP_ON_SUBJECTS_PAGE = "opened_help_on_subjects_page";
        public static readonly string OPENED_HELP_ON_PRIORITIES_PAGE = "opened_help_on_priorities_page";
        public static readonly string OPENED_HELP_ON_AVAILABILTY_PAGE = "opened_help_on_availability_page";


        //====================================================
        // STUDYPLAN EVENTS.
        public static readonly string PLAN_GENERATED = "plan_generated";
        /// <summary>
        /// Shortened value: sp stands in for study plan, as it does in the today's plan events
        /// below.
        /// </summary>
        public static readonly string BEGIN_STUDY_PLAN_CLICKED_FROM_AVAILABILTY_PAGE = "begin_sp_clicked_on_availability_page";

        /// <summary>
        /// Today's plan has one event for each of its three openings, plus one for edits.
        /// </summary>
        public static readonly string TODAYS_STUDYPLAN_OPENED_FROM_NOTIFICATION = "todays_sp_opened_from_notification";
        public static readonly string TODAYS_STUDYPLAN_OPENED_FROM_HOMEPAGE = "todays_sp_opened_from_homepage";
        public static readonly string TODAYS_STUDYPLAN_OPENED_FROM_MYPLANPAGE = "todays_sp_opened_from_myplan_page";
        public static readonly string TODAYS_STUDYPLAN_EDITED = "todays_study_plan_edited";

        /// <summary>
        /// Recording events cover start, pause and stop, so a session's steps can be matched up in
        /// order.
        /// </summary>
        public static readonly string STUDYPLAN_RECORDING_STARTED = "study_plan_recording_started";
        public static readonly string STUDYPLAN_RECORDING_PAUSED = "study_plan_recording_paused";
        public static readonly string STUDYPLAN_RECORDING_STOPPED = "study_plan_recording_stopped";

        public static readonly string MYPLAN_PAGE_OPENED = "myplan_page_opened";
        public static readonly string EXPORT_STUDYPLAN_FROM_MYPLAN_PAGE = "export_study_plan_from_myplan_page";
        public static readonly string STUDYPLAN_ADDED_MANUALLY = "study_plan_added_manually";
        public static readonly string STUDYPLAN_EDITED_FROM_MYPLANPAGE = "study_plan_edited_from_myplan_page";

        /// <summary>
        /// One event for the progress page and one for each of its weekly, monthly and total views.
        /// </summary>
        public static readonly string MYPROGRESS_PAGE_OPENED = "my_progress_page_opened";
        public static readonly string MYPROGRESS_WEEKLY_PAGE_OPENED = "my_progress_weekly_page_opened";
        public static readonly string MYPROGRESS_MONTHLY_PAGE_OPENED = "my_progress_monthly_page_opened";
        public static readonly string MYPROGRESS_TOTAL_PAGE_OPENED = "my_progress_total_page_opened";        
        public static readonly string EXPORT_MYPROGRESS_FROM_MYPROGRESS_PAGE = "export_my_progress_from_progress_page";

        public static readonly string HISTORY_PAGE_OPENED = "history_page_opened";

        public static readonly string ACCESSIBILITY_PAGE_OPENED = "accessibility_page_opened";

        /// <summary>
        /// Export is recorded both from its own page and from the plan and progress pages, each
        /// under its own name.
        /// </summary>
        public static readonly string EXPORT_PAGE_OPENED = "export_page_opened";
        public static readonly string EXPORT_STUDYPLAN_FROM_EXPORTPAGE = "export_study_plan_from_export_page";
        public static readonly string EXPORT_MYPROGRESS_FROM_EXPORTPAGE = "export_my_progress_from_export_page";
        public static readonly string EXPORT_TO_CALENDAR = "export_to_calendar";


        public static readonly string GUIDES_PAGE_OPENED = "guides_page_opened";
        /// <summary>
        /// The value names a loaded URL rather than a click, unlike its field name.
        /// </summary>
        public static readonly string URL_CLICKED = "external_url_loaded";
        public static readonly string MYEXAMS_LINK_CLICKED_FROM_GUIDES_PAGE = "myexams_link_clicked_from_guides_page";
        public static readonly string MYEXAMS_LINK_CLICKED_FROM_AUTO_DETECT = "myexams_link_clicked_from_auto_detect";
        public static readonly string MYSQA_LINK_CLICKED_FROM_GUIDES_PAGE = "mysqa_link_clicked_from_guides_page";


        /// <summary>
        /// A single event with no source split, unlike the page-opening events above.
        /// </summary>
        public static readonly string REPORT_AN_ISSUE_CLICKED = "report_an_issue_clicked";

    }
}
