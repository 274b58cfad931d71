using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using JalriTia.PC.ViewModels;

namespace JalriTia.PC.Views;

public partial class ExploreView : UserControl
{
}
