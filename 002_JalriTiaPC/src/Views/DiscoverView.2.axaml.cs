/*
 * Builds, in code, the tile shown for each title summary in the discover list.
 * CreateTitleTileTemplate wraps BuildTitleTile in a data template, so each item gets its own tile.
 * The item's DataContext feeds every binding. Clicking a tile runs the list's OpenTitleCommand
 * with that item. Text colours follow theme resources through BindForeground, except the fixed
 * white placeholder text and the gold star.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.PC.Behaviors;
using JalriTia.PC.Converters;

namespace JalriTia.PC.Views;

public partial class DiscoverView : UserControl
{
    public DiscoverView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Loads the compiled XAML for this control, which the constructor relies on before the view is
    /// used.
    /// </summary>
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private static IDataTemplate CreateTitleTileTemplate()
    {
        // Both lambda arguments are ignored. The template host supplies the item as DataContext,
        // so the path-based bindings inside the tile resolve against it.
        return new FuncDataTemplate<TitleSummaryVm>((_, _) => BuildTitleTile());
    }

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
        // The tile's DataContext is the item, not the list's view model, so the command is found
        // on the nearest ItemsControl ancestor's DataContext.
        tile.Bind(Button.CommandProperty, new Binding("DataContext.OpenTitleCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(ItemsControl)
            }
        });
        // A Binding with no path yields the DataContext itself, so the command receives the whole
        // TitleSummaryVm.
        tile.Bind(Button.CommandParameterProperty, new Binding());

        var placeholder = new Border
        {
            CornerRadius = new CornerRadius(10, 10, 0, 0)
        };
        // Genre and title together pick the gradient, giving each tile a colour of its own while
        // no cover is shown.
        placeholder.Bind(Border.BackgroundProperty, new MultiBinding
        {
            Converter = TitleGradientBrushConverter.Instance,
            Bindings =
            {
                new Binding("Genre"),
                new Binding("Title")
            }
        });

        var placeholderText = new TextBlock();
        placeholderText.Bind(TextBlock.TextProperty, new Binding("Title")
        {
            Converter = TitleWrappedTextConverter.Instance
        });
        // White is fixed rather than theme-bound because the text always sits on the gradient.
        placeholderText.Foreground = new ImmutableSolidColorBrush(0xFFFFFFFF);
        placeholderText.FontWeight = FontWeight.Bold;
        placeholderText.FontSize = 14;
        placeholderText.Opacity = 0.95;
        placeholderText.TextAlignment = TextAlignment.Center;
        placeholderText.TextWrapping = TextWrapping.Wrap;
        placeholderText.HorizontalAlignment = HorizontalAlignment.Center;
        placeholderText.VerticalAlignment = VerticalAlignment.Center;
        placeholderText.Padding = new Thickness(10);
        placeholder.Child = placeholderText;

        var cover = new Image
        {
            Stretch = Stretch.UniformToFill
        };
        // The path-less binding hands the whole item to the converter, which derives the id given
        // to CoverImageLoader's attached property.
        cover.Bind(CoverImageLoader.TitleIdProperty, new Binding
        {
            Converter = TitleCoverIdConverter.Instance
        });

        // Both children share one grid cell. The cover is added last, so it draws over the
        // placeholder. ClipToBounds trims the UniformToFill overflow past the 140-pixel height.
        var coverArea = new Grid
        {
            Height = 140,
            ClipToBounds = true
        };
        coverArea.Children.Add(placeholder);
        coverArea.Children.Add(cover);

        var titleText = new TextBlock();
        titleText.Bind(TextBlock.TextProperty, new Binding("Title"));
        titleText.FontWeight = FontWeight.Bold;
        titleText.FontSize = 13;
        titleText.TextTrimming = TextTrimming.CharacterEllipsis;
        BindForeground(titleText, "TextPrimaryBrush");

        var subtitleText = new TextBlock();
        subtitleText.Bind(TextBlock.TextProperty, new Binding("AuthorName"));
        subtitleText.FontSize = 11;
        BindForeground(subtitleText, "TextSecondaryBrush");
        subtitleText.TextTrimming = TextTrimming.CharacterEllipsis;

        var starText = new TextBlock
        {
            Text = "★",
            FontSize = 11,
            Foreground = new ImmutableSolidColorBrush(0xFFD4AF37)
        };

        var ratingText = new TextBlock();
        // A rating of 4.27 displays as "4.3".
        ratingText.Bind(TextBlock.TextProperty, new Binding("AverageRating")
        {
            StringFormat = "{0:0.0}"
        });
        ratingText.FontSize = 11;
        BindForeground(ratingText, "TextSecondaryBrush");

        var priceText = new TextBlock();
        // A MinPrice of 1499.6 displays as "· from ₦1500", since the format keeps no decimals.
        priceText.Bind(TextBlock.TextProperty, new Binding("MinPrice")
        {
            StringFormat = "· from ₦{0:0}"
        });
        priceText.FontSize = 11;
        priceText.FontWeight = FontWeight.Bold;
        BindForeground(priceText, "AccentBrush");

        var ratingRow = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4
        };
        ratingRow.Children.Add(starText);
        ratingRow.Children.Add(ratingText);
        ratingRow.Children.Add(priceText);

        var info = new StackPanel
        {
            Spacing = 3,
            Margin = new Thickness(10, 8, 10, 10)
        };
        info.Children.Add(titleText);
        info.Children.Add(subtitleText);
        info.Children.Add(ratingRow);

        // Zero spacing keeps the text block flush against the cover area.
        var content = new StackPanel
        {
            Spacing = 0
        };
        content.Children.Add(coverArea);
        content.Children.Add(info);

        tile.Content = content;
        return tile;
    }

    private static void BindForeground(TextBlock textBlock, string resourceKey)
    {
        // The resource observable keeps tracking the key, so the brush follows later changes to
        // that resource, such as a theme switch.
        textBlock.Bind(TextBlock.ForegroundProperty, textBlock.GetResourceObservable(resourceKey));
    }
}
