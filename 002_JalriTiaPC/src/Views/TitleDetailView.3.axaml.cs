/*
 * Builds in code the visual trees for two item templates: a fixed-width tile for each edition and
 * a full-width row for each chapter. Each button takes its command from the DataContext of the
 * nearest ItemsControl above it and passes its own item as the command parameter. Text colours
 * come from theme resources that stay bound, so they update whenever those resources change.
 */
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Models;
using JalriTia.PC.Converters;
using JalriTia.PC.Services;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

namespace JalriTia.PC.Views;

public partial class TitleDetailView : UserControl
{
    /// <summary>
    /// Each item's own DataContext is the item itself, so the binding climbs to the enclosing
    /// ItemsControl to reach the list's view model. For example, "OpenEditionCommand" becomes the
    /// path "DataContext.OpenEditionCommand" on that ancestor.
    /// </summary>
    private static Binding ItemsHostCommand(string commandName) =>
        new Binding("DataContext." + commandName)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(ItemsControl)
            }
        };

    private static void BindBrush(TextBlock textBlock, string resourceKey)
    {
        // The resource observable pushes the brush again whenever the resource changes, so a theme
        // switch recolours existing text.
        textBlock.Bind(TextBlock.ForegroundProperty, textBlock.GetResourceObservable(resourceKey));
    }

    private static Button BuildEditionTile()
    {
        var button = new Button
        {
            Width = 140,
            Margin = new Thickness(0, 0, 8, 8),
            Padding = new Thickness(10),
            CornerRadius = new CornerRadius(8)
        };
        button.Classes.Add("tile");
        button.Bind(Button.CommandProperty, ItemsHostCommand("OpenEditionCommand"));
        // A path-less Binding passes the whole bound item as the parameter, so the command knows
        // which edition was clicked.
        button.Bind(Button.CommandParameterProperty, new Binding());

        var panel = new StackPanel { Spacing = 2 };
        button.Content = panel;

        var label = new TextBlock();
        panel.Children.Add(label);
        // With no path, the converter receives the whole edition object and builds the label from
        // it.
        label.Bind(TextBlock.TextProperty, new Binding { Converter = EditionLabelConverter.Instance });
        label.FontWeight = FontWeight.Bold;
        label.FontSize = 12;
        BindBrush(label, "TextPrimaryBrush");

        var chapters = new TextBlock();
        panel.Children.Add(chapters);
        // For an edition with 12 chapters this shows "12 chapters".
        chapters.Bind(TextBlock.TextProperty, new Binding("Chapters.Count") { StringFormat = "{0} chapters" });
        chapters.FontSize = 11;
        BindBrush(chapters, "TextSecondaryBrush");

        return button;
    }

    private static Button BuildChapterRow()
    {
        var button = new Button
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Left,
            Margin = new Thickness(0, 0, 0, 4),
            Padding = new Thickness(12, 10, 12, 10),
            CornerRadius = new CornerRadius(8)
        };
        button.Classes.Add("tile");
        button.Bind(Button.CommandProperty, ItemsHostCommand("OpenChapterCommand"));
        button.Bind(Button.CommandParameterProperty, new Binding());

        // The star column gives the title the remaining width, and the Auto column fits whichever
        // badge is showing.
        var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        button.Content = grid;

        var title = new TextBlock();
        grid.Children.Add(title);
        Grid.SetColumn(title, 0);
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        BindBrush(title, "TextPrimaryBrush");

        var free = new TextBlock();
        grid.Children.Add(free);
        Grid.SetColumn(free, 1);
        free.Text = "FREE";
        free.FontSize = 11;
        free.FontWeight = FontWeight.Bold;
        BindBrush(free, "AccentBrush");
        // The FREE label and the locked panel share column 1, so each one's flag decides whether
        // it shows.
        free.Bind(Visual.IsVisibleProperty, new Binding("IsFree"));
        free.VerticalAlignment = VerticalAlignment.Center;

        var locked = new StackPanel();
        grid.Children.Add(locked);
        Grid.SetColumn(locked, 1);
        locked.Orientation = Orientation.Horizontal;
        locked.Spacing = 4;
        locked.Bind(Visual.IsVisibleProperty, new Binding("IsLocked"));
        locked.VerticalAlignment = VerticalAlignment.Center;

        var lockIcon = new TextBlock
        {
            Text = "🔒",
            FontSize = 11,
            Opacity = 0.7
        };
        locked.Children.Add(lockIcon);

        var price = new TextBlock();
        locked.Children.Add(price);
        // The "0" format shows the price with no decimal places, so 12.4 displays as "12 coins".
        price.Bind(TextBlock.TextProperty, new Binding("CoinPrice") { StringFormat = "{0:0} coins" });
        price.FontSize = 11;
        price.FontWeight = FontWeight.Bold;
        BindBrush(price, "TextSecondaryBrush");

        return button;
    }
}
