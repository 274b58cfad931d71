/*
 * Builds one genre group for the genre drawers: a borderless header button bound to the item's
 * Name, then a wrapping list of genre chips made from the item's own elements. Every button runs
 * SelectGenreCommand, taken from the nearest UserControl's view model. The header passes the
 * group's Parent, and each chip passes its own GenreVm.
 */
using JalriTia.Domain.Dtos.ContentDtos;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace JalriTia.PC.Views;

public partial class DiscoverView : UserControl
{
    /// <summary>One group of a genre drawer (Discover's and Explore's): its parent genre as a header, then its children as chips.</summary>
    internal static Control BuildGenreGroup()
    {
        var panel = new StackPanel
        {
            Spacing = 6,
            Margin = new Thickness(0, 4, 0, 12)
        };

        var header = new Button();
        header.Bind(ContentControl.ContentProperty, new Binding("Name"));
        header.FontWeight = FontWeight.Bold;
        header.HorizontalAlignment = HorizontalAlignment.Left;
        // Zero padding, a transparent background and no border make the header read as a heading
        // while it still works as a button.
        header.Padding = new Thickness(0, 0, 0, 0);
        header.Background = Brushes.Transparent;
        header.BorderThickness = new Thickness(0, 0, 0, 0);
        header.Bind(TemplatedControl.ForegroundProperty, header.GetResourceObservable("TextPrimaryBrush"));
        header.Bind(Button.CommandProperty, CreateSelectGenreCommandBinding());
        // Clicking the header selects the group's Parent genre, not any of its children.
        header.Bind(Button.CommandParameterProperty, new Binding("Parent"));
        panel.Children.Add(header);

        var genres = new ItemsControl();
        // The group item itself is the items source, so its elements become the chips. Only
        // GenreVm elements match the chip template below.
        genres.Bind(ItemsControl.ItemsSourceProperty, new Binding());
        // A WrapPanel moves chips to a new row once the drawer's width is used up.
        genres.ItemsPanel = new FuncTemplate<Panel?>(() => new WrapPanel());
        genres.ItemTemplate = new FuncDataTemplate<GenreVm>((_, _) => BuildGenreButton());
        panel.Children.Add(genres);

        return panel;
    }

    private static Control BuildGenreButton()
    {
        var button = new Button();
        button.Bind(ContentControl.ContentProperty, new Binding("Name"));
        button.Margin = new Thickness(0, 0, 6, 6);
        button.CornerRadius = new CornerRadius(14);
        button.Padding = new Thickness(10, 4, 10, 4);
        button.FontSize = 12;
        // Inside a chip, the nearest ItemsControl is the inner genres list, whose DataContext is
        // the group, not the page. The lookup therefore goes up to the UserControl.
        button.Bind(Button.CommandProperty, CreateSelectGenreCommandBinding());
        button.Bind(Button.CommandParameterProperty, new Binding());
        return button;
    }

    private static Binding CreateSelectGenreCommandBinding()
    {
        // The view model of the page the drawer sits in: a name lookup (ElementName) finds no name scope in a code-built template.
        return new Binding("DataContext.SelectGenreCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        };
    }
}
