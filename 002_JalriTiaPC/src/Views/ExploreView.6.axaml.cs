using JalriTia.Client.Data;
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Dtos.ContentDtos;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;

namespace JalriTia.PC.Views;

public partial class ExploreView : UserControl
{
}
