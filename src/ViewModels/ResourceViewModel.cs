/*
 * Backs the guides page with three fixed menu items, each a title and a link. It also provides a
 * command that sends an analytics event through an IFirebaseEventTracker resolved from
 * ServiceHelper, then opens a URL in the system browser. The "myexams" parameter opens the store
 * page for the current platform; any other value opens Constants.MyElnorioUrl.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using StudyPlanner.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using StudyPlanner.Utils;

namespace StudyPlanner.ViewModels
{
    public class ResourceViewModel : BaseViewModel
    {
        List<ResourceMenuItem> items;
        public List<ResourceMenuItem> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public ICommand TabButtonPressed { get; }

        public ResourceViewModel()
        {
            TabButtonPressed = new Command(onTabPressed);
            Items = new List<ResourceMenuItem>(){ new ResourceMenuItem
                                                        { Title="Creating a study plan",
                                                          Url="https://www.examboard.example/guides/68908.html"
                                                        },
                                                    new ResourceMenuItem
                                                        { Title="Past Papers",
                                                          Url="https://www.examboard.example/guides/68910.html"
                                                        },
                                                    new ResourceMenuItem
                                                        { Title="Getting it right on exam day",
                                                          Url="https://www.examboard.example/guides/68191.html"
                                                        }
                                                        };
        }

        /// <summary>
        /// A null parameter makes val.Equals throw, and a non-string one fails the cast.
        /// Browser.OpenAsync is started without await, so onTabPressed returns before the browser
        /// opens.
        /// </summary>
        private void onTabPressed(object obj)
        {
            string val = (string)obj;
            var eventTracker = ServiceHelper.GetService<IFirebaseEventTracker>();

            if (val.Equals("myexams"))
            {
                eventTracker.SendEvent(FirebaseEvents.MYEXAMS_LINK_CLICKED_FROM_GUIDES_PAGE);

                // Every platform other than Android, including Windows and Mac Catalyst, gets the
                // Apple store link.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    Browser.OpenAsync(Constants.PlayStoreUrl, BrowserLaunchMode.SystemPreferred);
                }
                else
                {
                    Browser.OpenAsync(Constants.AppleStoreUrl, BrowserLaunchMode.SystemPreferred);
                }
            }
            else
            {
                eventTracker.SendEvent(FirebaseEvents.MYSQA_LINK_CLICKED_FROM_GUIDES_PAGE);
                Browser.OpenAsync(Constants.MyElnorioUrl, BrowserLaunchMode.SystemPreferred);
            }
        }
    }
}
