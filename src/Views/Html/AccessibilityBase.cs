namespace StudyPlanner.Views.Html
{
    // The generated helper base class of the Accessibility template (see RazorTemplateBase).
    public abstract class AccessibilityBase : RazorTemplateBase
    {
    }
}
