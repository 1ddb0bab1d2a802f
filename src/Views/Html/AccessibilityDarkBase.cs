namespace StudyPlanner.Views.Html
{
    // The generated helper base class of the AccessibilityDark template (see RazorTemplateBase).
    public abstract class AccessibilityDarkBase : RazorTemplateBase
    {
    }
}
