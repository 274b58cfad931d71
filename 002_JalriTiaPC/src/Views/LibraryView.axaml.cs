/*
 * Avalonia user control whose content is defined in markup.
 */
using Avalonia.Controls;

namespace JalriTia.PC.Views;

public partial class LibraryView : UserControl {
    /// <summary>
    /// InitializeComponent loads that markup; without it the control shows nothing.
    /// </summary>
    public LibraryView() { InitializeComponent(); }
}
