/*
 * Validates a study block: the Tag must be non-empty, the start must not be after the end, and for
 * a non-default block the end must be strictly after the start. It also applies a study-length
 * rule and requires that no stored block is found on any day of the range. The overlap check
 * queries the data store synchronously, once per day.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentValidation;
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;

namespace StudyPlanner.Models.Validators
{
    public class StudyBlockValidator : AbstractValidator<StudyBlock>
    {
        public StudyBlockValidator(bool isDefault = false)
        {
            RuleFor(x => x.Tag).NotEmpty().WithMessage("Please give this Study Block a Tag. Example: Holiday Week");
            // For a default block both dates read as the minimum DateTime, so they are equal and
            // this rule passes.
            RuleFor(x => x.StartDateTime).LessThanOrEqualTo(x => x.EndDateTime).WithMessage("Start time cannot be greater than End time.");
            if (!isDefault)
            {
                RuleFor(x => x.EndDateTime).GreaterThan(x => x.StartDateTime).WithMessage("End time cannot be equal to Start time.");
            }
            RuleFor(x => x).Must(studyPeriodRequired).WithMessage("Please enter some study periods");
            RuleFor(x => x).Must(checkOnlyBlockInRange).WithMessage("Already a block created within these dates.");
        }

        private bool studyPeriodRequired(StudyBlock studyBlock)
        {
            // Fails only for a default block whose weekly total is zero. Non-default blocks pass
            // this rule whatever their lengths.
            if (studyBlock.StudyPerWeek == 0 && studyBlock.IsDefault){ return false; }
            return true;
        }

        private bool checkOnlyBlockInRange(StudyBlock studyBlock)
        {
            SQLiteDataStore DataStore = ServiceHelper.GetService<SQLiteDataStore>();
            bool overlapFound = false;
            DateTime dt = studyBlock.StartDateTime;
            // Walks the range day by day, inclusive of both ends. A Monday-to-Wednesday block
            // makes three queries, and a default block makes one. Each query blocks the calling
            // thread until it finishes, and the walk continues after a match.
            while (dt <= studyBlock.EndDateTime)
            {
                Task<List<StudyBlock>> blocksInRange = Task.Run(async () => {
                    return await DataStore.FindStudyBlocksInRange(dt.ToString("s"), studyBlock.Id);
                });
                blocksInRange.Wait();
                if (blocksInRange.Result.Count > 0) { overlapFound = true; }
                dt = dt.AddDays(1);
            }
            if (overlapFound) { return false; }
            return true;
        }
    }
}
