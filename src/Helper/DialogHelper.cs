/*
 * Shows queued notifications and modal message boxes for the Avalonia UI, with visible text looked
 * up through Localizer.Localizer.Instance. ShowLoadingQueryNotification queues an animated
 * notification with a progress overlay and records it in the shared Messages list.
 * DismissLoadingNotification later dismisses every recorded message on the manager it is given and
 * empties the list, so one dismiss call clears all loading notifications queued since the previous
 * one. The yes/no methods decide their result by comparing the clicked button's name with the
 * localized "Yes" text. ShowOkPopUp anchors its popup to the static OwnerControl.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Notification;
using MsBox.Avalonia.Dto;
using MsBox.Avalonia.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Serilog;


namespace priveTia.Helper
{
    static class DialogHelper
    {
        /// <summary>
        /// ShowOkPopUp reads this at each call as the popup's owner, so it has to be set
        /// beforehand.
        /// </summary>
        public static ContentControl OwnerControl;
        public static Window window;
        /// <summary>
        /// Holds the notifications queued by ShowLoadingQueryNotification until the next
        /// DismissLoadingNotification; it is static, so it is shared by all callers and managers.
        /// </summary>
        public static List<INotificationMessage> Messages { get; } = new List<INotificationMessage>();
        public static void ShowLoadingQueryNotification(string Header, string Message, INotificationMessageManager Manager)
        {
            try
            {
                var builder = new NotificationMessageBuilder()
                    .CreateMessage(Manager)
                    .Accent("#F15B19")
                    .Background("#1658B5")
                    .HasHeader(Header)
                    .HasMessage(Message)
                    .Animates(true);

                // Indeterminate 4-pixel bar along the bottom edge, drawn in white at alpha 128 of
                // 255 so it reads as half-transparent.
                var progressBar = new ProgressBar()
                {
                    VerticalAlignment = VerticalAlignment.Bottom,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Height = 4,
                    BorderThickness = new Thickness(1),
                    Foreground = new SolidColorBrush(Color.FromArgb(128, 255, 255, 255), 1),
                    Background = Brushes.Transparent,
                    IsIndeterminate = true,
                    IsHitTestVisible = true,
                };

                // Queue displays the message and returns it; keeping it here is how
                // DismissLoadingNotification finds it later. If building fails, the error is
                // logged and nothing is added.
                Messages.Add(builder.WithOverlay(progressBar).Queue());
            }
            catch(Exception ex) 
            {
                Log.Error(ex, "Error Showing Notification");
            }
        }

        /// <summary>
        /// Waits about 500 ms before anything is dismissed; the window keeps drawing meanwhile.
        /// </summary>
        public async static Task DismissLoadingNotification(INotificationMessageManager Manager)
        {
            // The wait lets a very short query still show its notification briefly.
            await Task.Delay(500);
            // Every message is dismissed on the Manager passed here, even if it was queued on a
            // different one.
            foreach (var o in Messages)
            {
                Manager.Dismiss(o);
            }
            // The list is cleared after the loop rather than inside it, because removing items
            // during foreach would throw.
            Messages.Clear();
        }

        /// <summary>
        /// The box opens as a separate window through ShowWindowAsync. It returns true only for the
        /// Yes button; No and any other result give false.
        /// </summary>
        public async static Task<bool> ShowYesNoDialog(string LocalizerKeyTitle, string LocalizerKeyContent, Icon icon = MsBox.Avalonia.Enums.Icon.Error)
        {
            var saveParams = new MessageBoxCustomParams
            {
                ButtonDefinitions = new List<MsBox.Avalonia.Models.ButtonDefinition>
                {
                    new MsBox.Avalonia.Models.ButtonDefinition { Name = Localizer.Localizer.Instance["Yes"] },
                    new MsBox.Avalonia.Models.ButtonDefinition { Name = Localizer.Localizer.Instance["No"] }
                },
                ContentHeader = Localizer.Localizer.Instance[LocalizerKeyTitle],
                ContentMessage = Localizer.Localizer.Instance[LocalizerKeyContent],
                Icon = icon,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                CanResize = false,
                MaxWidth = 500,
                MaxHeight = 800,
                Width = 400,
                SizeToContent = SizeToContent.Height,
                ShowInCenter = true,
                Topmost = false
            };

            var result = await MsBox.Avalonia.MessageBoxManager.GetMessageBoxCustom(saveParams).ShowWindowAsync();

            // The result is the clicked button's name, so the comparison must use the same
            // localized "Yes" string that built the button.
            if (result == Localizer.Localizer.Instance["Yes"])
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The parameters match ShowYesNoDialog; the only difference is that the box is shown with
        /// ShowAsync instead of ShowWindowAsync.
        /// </summary>
        public async static Task<bool> ShowYesNoPopUp(string LocalizerKeyTitle, string LocalizerKeyContent, Icon icon = MsBox.Avalonia.Enums.Icon.Error)
        {
            var saveParams = new MessageBoxCustomParams
            {
                ButtonDefinitions = new List<MsBox.Avalonia.Models.ButtonDefinition>
                {
                    new MsBox.Avalonia.Models.ButtonDefinition { Name = Localizer.Localizer.Instance["Yes"] },
                    new MsBox.Avalonia.Models.ButtonDefinition { Name = Localizer.Localizer.Instance["No"] }
                },
                ContentHeader = Localizer.Localizer.Instance[LocalizerKeyTitle],
                ContentMessage = Localizer.Localizer.Instance[LocalizerKeyContent],
                Icon = icon,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                CanResize = false,
                MaxWidth = 500,
                MaxHeight = 800,
                Width = 400,
                SizeToContent = SizeToContent.Height,
                ShowInCenter = true,
                Topmost = false
            };

            var result = await MsBox.Avalonia.MessageBoxManager.GetMessageBoxCustom(saveParams).ShowAsync();
            if (result == Localizer.Localizer.Instance["Yes"])
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// The box shows the icon argument, the error icon unless another is given.
        /// </summary>
        public async static Task<ButtonResult> ShowOkPopUp(string LocalizerKeyTitle, string LocalizerKeyContent, Icon icon = MsBox.Avalonia.Enums.Icon.Error)
        {
            // Unlike the yes/no boxes, this one is Topmost.
            var OkParams = new MessageBoxStandardParams
            {
                ButtonDefinitions = ButtonEnum.Ok,
                ContentHeader = Localizer.Localizer.Instance[LocalizerKeyTitle],
                ContentMessage = Localizer.Localizer.Instance[LocalizerKeyContent],
                Icon = icon,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                CanResize = false,
                Width = 400,
                MaxWidth = 500,
                MaxHeight = 800,
                SizeToContent = SizeToContent.Height,
                ShowInCenter = true,
                Topmost = true
            };

            // Shown as a popup inside OwnerControl instead of a window; the ButtonResult is Ok
            // when the button is pressed.
            return await MsBox.Avalonia.MessageBoxManager.GetMessageBoxStandard(OkParams).ShowAsPopupAsync(OwnerControl);


        }



        /// <summary>
        /// A non-empty nonLocalizedContent is shown verbatim in place of the localized content; the
        /// title is always localized. The box shows the icon argument.
        /// </summary>
        public async static Task<ButtonResult> ShowOkDialog(string LocalizerKeyTitle, string LocalizerKeyContent, Icon icon = MsBox.Avalonia.Enums.Icon.Error, string nonLocalizedContent = "")
        {
            String ContentMessage;
            // Only the exact empty string, which is the default, falls back to the localized text;
            // a null argument takes the else branch and is passed on as null.
            if (nonLocalizedContent == string.Empty)
            {
                ContentMessage = Localizer.Localizer.Instance[LocalizerKeyContent];
            }
            else
            {
                ContentMessage = nonLocalizedContent;
            }

            var OkParams = new MessageBoxStandardParams
            {
                ButtonDefinitions = ButtonEnum.Ok,
                ContentHeader = Localizer.Localizer.Instance[LocalizerKeyTitle],
                ContentMessage = ContentMessage,
                Icon = icon,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                CanResize = false,
                Width = 400,
                MaxWidth = 500,
                MaxHeight = 800,
                SizeToContent = SizeToContent.Height,
                ShowInCenter = true,
                Topmost = true
            };

            // Shown as a window, unlike ShowOkPopUp; the title stays localized either way.
            return await MsBox.Avalonia.MessageBoxManager.GetMessageBoxStandard(OkParams).ShowWindowAsync();


        }

    }
}
