namespace StudyPlanner.Views.Html
{
    using RazorTemplatePreprocessor.Runtime;

    // The generated helper base class of the Accessibility template (see RazorTemplateBase).
    public abstract class AccessibilityBase : RazorTemplateBase
    {
    }
}
