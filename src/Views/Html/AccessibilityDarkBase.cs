namespace StudyPlanner.Views.Html
{
    using RazorTemplatePreprocessor.Runtime;

    // The generated helper base class of the AccessibilityDark template (see RazorTemplateBase).
    public abstract class AccessibilityDarkBase : RazorTemplateBase
    {
    }
}
