/*
 * FluentValidation rules for an exam session: a subject must be set, a session date must be
 * non-empty and the study length must be above zero, each failing with its own message.
 */
using FluentValidation;
using StudyPlanner.Models.Entities;

namespace StudyPlanner.Models.Validators
{
    public class ExamSessionValidator : AbstractValidator<ExamSession>
    {
        public ExamSessionValidator()
        {
            RuleFor(x => x.Subject).NotNull().WithMessage("Please select a Subject");
            RuleFor(x => x.SessionDate).NotEmpty().WithMessage("Please select a date for this Study Session");
            RuleFor(x => x.StudyLength).GreaterThan(0).WithMessage("Please select how long you want to study");
        }
    }
}
