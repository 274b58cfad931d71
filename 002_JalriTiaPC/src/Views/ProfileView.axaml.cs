/*
 * Builds the profile screen's control from its paired XAML markup when it is constructed, and this
 * code-behind adds no behaviour of its own.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Platform.Storage;
using JalriTia.Client.Models;
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Dtos;
using Microsoft.Extensions.Logging;

namespace JalriTia.PC.Views;

public partial class ProfileView : UserControl
{
    public ProfileView()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
