/*
 * Drives the subjects step of a setup flow. Refresh reads study blocks, the default study block
 * and subjects from DataStore, then publishes the subjects and the flags the page binds to. For
 * each of three indicator keys in the given page's resources, it picks one of the shared styles
 * StepDisabled, StepIncomplete or StepComplete. Refresh must be given a page whose resources the
 * view uses for those keys. It runs its work on the main thread because it writes bindable
 * properties and page resources.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FluentDateTime;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using StudyPlanner.Models.Entities;

namespace StudyPlanner.ViewModels
{
    public class Step1ViewModel : BaseViewModel
    {
        private ObservableCollection<Subject> subjects = new();
        private bool hasNoSubjects = true;
        private bool editEnabled;
        private bool editMode;
        private bool showContinue;

        public ObservableCollection<Subject> Subjects
        {
            get => subjects;
            set => SetProperty(ref subjects, value);
        }

        public bool HasNoSubjects
        {
            get => hasNoSubjects;
            set => SetProperty(ref hasNoSubjects, value);
        }

        public bool EditEnabled
        {
            get => editEnabled;
            set => SetProperty(ref editEnabled, value);
        }

        public bool IsEditModeOn
        {
            get => editMode;
            set => SetProperty(ref editMode, value);
        }

        public bool ShowContinue
        {
            get => showContinue;
            set => SetProperty(ref showContinue, value);
        }

        public ICommand TabButtonPressed { get; }

        /// <summary>
        /// Only the title is set here; the subjects and flags keep their field defaults until
        /// Refresh runs.
        /// </summary>
        public Step1ViewModel()
        {
            Title = "Subjects";
        }

        public async Task Refresh(ContentPage contentPage)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    List<StudyBlock>? StudyBlocks = await DataStore.GetStudyBlocksAsync();
                    StudyBlock? DefaultStudyBlock = await DataStore.GetDefaultStudyBlock();
                    List<Subject>? response = await DataStore.GetSubjectsAsync();

                    // A new collection is assigned through the setter rather than the existing one
                    // being changed in place.
                    Subjects = new(response);

                    // A subject counts towards the middle step only when its priority is above
                    // zero; zero or negative priorities leave withPriority null.
                    Subject? withPriority = Subjects.Where(x => x.Priority > 0).FirstOrDefault();

                    if (Subjects.Count > 0 && StudyBlocks.Count > 0)
                    {
                    }

                    // The final indicator is first chosen from the study block data alone.
                    // Branches further down may overwrite it, so the order of these checks decides
                    // the final style.
                    if (DefaultStudyBlock == null)
                    {
                        contentPage.Resources["Step1FinalStep"] = Application.Current.Resources["StepDisabled"];
                    }
                    else if (StudyBlocks.Count == 0)
                    {
                        contentPage.Resources["Step1FinalStep"] = Application.Current.Resources["StepIncomplete"];
                    }
                    else
                    {
                        contentPage.Resources["Step1FinalStep"] = Application.Current.Resources["StepComplete"];
                    }

                    // With no subjects, editing is turned off and the final indicator is forced
                    // back to StepDisabled, whatever the study block checks above chose.
                    if (Subjects.Count == 0)
                    {
                        HasNoSubjects = true;
                        EditEnabled = false;
                        contentPage.Resources["Step1MiddleStep"] = Application.Current.Resources["StepDisabled"];
                        contentPage.Resources["Step1FirstStep"] = Application.Current.Resources["StepIncomplete"];
                        contentPage.Resources["Step1FinalStep"] = Application.Current.Resources["StepDisabled"];
                    }
                    else
                    {
                        EditEnabled = true;
                        HasNoSubjects = false;
                        contentPage.Resources["Step1FirstStep"] = Application.Current.Resources["StepComplete"];
                        // The middle indicator is complete only once some subject has a priority;
                        // otherwise it stays StepIncomplete and the final indicator keeps the
                        // style chosen above.
                        if (withPriority == null)
                        {
                            contentPage.Resources["Step1MiddleStep"] = Application.Current.Resources["StepIncomplete"];
                        }
                        else
                        {
                            // Example: subjects exist, one has priority 3, and there is no default
                            // study block. The first check set the final step to StepDisabled, and
                            // this line raises it to StepIncomplete.
                            if (DefaultStudyBlock == null)
                            {
                                contentPage.Resources["Step1FinalStep"] = Application.Current.Resources["StepIncomplete"];
                            }
                            contentPage.Resources["Step1MiddleStep"] = Application.Current.Resources["StepComplete"];
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Read-only wrappers over the public fields below, used for the message shown when no
        /// subjects exist.
        /// </summary>
        public string WarningTitle { get => warningTitle; }

        public string WarningContent { get => warningContent; }

        public string warningTitle = "No subjects added";
        public string warningContent = "You must have subjects added to start your study plan. You can add subjects using the MyExams app, if you do not have that installed you can manually add your exams.";
    }
}
