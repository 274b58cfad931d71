/*
 * Builds in code the card shown for each title summary in an explore list. The card is a button
 * whose command is found on the enclosing ItemsControl's data context and whose parameter is the
 * item itself. Its cover area stacks an image, set through CoverImageLoader, over a gradient
 * placeholder that shows the wrapped title. Below it, a details stack shows the title, author,
 * rating and price. Text colors come from theme resources through GetResourceObservable, so they
 * update when those resources change.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.PC.Behaviors;
using JalriTia.PC.Converters;

namespace JalriTia.PC.Views;

public partial class ExploreView : UserControl
{
    public ExploreView() => InitializeComponent();
    private void InitializeComponent() => AvaloniaXamlLoader.Load(this);

    /// <summary>
    /// Both template arguments are ignored, so each realized item gets a new tile, and all of its
    /// data arrives through bindings on the item set as DataContext.
    /// </summary>
    private static FuncDataTemplate<TitleSummaryVm> CreateTitleTileTemplate() =>
        new FuncDataTemplate<TitleSummaryVm>((_, _) => BuildTitleTile());

    private static Control BuildTitleTile()
    {
        var tile = new Button
        {
            Width = 176,
            Margin = new Thickness(0, 0, 12, 12),
            Padding = new Thickness(0),
            CornerRadius = new CornerRadius(10),
        };
        tile.Classes.Add("tile");
        // The tile's own DataContext is the TitleSummaryVm, so the command is looked up on the
        // nearest ItemsControl ancestor's DataContext; without RelativeSource the path would be
        // resolved against the item.
        tile.Bind(Button.CommandProperty, new Binding("DataContext.OpenTitleCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(ItemsControl),
            },
        });
        // A pathless Binding targets the DataContext itself, so the command receives the whole
        // TitleSummaryVm.
        tile.Bind(Button.CommandParameterProperty, new Binding());

        var layout = new StackPanel { Spacing = 0 };
        tile.Content = layout;

        // ClipToBounds keeps the UniformToFill cover, which may overflow one axis, inside the
        // 140-pixel band.
        var coverArea = new Grid { Height = 140, ClipToBounds = true };
        layout.Children.Add(coverArea);

        var placeholder = new Border { CornerRadius = new CornerRadius(10, 10, 0, 0) };
        coverArea.Children.Add(placeholder);
        // Id and Title both go to the converter, which produces the placeholder's background
        // brush.
        placeholder.Bind(Border.BackgroundProperty, new MultiBinding
        {
            Converter = TitleGradientBrushConverter.Instance,
            Bindings =
            {
                new Binding("Id"),
                new Binding("Title"),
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
        placeholderText.Bind(TextBlock.TextProperty, new Binding("Title")
        {
            Converter = TitleWrappedTextConverter.Instance,
        });
        placeholder.Child = placeholderText;

        // Added after the placeholder, so in the Grid the image draws on top; while it has no
        // source, the placeholder shows through.
        var cover = new Image { Stretch = Stretch.UniformToFill };
        coverArea.Children.Add(cover);
        // A pathless binding hands the whole item to TitleCoverIdConverter, and the result sets
        // the loader's attached TitleId on this image.
        cover.Bind(CoverImageLoader.TitleIdProperty, new Binding
        {
            Converter = TitleCoverIdConverter.Instance,
        });

        var details = new StackPanel
        {
            Spacing = 3,
            Margin = new Thickness(10, 8, 10, 10),
        };
        layout.Children.Add(details);

        var titleText = new TextBlock
        {
            FontWeight = FontWeight.Bold,
            FontSize = 13,
            TextTrimming = TextTrimming.CharacterEllipsis,
        };
        titleText.Bind(TextBlock.TextProperty, new Binding("Title"));
        // Theme brushes are bound rather than assigned, so the tile follows later resource
        // changes.
        titleText.Bind(TextBlock.ForegroundProperty, titleText.GetResourceObservable("TextPrimaryBrush"));
        details.Children.Add(titleText);

        var authorText = new TextBlock
        {
            FontSize = 11,
            TextTrimming = TextTrimming.CharacterEllipsis,
        };
        authorText.Bind(TextBlock.TextProperty, new Binding("AuthorName"));
        authorText.Bind(TextBlock.ForegroundProperty, authorText.GetResourceObservable("TextSecondaryBrush"));
        details.Children.Add(authorText);

        var statsRow = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
        };
        details.Children.Add(statsRow);

        statsRow.Children.Add(new TextBlock
        {
            Text = "★",
            FontSize = 11,
            Foreground = new ImmutableSolidColorBrush(0xFFD4AF37),
        });

        var ratingText = new TextBlock { FontSize = 11 };
        // One decimal place, e.g. 4 shows as "4.0" and 4.26 as "4.3".
        ratingText.Bind(TextBlock.TextProperty, new Binding("AverageRating") { StringFormat = "{0:0.0}" });
        ratingText.Bind(TextBlock.ForegroundProperty, ratingText.GetResourceObservable("TextSecondaryBrush"));
        statsRow.Children.Add(ratingText);

        var priceText = new TextBlock
        {
            FontSize = 11,
            FontWeight = FontWeight.Bold,
        };
        // Rounded to whole naira, e.g. 2499.6 shows as "· from ₦2500".
        priceText.Bind(TextBlock.TextProperty, new Binding("MinPrice") { StringFormat = "· from ₦{0:0}" });
        priceText.Bind(TextBlock.ForegroundProperty, priceText.GetResourceObservable("AccentBrush"));
        statsRow.Children.Add(priceText);

        return tile;
    }
}
