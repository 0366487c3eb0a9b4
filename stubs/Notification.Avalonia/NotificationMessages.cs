// Stand-in for the Notification.Avalonia package, which NuGet does not serve here: only the
// members priveTia calls. A manager holds the queued messages; a container shows them.
using System.Collections.ObjectModel;
using Avalonia.Media;

namespace Avalonia.Notification
{
    public interface INotificationMessage
    {
        string? Header { get; }
        string? Message { get; }
        IBrush? AccentBrush { get; }
        IBrush? Background { get; }
        object? OverlayContent { get; }
    }

    public class NotificationMessage : INotificationMessage
    {
        public string? Header { get; set; }
        public string? Message { get; set; }
        public IBrush? AccentBrush { get; set; }
        public IBrush? Background { get; set; }
        public object? OverlayContent { get; set; }
        /// <summary>
        /// Only stored in this stub: nothing reads it, so messages appear and leave without
        /// animation, unlike Notification.Avalonia, which animates a message built with
        /// Animates(true).
        /// </summary>
        public bool Animates { get; set; }
    }

    public interface INotificationMessageManager
    {
        ObservableCollection<INotificationMessage> Messages { get; }
        void Queue(INotificationMessage message);
        void Dismiss(INotificationMessage message);
    }

    public class NotificationMessageManager : INotificationMessageManager
    {
        public ObservableCollection<INotificationMessage> Messages { get; } = new();

        public void Queue(INotificationMessage message) => Messages.Add(message);

        public void Dismiss(INotificationMessage message) => Messages.Remove(message);
    }

    /// <summary>Fluent builder: set the look and text, then Queue() shows it on the manager.</summary>
    public class NotificationMessageBuilder
    {
        private readonly NotificationMessage message = new();
        private INotificationMessageManager? manager;

        public NotificationMessageBuilder CreateMessage(INotificationMessageManager manager)
        {
            this.manager = manager;
            return this;
        }

        public NotificationMessageBuilder Accent(string color)
        {
            message.AccentBrush = Brush.Parse(color);
            return this;
        }

        public NotificationMessageBuilder Background(string color)
        {
            message.Background = Brush.Parse(color);
            return this;
        }

        public NotificationMessageBuilder HasHeader(string header)
        {
            message.Header = header;
            return this;
        }

        public NotificationMessageBuilder HasMessage(string text)
        {
            message.Message = text;
            return this;
        }

        public NotificationMessageBuilder Animates(bool animates)
        {
            message.Animates = animates;
            return this;
        }

        public NotificationMessageBuilder WithOverlay(object overlay)
        {
            message.OverlayContent = overlay;
            return this;
        }

        public INotificationMessage Queue()
        {
            manager?.Queue(message);
            return message;
        }
    }

    public static class NotificationMessageManagerExtensions
    {
        public static NotificationMessageBuilder CreateMessage(this INotificationMessageManager manager) =>
            new NotificationMessageBuilder().CreateMessage(manager);
    }
}
