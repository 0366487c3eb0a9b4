/*
 * Tracks a loading state for the main page and shows it as a queued notification with an
 * indeterminate progress bar along its bottom. ShowLoadingQueryNotification clears IsNotLoading
 * and records the queued message in Messages. DismissLoadingNotification dismisses every recorded
 * message through Manager, empties the list and sets IsNotLoading back.
 */
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Notification;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;

namespace priveTia.ViewModels
{
    public partial class MainPageViewModel : ViewModelBase
    {
        [ObservableProperty]
        private bool isNotLoading = true;
        public bool hasMaximized;

        public MainPageViewModel()
        {

        }
        public void ShowLoadingQueryNotification()
        {
            IsNotLoading = false;
            // The queued message is stored so DismissLoadingNotification can later hand it back to
            // Manager for dismissal.
            Messages.Add(Manager.CreateMessage()
                                .Accent("#F15B19")
                                .Background("#1658B5")
                                .HasHeader(Localizer.Localizer.Instance["LoadingCodings"])
                                .HasMessage(Localizer.Localizer.Instance["ChangeToCodings"])
                                .Animates(true)
                                .WithOverlay(new ProgressBar()
                                {
                                    VerticalAlignment = Avalonia.Layout.VerticalAlignment.Bottom,
                                    HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Stretch,
                                    BorderThickness = new Avalonia.Thickness(0),
                                    Foreground = new SolidColorBrush(Color.FromArgb(128, 255, 255, 255)),
                                    Background = Brushes.Transparent,
                                    Height = 3,
                                    IsIndeterminate = true,
                                    IsHitTestVisible = true
                                })
                                .Queue()
                                );
        }
        public void DismissLoadingNotification()
        {
            foreach (var message in Messages)
                Manager.Dismiss(message);
            // Clearing after dismissal keeps a second call from dismissing the same messages
            // again.
            Messages.Clear();
            IsNotLoading = true;
        }
        /// <summary>
        /// Settable, so a new manager can be assigned; Messages is not cleared when that happens.
        /// </summary>
        public INotificationMessageManager Manager { get; set; } = new NotificationMessageManager();
        public List<INotificationMessage> Messages { get; } = new List<INotificationMessage>();
    }
}
