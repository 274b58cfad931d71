/*
 * Builds catalog tiles as Avalonia controls in code and wraps the builders in data templates, so
 * each item an ItemsControl shows gets its own new control tree. Every tile binds its text to
 * paths on the item it shows. Its buttons find their commands by walking up the visual tree to an
 * ancestor ItemsControl and reading the command off that ancestor's DataContext. Theme colours are
 * bound by resource key, not set once, so they follow later resource changes; the private Text
 * helper applies this to each label. Callers choose only sizes and margins for title cards, and
 * the path to the genre for chips.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.PC.Behaviors;
using JalriTia.PC.Converters;

namespace JalriTia.PC.Views;

/// <summary>
/// The tiles the code-built Discover and Explore pages share: a title card (cover or gradient
/// placeholder, name, genre, rating and lowest price) that opens the title, a genre chip that
/// selects its genre, and an author card. Commands come from the DataContext of the nearest
/// ItemsControl, which is the page's view model.
/// </summary>
public static class CatalogTiles
{
    /// <summary>
    /// The lambda discards the item and container arguments because every value reaches the tile
    /// through bindings on its DataContext. FuncDataTemplate&lt;TitleSummaryVm&gt; matches only
    /// items of that type.
    /// </summary>
    public static IDataTemplate TitleCardTemplate(double width, double coverHeight, Thickness margin) =>
        new FuncDataTemplate<TitleSummaryVm>((_, _) => BuildTitleTile(width, coverHeight, margin));

    /// <summary>
    /// Author cards take no size arguments; their width of 150 is set in BuildAuthorCard.
    /// </summary>
    public static IDataTemplate AuthorCardTemplate() =>
        new FuncDataTemplate<AuthorSummaryVm>((_, _) => BuildAuthorCard());

    /// <summary>A chip for a genre; <paramref name="genrePath"/> leads from the item to the GenreVm it selects.</summary>
    public static IDataTemplate GenreChipTemplate<T>(string genrePath) =>
        new FuncDataTemplate<T>((_, _) => BuildGenreChip(genrePath));

    /// <summary>The chip's SelectGenreCommand comes from <paramref name="selectGenreCommand"/>, or else from the nearest ItemsControl.</summary>
    public static Control BuildGenreChip(string genrePath, Binding? selectGenreCommand = null)
    {
        var chip = new Button
        {
            Margin = new Thickness(0, 0, 8, 8),
            CornerRadius = new CornerRadius(14),
            Padding = new Thickness(12, 6),
        };
        // With "." the item itself is the genre, so the label path is plain "Name". Any other path
        // gets ".Name" appended; for example "Parent" becomes "Parent.Name".
        chip.Bind(ContentControl.ContentProperty, new Binding(genrePath == "." ? "Name" : genrePath + ".Name"));
        // A binding passed in by the caller takes priority. With null, the chip looks up the
        // nearest ItemsControl's view model instead.
        chip.Bind(Button.CommandProperty, selectGenreCommand ?? FromItemsControl("SelectGenreCommand"));
        // The parameter uses the same path as the label, so the command receives the genre object
        // itself: "." passes the whole item, and "Parent" passes the item's Parent.
        chip.Bind(Button.CommandParameterProperty, new Binding(genrePath));
        return chip;
    }

    /// <summary>
    /// The "DataContext." prefix makes the path continue from the ancestor ItemsControl into its
    /// view model. Only the innermost ItemsControl ancestor is used, so that control's DataContext
    /// must expose the named command.
    /// </summary>
    private static Binding FromItemsControl(string commandPath) =>
        new("DataContext." + commandPath)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(ItemsControl),
            },
        };

    private static Control BuildTitleTile(double width, double coverHeight, Thickness margin)
    {
        var tile = new Button
        {
            Width = width,
            Margin = margin,
            Padding = new Thickness(0),
            CornerRadius = new CornerRadius(10),
        };
        // Adds the "tile" class, which styles can target with a class selector.
        tile.Classes.Add("tile");
        tile.Bind(Button.CommandProperty, FromItemsControl("OpenTitleCommand"));
        // A Binding with no path binds to the item itself, so OpenTitleCommand receives the whole
        // TitleSummaryVm.
        tile.Bind(Button.CommandParameterProperty, new Binding());

        var layout = new StackPanel { Spacing = 0 };
        tile.Content = layout;

        // A single Grid cell lays the placeholder and the cover on top of each other. The fixed
        // height and ClipToBounds keep a UniformToFill image from spilling past coverHeight.
        var coverArea = new Grid { Height = coverHeight, ClipToBounds = true };
        layout.Children.Add(coverArea);

        // Only the top corners are rounded, matching the tile's radius of 10 above the details
        // area.
        var placeholder = new Border { CornerRadius = new CornerRadius(10, 10, 0, 0) };
        coverArea.Children.Add(placeholder);
        // Id and Name together are passed to the converter, whose result becomes the placeholder's
        // background brush.
        placeholder.Bind(Border.BackgroundProperty, new MultiBinding
        {
            Converter = TitleGradientBrushConverter.Instance,
            Bindings =
            {
                new Binding("Id"),
                new Binding("Name"),
            },
        });

        var placeholderText = new TextBlock
        {
            Foreground = new ImmutableSolidColorBrush(0xFFFFFFFF),
            FontWeight = FontWeight.Bold,
            FontSize = 14,
            Opacity = 0.95,
            TextAlignment = TextAlignment.Center,
            TextWrapping = TextWrapping.Wrap,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Padding = new Thickness(10),
        };
        placeholderText.Bind(TextBlock.TextProperty, new Binding("Name") { Converter = TitleWrappedTextConverter.Instance });
        placeholder.Child = placeholderText;

        // The image is added after the placeholder, so it draws on top. While it has no Source it
        // draws nothing, and the placeholder shows through.
        var cover = new Image { Stretch = Stretch.UniformToFill };
        coverArea.Children.Add(cover);
        // Binds with no path, so the whole item goes to the converter. The converter's result sets
        // the attached CoverImageLoader.TitleIdProperty on this image.
        cover.Bind(CoverImageLoader.TitleIdProperty, new Binding { Converter = TitleCoverIdConverter.Instance });

        var details = new StackPanel
        {
            Spacing = 3,
            Margin = new Thickness(10, 8, 10, 10),
        };
        layout.Children.Add(details);

        details.Children.Add(Text("Name", 13, "TextPrimaryBrush", FontWeight.Bold));
        details.Children.Add(Text("GenreName", 11, "TextSecondaryBrush"));

        var statsRow = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
        };
        details.Children.Add(statsRow);
        // The star's gold colour is a fixed brush, not a theme resource, so it stays the same in
        // every theme.
        statsRow.Children.Add(new TextBlock
        {
            Text = "★",
            FontSize = 11,
            Foreground = new ImmutableSolidColorBrush(0xFFD4AF37),
        });
        // The "0.0" format keeps one decimal place; for example, a rating of 4.27 shows as "4.3".
        statsRow.Children.Add(Text("RatingAvg", 11, "TextSecondaryBrush", format: "{0:0.0}"));
        // "{0:0}" rounds to a whole number; for example, 1499.6 shows as "· from ₦1500".
        statsRow.Children.Add(Text("LowestPrice", 11, "AccentBrush", FontWeight.Bold, "· from ₦{0:0}"));

        return tile;
    }

    private static Control BuildAuthorCard()
    {
        // An author card is a plain Border with no command, unlike the title tile, which is a
        // Button.
        var card = new Border
        {
            Width = 150,
            Margin = new Thickness(0, 0, 10, 0),
            Padding = new Thickness(12),
        };
        card.Classes.Add("tile");

        var details = new StackPanel { Spacing = 4 };
        card.Child = details;
        details.Children.Add(Text("AuthorName", 13, "TextPrimaryBrush", FontWeight.Bold));

        var verified = new TextBlock { Text = "✓ Verified", FontSize = 11 };
        verified.Bind(TextBlock.ForegroundProperty, verified.GetResourceObservable("AccentBrush"));
        // The line shows only while IsVerified is true; when hidden it takes no layout space in
        // the stack.
        verified.Bind(Visual.IsVisibleProperty, new Binding("IsVerified"));
        details.Children.Add(verified);

        // For example, a TitleCount of 12 shows as "12 titles".
        details.Children.Add(Text("TitleCount", 11, "TextSecondaryBrush", format: "{0} titles"));
        details.Children.Add(Text("ActivityCount", 11, "TextSecondaryBrush", format: "{0} lately"));
        return card;
    }

    /// <summary>
    /// The weight defaults to Normal. A null format shows the raw value. Long text is cut with an
    /// ellipsis, and the foreground comes from the brush key resolved from the text block's own
    /// place in the tree.
    /// </summary>
    private static TextBlock Text(string path, double fontSize, string brushKey, FontWeight? weight = null, string? format = null)
    {
        var text = new TextBlock
        {
            FontSize = fontSize,
            FontWeight = weight ?? FontWeight.Normal,
            TextTrimming = TextTrimming.CharacterEllipsis,
        };
        text.Bind(TextBlock.TextProperty, new Binding(path) { StringFormat = format });
        text.Bind(TextBlock.ForegroundProperty, text.GetResourceObservable(brushKey));
        return text;
    }
}
