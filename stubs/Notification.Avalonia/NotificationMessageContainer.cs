// Stand-in for the Notification.Avalonia package: the container lists the manager's messages,
// each as a coloured box with its header, text and overlay (a progress bar, say).
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;

namespace Avalonia.Notification.Controls
{
    public class NotificationMessageContainer : ItemsControl
    {
        public static readonly StyledProperty<INotificationMessageManager?> ManagerProperty =
            AvaloniaProperty.Register<NotificationMessageContainer, INotificationMessageManager?>(nameof(Manager));

        public INotificationMessageManager? Manager
        {
            get => GetValue(ManagerProperty);
            set => SetValue(ManagerProperty, value);
        }

        // Drawn with the theme's ItemsControl template.
        protected override System.Type StyleKeyOverride => typeof(ItemsControl);

        public NotificationMessageContainer()
        {
            HorizontalAlignment = HorizontalAlignment.Right;
            VerticalAlignment = VerticalAlignment.Top;
            ItemTemplate = new FuncDataTemplate<INotificationMessage>((message, _) => message is null ? null : new Border
            {
                Background = message.Background,
                BorderBrush = message.AccentBrush,
                BorderThickness = new Thickness(4, 0, 0, 0),
                Width = 320,
                Margin = new Thickness(4),
                Child = new Grid
                {
                    Children =
                    {
                        new StackPanel
                        {
                            Margin = new Thickness(8),
                            Children =
                            {
                                new TextBlock { Text = message.Header, FontWeight = FontWeight.Bold, Foreground = Brushes.White },
                                new TextBlock { Text = message.Message, Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap },
                            }
                        },
                        message.OverlayContent as Control ?? new Panel(),
                    }
                }
            });
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == ManagerProperty)
                ItemsSource = Manager?.Messages;
        }
    }
}
