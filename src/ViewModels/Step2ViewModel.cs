/*
 * Drives the priorities step of the same setup flow. Refresh loads study blocks, the default block
 * and subjects from DataStore, shows the subjects, and sets three step indicators in the given
 * Step2Priority page's resources to shared styles. It also hooks every loaded subject so that a
 * change to its Priority is written back through DataStore.Update. The no-subjects title and text
 * come from Constants.
 */
using StudyPlanner.Models.Entities;
using StudyPlanner.ViewModels;
using StudyPlanner.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FluentDateTime;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace StudyPlanner.ViewModels
{
    public class Step2ViewModel : BaseViewModel
    {
        private List<Subject> subjects = new();
        private bool hasNoSubjects = true;
        private bool showContinue;

        public List<Subject> Subjects
        {
            get => subjects;
            set => SetProperty(ref subjects, value);
        }

        public bool HasNoSubjects
        {
            get => hasNoSubjects;
            set => SetProperty(ref hasNoSubjects, value);
        }

        public bool ShowContinue
        {
            get => showContinue;
            set => SetProperty(ref showContinue, value);
        }

        public ICommand TabButtonPressed { get; }

        public string NoSubjectsTitle => Constants.noSubjectsTitle;
        public string NoSubjectsContent => Constants.noSubjectsContent;

        public Step2ViewModel()
        {
            Title = "Priorities";
        }

        public async Task Refresh(Step2Priority contentPage)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    var StudyBlocks = await DataStore.GetStudyBlocksAsync();
                    var DefaultStudyBlock = await DataStore.GetDefaultStudyBlock();
                    var response = await DataStore.GetSubjectsAsync();

                    // The list from the store is assigned as is. Each Refresh call attaches
                    // handlers only to the subjects in the list it receives.
                    Subjects = response;
                    // a priority set with a slider is saved at once: the page that opens next reads it
                    Subjects.ForEach(subject => subject.PropertyChanged += async (sender, e) => { if (e.PropertyName == nameof(Subject.Priority)) await DataStore.Update(subject); });
                    // Only a subject with a priority above zero marks the middle step as done.
                    Subject? withPriority = Subjects.Where(x => x.Priority > 0).FirstOrDefault();

                    if (Subjects.Count > 0 && StudyBlocks.Count > 0)
                    {
                    }

                    // Here the final indicator depends on the study block data alone. Unlike the
                    // subjects step, no later branch in this method changes it.
                    if (DefaultStudyBlock == null)
                    {
                        contentPage.Resources["Step2FinalStep"] = Application.Current.Resources["StepDisabled"];
                    }
                    else if (StudyBlocks.Count == 0)
                    {
                        contentPage.Resources["Step2FinalStep"] = Application.Current.Resources["StepIncomplete"];
                    }
                    else
                    {
                        contentPage.Resources["Step2FinalStep"] = Application.Current.Resources["StepComplete"];
                    }

                    // With no subjects, both the first and middle indicators show StepIncomplete
                    // rather than StepDisabled.
                    if (Subjects.Count == 0)
                    {
                        HasNoSubjects = true;
                        contentPage.Resources["Step2FirstStep"] = Application.Current.Resources["StepIncomplete"];
                        contentPage.Resources["Step2MiddleStep"] = Application.Current.Resources["StepIncomplete"];
                    }
                    else
                    {
                        HasNoSubjects = false;
                        contentPage.Resources["Step2FirstStep"] = Application.Current.Resources["StepComplete"];
                        // Example: three subjects with priorities 0, 0 and 2 match on the third,
                        // so the middle step is StepComplete. If all priorities are 0, it stays
                        // StepIncomplete.
                        if (withPriority == null)
                        {
                            contentPage.Resources["Step2MiddleStep"] = Application.Current.Resources["StepIncomplete"];
                        }
                        else
                        {
                            contentPage.Resources["Step2MiddleStep"] = Application.Current.Resources["StepComplete"];
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
        }
    }
}
