/*
 * Defines an Avalonia dialog window whose constructor loads its markup-defined layout.
 */
using Avalonia.Controls;

namespace JalriTia.PC.Views.Dialogs {
    public partial class AccountDeleteDialog : Window {
        public AccountDeleteDialog() {
            InitializeComponent();
        }
    }
}
