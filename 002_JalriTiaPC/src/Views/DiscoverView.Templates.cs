/*
 * Supplies the Discover page's item templates and item panels by delegating to CatalogTiles with
 * fixed sizes. Grid title cards are 176 wide with 140-high covers and a right and bottom margin of
 * 12. Shelf cards are 132 by 110 with only a right margin of 10. Every book and author shelf gets
 * a new horizontal StackPanel, while chip and title lists wrap.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using JalriTia.Client.Models;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.PC.Views;

/// <summary>The item templates and item panels the code-built Discover page asks for.</summary>
public partial class DiscoverView
{
    private static IDataTemplate BuildTitleCardTemplate() => CatalogTiles.TitleCardTemplate(176, 140, new Thickness(0, 0, 12, 12));

    private static IDataTemplate BuildShelfTitleCardTemplate() => CatalogTiles.TitleCardTemplate(132, 110, new Thickness(0, 0, 10, 0));

    private static IDataTemplate BuildShelfAuthorCardTemplate() => CatalogTiles.AuthorCardTemplate();

    /// <summary>
    /// The chip binds through "Parent", so its label is the group's Parent.Name and clicking it
    /// selects the parent genre.
    /// </summary>
    private static Control BuildGenreChip(GenreGroupItem group) => CatalogTiles.BuildGenreChip(nameof(GenreGroupItem.Parent));

    /// <summary>
    /// With "." the chip binds the GenreVm item directly for both its label and its command
    /// parameter.
    /// </summary>
    private static Control BuildTrendingGenreChip(GenreVm genre) => CatalogTiles.BuildGenreChip(".");

    private static Panel BuildGenreChipsItemsPanel() => new WrapPanel();

    private static Panel BuildTrendingGenresItemsPanel() => new WrapPanel();

    private static Panel BuildTitlesItemsPanel() => new WrapPanel();

    /// <summary>
    /// Each call returns a new panel, which lets every shelf below have its own instance.
    /// </summary>
    private static Panel BuildShelfItemsPanel() => new StackPanel { Orientation = Orientation.Horizontal };

    private static Panel BuildPopularBooksItemsPanel() => BuildShelfItemsPanel();

    private static Panel BuildMostViewedBooksItemsPanel() => BuildShelfItemsPanel();

    private static Panel BuildMostDiscussedBooksItemsPanel() => BuildShelfItemsPanel();

    private static Panel BuildPopularAuthorsItemsPanel() => BuildShelfItemsPanel();

    private static Panel BuildMostViewedAuthorsItemsPanel() => BuildShelfItemsPanel();

    private static Panel BuildMostDiscussedAuthorsItemsPanel() => BuildShelfItemsPanel();
}
