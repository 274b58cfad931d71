/*
 * Avalonia window whose constructor only loads its XAML-declared layout through
 * InitializeComponent.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace JalriTia.PC.Views.Dialogs;

public partial class TitleReviewDialog : Window
{
    public TitleReviewDialog()
    {
        InitializeComponent();
    }
}
