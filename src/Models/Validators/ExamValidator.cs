/*
 * FluentValidation rules for an exam: both the name and the exam date must be non-empty, each
 * failing with its own message.
 */
using FluentValidation;
using StudyPlanner.Models.Entities;

namespace StudyPlanner.Models.Validators
{
    public class ExamValidator : AbstractValidator<Exam>
    {
        public ExamValidator()
        {
            RuleFor(x => x.Name).NotEmpty().WithMessage("Please enter the name of the Exam");
            RuleFor(x => x.ExamDate).NotEmpty().WithMessage("Please enter the date of the Exam");
        }
    }
}
