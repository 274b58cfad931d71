/*
 * Supplies the item templates and item panels that BuildLayout asks for, reusing CatalogTiles with
 * the same card sizes the Discover page uses. Each panel template is a FuncTemplate that builds a
 * new panel for every ItemsControl. Genre group panels in the drawer are built by
 * DiscoverView.BuildGenreGroup, so both pages share one group layout.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using JalriTia.Client.Models;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.PC.Views;

/// <summary>The item templates and item panels the code-built Explore page (BuildLayout) asks for.</summary>
public partial class ExploreView
{
    /// <summary>
    /// The page has no markup: InitializeComponent only runs BuildLayout to build the control tree
    /// in code.
    /// </summary>
    private void InitializeComponent() => BuildLayout();

    private static IDataTemplate CreateTitleCardTemplate() => CatalogTiles.TitleCardTemplate(176, 140, new Thickness(0, 0, 12, 12));

    private static IDataTemplate CreateShelfTitleCardTemplate() => CatalogTiles.TitleCardTemplate(132, 110, new Thickness(0, 0, 10, 0));

    private static IDataTemplate CreateShelfGenreChipTemplate() => CatalogTiles.GenreChipTemplate<GenreVm>(".");

    private static IDataTemplate CreateTrendingGenreTemplate() => CatalogTiles.GenreChipTemplate<GenreVm>(".");

    /// <summary>
    /// Group chips bind through Parent, so each chip shows and selects the group's parent genre.
    /// </summary>
    private static IDataTemplate CreateGenreGroupChipTemplate() => CatalogTiles.GenreChipTemplate<GenreGroupItem>(nameof(GenreGroupItem.Parent));

    /// <summary>
    /// A panel can have only one parent, so the template must create a new WrapPanel for each
    /// ItemsControl that uses it rather than share one.
    /// </summary>
    private static ITemplate<Panel?> CreateGenreGroupsItemsPanel() => new FuncTemplate<Panel?>(() => new WrapPanel());

    private static ITemplate<Panel?> CreateGenreChipsItemsPanel() => new FuncTemplate<Panel?>(() => new WrapPanel());

    private static ITemplate<Panel?> CreateTrendingGenresItemsPanel() => new FuncTemplate<Panel?>(() => new WrapPanel());

    private static ITemplate<Panel?> CreateTitleGridItemsPanel() => new FuncTemplate<Panel?>(() => new WrapPanel());

    private static ITemplate<Panel?> CreateShelfItemsPanel() => new FuncTemplate<Panel?>(() => new StackPanel { Orientation = Orientation.Horizontal });

    private static IDataTemplate CreateGenreGroupPanelTemplate() => new FuncDataTemplate<GenreGroupItem>((_, _) => DiscoverView.BuildGenreGroup());
}
