using Avalonia.Controls;
using Avalonia.Interactivity;

namespace JalriTia.PC.Views.Dialogs;

public partial class EditionChaptersDialog : Window
{
    public EditionChaptersDialog()
    {
        InitializeComponent();
    }
}
