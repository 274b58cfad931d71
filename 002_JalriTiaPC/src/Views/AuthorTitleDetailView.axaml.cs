/*
 * Code-behind whose constructor builds the chapter-list screen from its XAML markup.
 */
using Avalonia.Controls;

namespace JalriTia.PC.Views {
    public partial class AuthorTitleDetailView : UserControl {
        public AuthorTitleDetailView() {
            // Passing true loads the markup; without this call the control has no content.
            InitializeComponent(true);
        }
    }
}
