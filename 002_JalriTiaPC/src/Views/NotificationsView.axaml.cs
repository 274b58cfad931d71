/*
 * Shows notifications and, once the control is loaded, starts its view model's load command.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.PC.Views;

public partial class NotificationsView : UserControl
{
    public NotificationsView()
    {
        InitializeComponent();
        Loaded += (_, _) =>
        {
            // A missing or differently typed DataContext loads nothing.
            if (DataContext is NotificationsViewModel vm)
                vm.LoadNotificationsCommand.ExecuteAsync(null);
        };
    }
}
