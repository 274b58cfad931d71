using Avalonia.Controls;

namespace JalriTia.PC.Views.Dialogs;

/// <summary>
/// Review dialog with 1–5 star row; selected stars are colored via
/// <see cref="Converters.ReviewStarColorConverter"/>.
/// </summary>
public partial class ReaderReviewDialog : Window
{
    public ReaderReviewDialog()
    {
        InitializeComponent();
    }
}
