using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using JalriTia.Client.Models;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.PC.Views;

/// <summary>The item templates and item panels the code-built Explore page (BuildLayout) asks for.</summary>
public partial class ExploreView
{
    private void InitializeComponent() => BuildLayout();

    private static IDataTemplate CreateTitleCardTemplate() => CatalogTiles.TitleCardTemplate(176, 140, new Thickness(0, 0, 12, 12));

    private static IDataTemplate CreateShelfTitleCardTemplate() => CatalogTiles.TitleCardTemplate(132, 110, new Thickness(0, 0, 10, 0));

    private static IDataTemplate CreateShelfGenreChipTemplate() => CatalogTiles.GenreChipTemplate<GenreVm>(".");

    private static IDataTemplate CreateTrendingGenreTemplate() => CatalogTiles.GenreChipTemplate<GenreVm>(".");

    private static IDataTemplate CreateGenreGroupChipTemplate() => CatalogTiles.GenreChipTemplate<GenreGroupItem>(nameof(GenreGroupItem.Parent));

    private static ITemplate<Panel?> CreateGenreGroupsItemsPanel() => new FuncTemplate<Panel?>(() => new WrapPanel());

    private static ITemplate<Panel?> CreateGenreChipsItemsPanel() => new FuncTemplate<Panel?>(() => new WrapPanel());

    private static ITemplate<Panel?> CreateTrendingGenresItemsPanel() => new FuncTemplate<Panel?>(() => new WrapPanel());

    private static ITemplate<Panel?> CreateTitleGridItemsPanel() => new FuncTemplate<Panel?>(() => new WrapPanel());

    private static ITemplate<Panel?> CreateShelfItemsPanel() => new FuncTemplate<Panel?>(() => new StackPanel { Orientation = Orientation.Horizontal });

    /// <summary>One group of the genre drawer: its parent genre as a header, then its children as chips.</summary>
    private static IDataTemplate CreateGenreGroupPanelTemplate() => new FuncDataTemplate<GenreGroupItem>((_, _) =>
    {
        var panel = new StackPanel
        {
            Spacing = 6,
            Margin = new Thickness(0, 4, 0, 12)
        };

        var header = new Button
        {
            FontWeight = FontWeight.Bold,
            HorizontalAlignment = HorizontalAlignment.Left,
            Padding = new Thickness(0),
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0)
        };
        header.Bind(ContentControl.ContentProperty, new Binding(nameof(GenreGroupItem.Name)));
        BindResource(header, TemplatedControl.ForegroundProperty, "TextPrimaryBrush");
        header.Bind(Button.CommandProperty, CreateSelectGenreCommandBinding());
        header.Bind(Button.CommandParameterProperty, new Binding(nameof(GenreGroupItem.Parent)));
        panel.Children.Add(header);

        var genres = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel?>(() => new WrapPanel()),
            ItemTemplate = new FuncDataTemplate<GenreVm>((_, _) => CatalogTiles.BuildGenreChip(".", CreateSelectGenreCommandBinding()))
        };
        genres.Bind(ItemsControl.ItemsSourceProperty, new Binding());
        panel.Children.Add(genres);
        return panel;
    });

    /// <summary>The page's own view model: a name lookup (ElementName) finds no name scope in a code-built template.</summary>
    private static Binding CreateSelectGenreCommandBinding() => new("DataContext.SelectGenreCommand")
    {
        RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ExploreView) }
    };
}
