/*
 * Code-behind for the author profile control; its constructor only loads the markup layout.
 */
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Dtos.ContentDtos;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Messaging;

namespace JalriTia.PC.Views;

public partial class AuthorView : UserControl
{
    public AuthorView()
    {
        InitializeComponent();
    }
}
