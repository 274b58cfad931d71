/*
 * Builds the Discover screen in code rather than markup: a header row, a genre filter bar, and a
 * body grid where scrolling content sits under three overlays. Each data-driven element binds by
 * property or command name to the DataContext it inherits, so the view keeps no state of its own
 * beyond its resources and name scope. Theme colours go through SetDynamicResource, so brushes
 * follow resource changes. The three card templates are built and registered as resources before
 * the layout that uses them is created.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using JalriTia.Client.Models;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.PC.Converters;
using JalriTia.PC.ViewModels;

namespace JalriTia.PC.Views;
public partial class DiscoverView : UserControl
{
    public DiscoverView() => InitializeComponent();

    /// <summary>
    /// Body children share one grid cell, and later children draw above earlier ones: the content
    /// is at the bottom, then the loading overlay, then the empty-genre notice, and the genres
    /// drawer on top. The name scope is passed to CreateGenresPanel for registration before it is
    /// attached and completed, because Avalonia refuses registrations on a completed scope.
    /// Resources.Add throws on a duplicate key, so this must run only once per instance.
    /// </summary>
    private void InitializeComponent()
    {
        var nameScope = new NameScope();

        var titleCardTemplate = BuildTitleCardTemplate();
        var shelfTitleCardTemplate = BuildShelfTitleCardTemplate();
        var shelfAuthorCardTemplate = BuildShelfAuthorCardTemplate();
        Resources.Add("TitleCardTemplate", titleCardTemplate);
        Resources.Add("ShelfTitleCardTemplate", shelfTitleCardTemplate);
        Resources.Add("ShelfAuthorCardTemplate", shelfAuthorCardTemplate);

        var root = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,Auto,*"),
            Margin = new Thickness(24)
        };
        SetDynamicResource(root, Panel.BackgroundProperty, "AppBackgroundBrush");
        Content = root;

        root.Children.Add(CreateHeader());
        root.Children.Add(CreateGenreFilterBar());

        var body = new Grid();
        Grid.SetRow(body, 2);
        root.Children.Add(body);

        body.Children.Add(CreateContent(titleCardTemplate, shelfTitleCardTemplate, shelfAuthorCardTemplate));
        body.Children.Add(CreateLoadingOverlay());
        body.Children.Add(CreateEmptyGenreNotice());
        body.Children.Add(CreateGenresPanel(nameScope));

        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    private static Control CreateHeader()
    {
        // The title takes all remaining width, and the unread label and Refresh button are sized
        // to their content on the right.
        var header = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto") };
        Grid.SetRow(header, 0);

        var title = new TextBlock
        {
            Text = "Discover",
            FontSize = 26,
            FontWeight = FontWeight.Bold
        };
        Grid.SetColumn(title, 0);
        SetDynamicResource(title, TextBlock.ForegroundProperty, "TextPrimaryBrush");
        header.Children.Add(title);

        var unread = new TextBlock { Margin = new Thickness(0, 0, 12, 0), VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(unread, 1);
        // The text and visibility come from separate properties. For example, a count of 3 renders
        // as "● 3 unread", and it is shown only while HasUnreadNotifications is true.
        unread.Bind(TextBlock.TextProperty, new Binding("UnreadNotificationCount") { StringFormat = "● {0} unread" });
        unread.Bind(Visual.IsVisibleProperty, new Binding("HasUnreadNotifications"));
        SetDynamicResource(unread, TextBlock.ForegroundProperty, "AccentBrush");
        header.Children.Add(unread);

        var refresh = new Button { Content = "Refresh" };
        Grid.SetColumn(refresh, 2);
        refresh.Bind(Button.CommandProperty, new Binding("RefreshCommand"));
        header.Children.Add(refresh);

        return header;
    }

    private Control CreateGenreFilterBar()
    {
        var bar = new StackPanel
        {
            Margin = new Thickness(0, 16, 0, 16),
            Spacing = 6
        };
        Grid.SetRow(bar, 1);

        // The genre-groups ItemsControl counts as a single child of this WrapPanel. Its own chips
        // are laid out by the panel that BuildGenreChipsItemsPanel returns.
        var chips = new WrapPanel();
        bar.Children.Add(chips);

        var all = new Button
        {
            Content = "All",
            Margin = new Thickness(0, 0, 8, 8),
            CornerRadius = new CornerRadius(14),
            Padding = new Thickness(12, 6)
        };
        all.Bind(Button.CommandProperty, new Binding("ClearGenreFilterCommand"));
        chips.Children.Add(all);

        var genreGroups = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel>(BuildGenreChipsItemsPanel),
            ItemTemplate = new FuncDataTemplate<GenreGroupItem>((group, _) => BuildGenreChip(group))
        };
        genreGroups.Bind(ItemsControl.ItemsSourceProperty, new Binding("GenreGroups"));
        chips.Children.Add(genreGroups);

        var allGenres = new Button
        {
            Content = "All genres →",
            Margin = new Thickness(0, 0, 8, 8),
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0),
            FontWeight = FontWeight.SemiBold
        };
        allGenres.Bind(Button.CommandProperty, new Binding("OpenGenreSheetCommand"));
        SetDynamicResource(allGenres, TemplatedControl.ForegroundProperty, "AccentBrush");
        chips.Children.Add(allGenres);

        var showing = new TextBlock { FontSize = 12 };
        // For example, a selected genre named "Poetry" reads "Showing: Poetry". The line below
        // hides the label while SelectedGenre is null.
        showing.Bind(TextBlock.TextProperty, new Binding("SelectedGenre.Name") { StringFormat = "Showing: {0}" });
        SetDynamicResource(showing, TextBlock.ForegroundProperty, "TextSecondaryBrush");
        showing.Bind(Visual.IsVisibleProperty, new Binding("SelectedGenre") { Converter = ObjectConverters.IsNotNull });
        bar.Children.Add(showing);

        return bar;
    }

    private Control CreateContent(IDataTemplate titleCardTemplate, IDataTemplate shelfTitleCardTemplate, IDataTemplate shelfAuthorCardTemplate)
    {
        // A single vertical ScrollViewer holds the paged title list, the Load more button and the
        // six shelves. Each shelf adds its own horizontal scroller.
        var scroll = new ScrollViewer();
        var content = new StackPanel { Spacing = 28 };
        scroll.Content = content;

        var titles = new ItemsControl
        {
            ItemTemplate = titleCardTemplate,
            ItemsPanel = new FuncTemplate<Panel>(BuildTitlesItemsPanel)
        };
        titles.Bind(ItemsControl.ItemsSourceProperty, new Binding("Titles"));
        content.Children.Add(titles);

        var loadMore = new Button
        {
            Content = "Load more",
            HorizontalAlignment = HorizontalAlignment.Left
        };
        loadMore.Bind(Button.CommandProperty, new Binding("LoadMoreCommand"));
        // Load more is visible only while the view model reports HasMorePages.
        loadMore.Bind(Visual.IsVisibleProperty, new Binding("HasMorePages"));
        content.Children.Add(loadMore);

        // Book shelves share the title-card template, and author shelves share the author-card
        // template. Only the header, the source path and the items-panel factory differ between
        // shelves.
        content.Children.Add(CreateShelf("MOST POPULAR BOOKS", "MostPopularTitles", shelfTitleCardTemplate, BuildPopularBooksItemsPanel));
        content.Children.Add(CreateShelf("MOST VIEWED BOOKS", "MostViewedTitles", shelfTitleCardTemplate, BuildMostViewedBooksItemsPanel));
        content.Children.Add(CreateShelf("MOST DISCUSSED BOOKS", "MostCommentedTitles", shelfTitleCardTemplate, BuildMostDiscussedBooksItemsPanel));
        content.Children.Add(CreateShelf("MOST POPULAR AUTHORS", "MostPopularAuthors", shelfAuthorCardTemplate, BuildPopularAuthorsItemsPanel));
        content.Children.Add(CreateShelf("MOST VIEWED AUTHORS", "MostViewedAuthors", shelfAuthorCardTemplate, BuildMostViewedAuthorsItemsPanel));

        var discussedAuthors = CreateShelf("MOST DISCUSSED AUTHORS", "MostCommentedAuthors", shelfAuthorCardTemplate, BuildMostDiscussedAuthorsItemsPanel);
        // Only the last shelf gets a bottom margin, which leaves 20 units of space at the end of
        // the scrolled content.
        discussedAuthors.Margin = new Thickness(0, 0, 0, 20);
        content.Children.Add(discussedAuthors);

        return scroll;
    }

    /// <summary>
    /// itemsPath is used twice: "MostViewedTitles.Count" drives visibility through
    /// NonZeroToBoolConverter, and "MostViewedTitles" feeds the items. The source property must
    /// therefore expose Count.
    /// </summary>
    private static StackPanel CreateShelf(string header, string itemsPath, IDataTemplate itemTemplate, Func<Panel> itemsPanel)
    {
        var shelf = new StackPanel { Spacing = 8 };
        shelf.Bind(Visual.IsVisibleProperty, new Binding(itemsPath + ".Count") { Converter = NonZeroToBoolConverter.Instance });

        shelf.Children.Add(CreateSectionHeader(header));

        var scroll = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled
        };
        shelf.Children.Add(scroll);

        var items = new ItemsControl
        {
            ItemTemplate = itemTemplate,
            ItemsPanel = new FuncTemplate<Panel>(itemsPanel)
        };
        items.Bind(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
        scroll.Content = items;

        return shelf;
    }

    private static TextBlock CreateSectionHeader(string text)
    {
        // An opacity of 0.6 dims the text further, on top of the secondary brush.
        var header = new TextBlock
        {
            Text = text,
            FontWeight = FontWeight.Bold,
            FontSize = 11,
            Opacity = 0.6
        };
        SetDynamicResource(header, TextBlock.ForegroundProperty, "TextSecondaryBrush");
        return header;
    }

    private static Control CreateLoadingOverlay()
    {
        // Once a background brush is set, the Border is hit-testable. While IsBusy holds, it
        // therefore covers the content beneath and takes its pointer input.
        var overlay = new Border();
        SetDynamicResource(overlay, Border.BackgroundProperty, "OverlayScrimBrush");
        overlay.Bind(Visual.IsVisibleProperty, new Binding("IsBusy"));
        overlay.Child = new TextBlock
        {
            Text = "Loading…",
            Foreground = Brushes.White,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        return overlay;
    }

    private static Control CreateEmptyGenreNotice()
    {
        var notice = new Grid();
        notice.Bind(Visual.IsVisibleProperty, new Binding("IsEmptyGenreResultVisible"));

        // The stretched scrim button fills the cell behind the tile. A click anywhere outside the
        // tile runs the same close command as the OK button.
        notice.Children.Add(CreateScrimButton("CloseEmptyGenreResultCommand"));

        var tile = new Border
        {
            Width = 340,
            Padding = new Thickness(24),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        // The "tile" class lets styles elsewhere supply the tile's look.
        tile.Classes.Add("tile");
        notice.Children.Add(tile);

        var stack = new StackPanel
        {
            Spacing = 10,
            HorizontalAlignment = HorizontalAlignment.Center
        };
        tile.Child = stack;

        var title = new TextBlock
        {
            Text = "No books yet",
            FontSize = 17,
            FontWeight = FontWeight.Bold,
            HorizontalAlignment = HorizontalAlignment.Center
        };
        SetDynamicResource(title, TextBlock.ForegroundProperty, "TextPrimaryBrush");
        stack.Children.Add(title);

        var message = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            TextAlignment = TextAlignment.Center
        };
        // For example, the genre "Poetry" gives "No books in Poetry yet — check back soon!".
        message.Bind(TextBlock.TextProperty, new Binding("SelectedGenre.Name") { StringFormat = "No books in {0} yet — check back soon!" });
        SetDynamicResource(message, TextBlock.ForegroundProperty, "TextSecondaryBrush");
        stack.Children.Add(message);

        var ok = new Button
        {
            Content = "OK",
            HorizontalAlignment = HorizontalAlignment.Center,
            Foreground = Brushes.White,
            Padding = new Thickness(20, 8),
            Margin = new Thickness(0, 6, 0, 0)
        };
        ok.Bind(Button.CommandProperty, new Binding("CloseEmptyGenreResultCommand"));
        SetDynamicResource(ok, TemplatedControl.BackgroundProperty, "AccentBrush");
        stack.Children.Add(ok);

        return notice;
    }

    /// <summary>
    /// Builds a modal side drawer. A full-size scrim closes the sheet on click, and a 400-wide
    /// panel on the right has only its left edge bordered.
    /// </summary>
    private Control CreateGenresPanel(NameScope nameScope)
    {
        var panel = new Grid();
        panel.Bind(Visual.IsVisibleProperty, new Binding("IsGenreSheetOpen"));

        panel.Children.Add(CreateScrimButton("CloseGenreSheetCommand"));

        var drawer = new Border
        {
            Width = 400,
            HorizontalAlignment = HorizontalAlignment.Right,
            BorderThickness = new Thickness(1, 0, 0, 0)
        };
        SetDynamicResource(drawer, Border.BackgroundProperty, "OverlayPanelBrush");
        SetDynamicResource(drawer, Border.BorderBrushProperty, "SurfaceBorderBrush");
        panel.Children.Add(drawer);

        var scroll = new ScrollViewer();
        drawer.Child = scroll;

        var stack = new StackPanel
        {
            Margin = new Thickness(20),
            Spacing = 14
        };
        scroll.Content = stack;

        var header = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto") };
        stack.Children.Add(header);

        var title = new TextBlock
        {
            Text = "Genres",
            FontWeight = FontWeight.Bold,
            FontSize = 18
        };
        Grid.SetColumn(title, 0);
        SetDynamicResource(title, TextBlock.ForegroundProperty, "TextPrimaryBrush");
        header.Children.Add(title);

        var close = new Button { Content = "Close" };
        Grid.SetColumn(close, 1);
        close.Bind(Button.CommandProperty, new Binding("CloseGenreSheetCommand"));
        header.Children.Add(close);

        var search = new TextBox { PlaceholderText = "Search genres…" };
        // TextBox.Text binds two-way by default in Avalonia, so typing writes GenreSearchText back
        // to the view model.
        search.Bind(TextBox.TextProperty, new Binding("GenreSearchText"));
        stack.Children.Add(search);

        var allGenres = new Button
        {
            Content = "All genres",
            HorizontalAlignment = HorizontalAlignment.Left
        };
        // This is the same command as the "All" chip in the filter bar, so both clear the genre
        // filter.
        allGenres.Bind(Button.CommandProperty, new Binding("ClearGenreFilterCommand"));
        stack.Children.Add(allGenres);

        var trending = new StackPanel { Spacing = 8 };
        // The TRENDING block is shown according to PopularGenres.Count passed through the same
        // converter the shelves use.
        trending.Bind(Visual.IsVisibleProperty, new Binding("PopularGenres.Count") { Converter = NonZeroToBoolConverter.Instance });
        stack.Children.Add(trending);

        trending.Children.Add(CreateSectionHeader("TRENDING"));

        var trendingGenres = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel>(BuildTrendingGenresItemsPanel),
            ItemTemplate = new FuncDataTemplate<GenreVm>((genre, _) => BuildTrendingGenreChip(genre))
        };
        trendingGenres.Bind(ItemsControl.ItemsSourceProperty, new Binding("PopularGenres"));
        trending.Children.Add(trendingGenres);

        // The list is named and registered in the scope, so it can be found by that name once
        // InitializeComponent attaches the scope. The template ignores its item argument; each
        // generated group reads its item through the DataContext of its item container.
        var genreGroupsPanelList = new ItemsControl
        {
            Name = "GenreGroupsPanelList",
            ItemTemplate = new FuncDataTemplate<GenreGroupItem>((_, _) => BuildGenreGroup())
        };
        nameScope.Register("GenreGroupsPanelList", genreGroupsPanelList);
        genreGroupsPanelList.Bind(ItemsControl.ItemsSourceProperty, new Binding("GenreGroups"));
        stack.Children.Add(genreGroupsPanelList);

        return panel;
    }

    /// <summary>
    /// The scrim is a borderless, square-cornered Button stretched over its cell. Clicking it runs
    /// the command at commandPath. Callers add it first, so it stays beneath the panel's own
    /// content.
    /// </summary>
    private static Button CreateScrimButton(string commandPath)
    {
        var scrim = new Button
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            BorderThickness = new Thickness(0),
            CornerRadius = new CornerRadius(0)
        };
        scrim.Bind(Button.CommandProperty, new Binding(commandPath));
        SetDynamicResource(scrim, TemplatedControl.BackgroundProperty, "OverlayScrimBrush");
        return scrim;
    }

    /// <summary>
    /// GetResourceObservable pushes the current value for the key and then pushes again whenever
    /// the resolved resource changes, so the bound property tracks theme switches like a
    /// DynamicResource in markup.
    /// </summary>
    private static void SetDynamicResource(Control control, AvaloniaProperty property, string key) =>
        control.Bind(property, control.GetResourceObservable(key));
}
