using StudyPlanner.Models.Entities;
using StudyPlanner.Utils;

namespace StudyPlanner.Utils.Selectors;

public class ExamDaySelector : DataTemplateSelector
{
    public DataTemplate ValidTemplate { get; set; }
    public DataTemplate InvalidTemplate { get; set; }

    /// <summary>
    /// The item must be an ExamSession. Only an IsExamDay of exactly false selects InvalidTemplate.
    /// </summary>
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // Return different DataTemplate objects depending on a test against the binded item.
        if (((ExamSession)item).IsExamDay == false)
            return InvalidTemplate;
        else
            return ValidTemplate;
    }

}
