/*
 * Builds, in code, the card that shows one review, with every value bound to properties of
 * whatever DataContext the card inherits. Brushes come from theme resources through observables,
 * so colours follow resource changes after the card is built. The name and rating sit on one
 * header row, with the body and date stacked below.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Avalonia.VisualTree;
using JalriTia.Client.Api;
using JalriTia.Client.Services;
using JalriTia.Domain.Enums;
using JalriTia.Domain.Models;
using JalriTia.PC.Converters;
using JalriTia.PC.Services;
using JalriTia.PC.Services.Platform;
using JalriTia.PC.ViewModels;

namespace JalriTia.PC.Views;

public partial class TitleDetailView : UserControl
{
    /// <summary>
    /// Returns null whenever DataContext is not a TitleDetailViewModel, for example before a
    /// context has been assigned.
    /// </summary>
    public TitleDetailViewModel? ViewModel => DataContext as TitleDetailViewModel;

    /// <summary>
    /// Each call returns a new, unattached card, and text appears only once it gets a DataContext
    /// that exposes UserName, Rating, Content and CreatedAt.
    /// </summary>
    private static Control BuildReviewItem()
    {
        var card = new Border
        {
            CornerRadius = new CornerRadius(8),
            Padding = new Thickness(12),
            Margin = new Thickness(0, 0, 0, 8)
        };
        // The resource observable re-applies the brush whenever the resource changes, and it
        // resolves only once the card sits where the key can be found.
        card.Bind(Border.BackgroundProperty, card.GetResourceObservable("SurfaceVariantBrush"));

        var content = new StackPanel { Spacing = 4 };
        card.Child = content;

        // With "*,Auto", the name takes the remaining width and the rating keeps its natural width
        // at the right edge.
        var header = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        content.Children.Add(header);

        var nameText = new TextBlock
        {
            FontWeight = FontWeight.Bold,
            FontSize = 13
        };
        Grid.SetColumn(nameText, 0);
        nameText.Bind(TextBlock.TextProperty, new Binding("UserName"));
        nameText.Bind(TextBlock.ForegroundProperty, nameText.GetResourceObservable("TextPrimaryBrush"));
        header.Children.Add(nameText);

        var ratingPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 3
        };
        Grid.SetColumn(ratingPanel, 1);
        header.Children.Add(ratingPanel);

        // The star uses a fixed brush rather than a theme resource, so its colour stays the same
        // in every theme.
        ratingPanel.Children.Add(new TextBlock
        {
            Text = "★",
            Foreground = new ImmutableSolidColorBrush(0xFFD4AF37),
            FontSize = 12
        });

        var ratingText = new TextBlock
        {
            FontWeight = FontWeight.Bold,
            FontSize = 12
        };
        ratingText.Bind(TextBlock.TextProperty, new Binding("Rating"));
        ratingText.Bind(TextBlock.ForegroundProperty, ratingText.GetResourceObservable("TextPrimaryBrush"));
        ratingPanel.Children.Add(ratingText);

        var bodyText = new TextBlock
        {
            FontSize = 13,
            TextWrapping = TextWrapping.Wrap
        };
        bodyText.Bind(TextBlock.TextProperty, new Binding("Content"));
        bodyText.Bind(TextBlock.ForegroundProperty, bodyText.GetResourceObservable("TextSecondaryBrush"));
        // Visibility is driven by the same Content binding through the converter, so an empty
        // review body need not leave a blank text line.
        bodyText.Bind(Visual.IsVisibleProperty, new Binding("Content") { Converter = StringNotEmptyConverter.Instance });
        content.Children.Add(bodyText);

        var dateText = new TextBlock
        {
            FontSize = 11,
            Opacity = 0.6
        };
        // The format gives an abbreviated month name, the day without a leading zero and a
        // four-digit year.
        dateText.Bind(TextBlock.TextProperty, new Binding("CreatedAt") { StringFormat = "{0:MMM d, yyyy}" });
        dateText.Bind(TextBlock.ForegroundProperty, dateText.GetResourceObservable("TextSecondaryBrush"));
        content.Children.Add(dateText);

        return card;
    }
}
