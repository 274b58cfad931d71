using Avalonia.Controls;

namespace JalriTia.PC.Views;

public partial class ExploreView : UserControl
{
}
