/*
 * Builds the whole Explore page in code as a three-row grid: a header with search, a row of genre
 * filter chips, and a content area. The content area stacks several layers in one cell: a scroller
 * with results and browse shelves, a loading overlay, an empty-genre notice, and a right-hand
 * genres drawer. Later layers draw over earlier ones. Each layer is shown or hidden by a flag such
 * as IsBusy or IsGenreSheetOpen on the view model that the page inherits as its DataContext.
 * Colours are bound through BindResource so they follow theme resources. A name scope created at
 * the end registers the drawer's group list by name.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using JalriTia.PC.Converters;

namespace JalriTia.PC.Views;

public partial class ExploreView : UserControl
{
    /// <summary>
    /// Resources.Add throws on a key that is already present, so this method can run only once per
    /// view; it also replaces Content outright.
    /// </summary>
    private void BuildLayout()
    {
        var titleCardTemplate = CreateTitleCardTemplate();
        var shelfTitleCardTemplate = CreateShelfTitleCardTemplate();
        var shelfGenreChipTemplate = CreateShelfGenreChipTemplate();
        // The same template instances are also passed directly to the lists below; these entries
        // make them reachable by key from this view's resources too.
        Resources.Add("TitleCardTemplate", titleCardTemplate);
        Resources.Add("ShelfTitleCardTemplate", shelfTitleCardTemplate);
        Resources.Add("ShelfGenreChipTemplate", shelfGenreChipTemplate);

        // The last row is "*", so the content area gets the height left over after the header and
        // chips. That bounded height is what lets its ScrollViewer scroll.
        var root = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,Auto,*"),
            Margin = new Thickness(24)
        };
        BindResource(root, Panel.BackgroundProperty, "AppBackgroundBrush");
        Content = root;

        // Header with title and search box
        var header = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };
        Grid.SetRow(header, 0);

        var title = new TextBlock
        {
            Text = "Explore",
            FontSize = 26,
            FontWeight = FontWeight.Bold
        };
        Grid.SetColumn(title, 0);
        BindResource(title, TextBlock.ForegroundProperty, "TextPrimaryBrush");
        header.Children.Add(title);

        // The search box sits in the "*" column but is capped at 360 and aligned left, so it does
        // not stretch across wide windows.
        var searchBox = new TextBox
        {
            Margin = new Thickness(16, 0, 0, 0),
            MaxWidth = 360,
            HorizontalAlignment = HorizontalAlignment.Left,
            PlaceholderText = "Search titles…"
        };
        Grid.SetColumn(searchBox, 1);
        // TextBox.Text binds two-way by default, so typing writes SearchText on the view model.
        searchBox.Bind(TextBox.TextProperty, new Binding("SearchText"));
        header.Children.Add(searchBox);
        root.Children.Add(header);

        // Genre filter chips
        var filterPanel = new StackPanel
        {
            Margin = new Thickness(0, 16, 0, 16),
            Spacing = 6
        };
        Grid.SetRow(filterPanel, 1);

        var genreChips = new WrapPanel();

        var allButton = new Button
        {
            Content = "All",
            Margin = new Thickness(0, 0, 8, 8),
            CornerRadius = new CornerRadius(14),
            Padding = new Thickness(12, 6, 12, 6)
        };
        allButton.Bind(Button.CommandProperty, new Binding("ClearGenreFilterCommand"));
        genreChips.Children.Add(allButton);

        // The nested list is a single child of the outer WrapPanel, so its chips wrap inside its
        // own box. Because it is an ItemsControl whose DataContext is the page, each chip finds
        // SelectGenreCommand here and receives the group's Parent.
        var genreGroups = new ItemsControl
        {
            ItemsPanel = CreateGenreGroupsItemsPanel(),
            ItemTemplate = CreateGenreGroupChipTemplate()
        };
        genreGroups.Bind(ItemsControl.ItemsSourceProperty, new Binding("GenreGroups"));
        genreChips.Children.Add(genreGroups);

        var allGenresButton = new Button
        {
            Content = "All genres →",
            Margin = new Thickness(0, 0, 8, 8),
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0),
            FontWeight = FontWeight.SemiBold
        };
        allGenresButton.Bind(Button.CommandProperty, new Binding("OpenGenreSheetCommand"));
        BindResource(allGenresButton, TemplatedControl.ForegroundProperty, "AccentBrush");
        genreChips.Children.Add(allGenresButton);
        filterPanel.Children.Add(genreChips);

        var showingText = new TextBlock { FontSize = 12 };
        // For example, a selected genre named "Fantasy" shows as "Showing: Fantasy".
        showingText.Bind(TextBlock.TextProperty, new Binding("SelectedGenre.Name") { StringFormat = "Showing: {0}" });
        BindResource(showingText, TextBlock.ForegroundProperty, "TextSecondaryBrush");
        // The line is hidden while SelectedGenre is null, so "Showing: " never appears without a
        // name.
        showingText.Bind(Visual.IsVisibleProperty, new Binding("SelectedGenre") { Converter = ObjectConverters.IsNotNull });
        filterPanel.Children.Add(showingText);
        root.Children.Add(filterPanel);

        // Content area with titles, shelves and overlays
        var contentArea = new Grid();
        Grid.SetRow(contentArea, 2);

        var scroller = new ScrollViewer();
        var sections = new StackPanel { Spacing = 28 };
        scroller.Content = sections;

        // Results tiles find OpenTitleCommand through this ItemsControl, which inherits the page's
        // view model as its DataContext.
        var titles = new ItemsControl
        {
            ItemTemplate = titleCardTemplate,
            ItemsPanel = CreateTitleGridItemsPanel()
        };
        titles.Bind(ItemsControl.ItemsSourceProperty, new Binding("Results"));
        sections.Children.Add(titles);

        var loadMoreButton = new Button
        {
            Content = "Load more",
            HorizontalAlignment = HorizontalAlignment.Left
        };
        loadMoreButton.Bind(Button.CommandProperty, new Binding("LoadMoreCommand"));
        // The button appears only while HasMorePages is true.
        loadMoreButton.Bind(Visual.IsVisibleProperty, new Binding("HasMorePages"));
        sections.Children.Add(loadMoreButton);

        var shelves = new StackPanel { Spacing = 20 };
        // The whole block of shelves appears only while IsBrowsing is true. Each shelf also hides
        // itself based on its own collection's Count.
        shelves.Bind(Visual.IsVisibleProperty, new Binding("IsBrowsing"));
        shelves.Children.Add(CreateTitleShelf("NEW RELEASES", "NewReleases", shelfTitleCardTemplate));
        shelves.Children.Add(CreateTitleShelf("HOT RIGHT NOW", "HotRightNow", shelfTitleCardTemplate));
        shelves.Children.Add(CreateTitleShelf("OLD CLASSICS", "OldClassics", shelfTitleCardTemplate));
        shelves.Children.Add(CreateTitleShelf("SIMILAR TO YOUR LAST READ", "SimilarToLastRead", shelfTitleCardTemplate));
        shelves.Children.Add(CreateTitleShelf("BECAUSE YOU READ A LOT OF THIS GENRE", "RelatedTitles", shelfTitleCardTemplate));
        shelves.Children.Add(CreateGenreShelf("GENRES YOU HAVEN'T TRIED", "UntriedGenres", shelfGenreChipTemplate));
        var growingGenres = CreateGenreShelf("GROWING GENRES", "GrowingGenres", shelfGenreChipTemplate);
        // Only the last shelf gets a bottom margin, giving space below the end of the scrolled
        // content.
        growingGenres.Margin = new Thickness(0, 0, 0, 20);
        shelves.Children.Add(growingGenres);
        sections.Children.Add(shelves);
        // The scroller is the first child of the shared cell, so the overlays added after it draw
        // above it.
        contentArea.Children.Add(scroller);

        // Loading overlay
        var loadingOverlay = new Border
        {
            Child = new TextBlock
            {
                Text = "Loading…",
                Foreground = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            }
        };
        // The overlay has a background, so while IsBusy is true it takes pointer input over the
        // area it covers instead of the content below.
        BindResource(loadingOverlay, Border.BackgroundProperty, "OverlayScrimBrush");
        loadingOverlay.Bind(Visual.IsVisibleProperty, new Binding("IsBusy"));
        contentArea.Children.Add(loadingOverlay);

        // Notice for a genre without books
        var emptyGenreNotice = new Grid();
        emptyGenreNotice.Bind(Visual.IsVisibleProperty, new Binding("IsEmptyGenreResultVisible"));
        // The scrim is added before the tile, so the tile draws above it. A click anywhere outside
        // the tile reaches the scrim and runs CloseEmptyGenreResultCommand.
        emptyGenreNotice.Children.Add(CreateScrimButton("CloseEmptyGenreResultCommand"));

        var noticeTile = new Border
        {
            Width = 340,
            Padding = new Thickness(24),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        noticeTile.Classes.Add("tile");

        var noticeContent = new StackPanel
        {
            Spacing = 10,
            HorizontalAlignment = HorizontalAlignment.Center
        };

        var noticeTitle = new TextBlock
        {
            Text = "No books yet",
            FontSize = 17,
            FontWeight = FontWeight.Bold,
            HorizontalAlignment = HorizontalAlignment.Center
        };
        BindResource(noticeTitle, TextBlock.ForegroundProperty, "TextPrimaryBrush");
        noticeContent.Children.Add(noticeTitle);

        var noticeText = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            TextAlignment = TextAlignment.Center
        };
        // For example, a selected genre named "Poetry" reads "No books in Poetry yet — check back
        // soon!".
        noticeText.Bind(TextBlock.TextProperty, new Binding("SelectedGenre.Name") { StringFormat = "No books in {0} yet — check back soon!" });
        BindResource(noticeText, TextBlock.ForegroundProperty, "TextSecondaryBrush");
        noticeContent.Children.Add(noticeText);

        var okButton = new Button
        {
            Content = "OK",
            HorizontalAlignment = HorizontalAlignment.Center,
            Foreground = Brushes.White,
            Padding = new Thickness(20, 8, 20, 8),
            Margin = new Thickness(0, 6, 0, 0)
        };
        // OK runs the same close command as the scrim, so both ways of dismissing the notice
        // behave alike.
        okButton.Bind(Button.CommandProperty, new Binding("CloseEmptyGenreResultCommand"));
        BindResource(okButton, TemplatedControl.BackgroundProperty, "AccentBrush");
        noticeContent.Children.Add(okButton);

        noticeTile.Child = noticeContent;
        emptyGenreNotice.Children.Add(noticeTile);
        contentArea.Children.Add(emptyGenreNotice);

        // Genres side panel
        var genresPanel = new Grid();
        genresPanel.Bind(Visual.IsVisibleProperty, new Binding("IsGenreSheetOpen"));
        // This uses the same scrim pattern as the notice: the dimmed area left of the drawer
        // closes the sheet when clicked.
        genresPanel.Children.Add(CreateScrimButton("CloseGenreSheetCommand"));

        // The drawer is pinned to the right at a width of 400. Only its left edge has a border,
        // which separates it from the scrim.
        var genresDrawer = new Border
        {
            Width = 400,
            HorizontalAlignment = HorizontalAlignment.Right,
            BorderThickness = new Thickness(1, 0, 0, 0)
        };
        BindResource(genresDrawer, Border.BackgroundProperty, "OverlayPanelBrush");
        BindResource(genresDrawer, Border.BorderBrushProperty, "SurfaceBorderBrush");

        var drawerScroller = new ScrollViewer();
        var drawerContent = new StackPanel
        {
            Margin = new Thickness(20),
            Spacing = 14
        };

        // The "*,Auto" columns let the title take the free width and push Close to the right edge.
        var drawerHeader = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        var drawerTitle = new TextBlock
        {
            Text = "Genres",
            FontWeight = FontWeight.Bold,
            FontSize = 18
        };
        Grid.SetColumn(drawerTitle, 0);
        BindResource(drawerTitle, TextBlock.ForegroundProperty, "TextPrimaryBrush");
        drawerHeader.Children.Add(drawerTitle);

        var closeButton = new Button { Content = "Close" };
        Grid.SetColumn(closeButton, 1);
        closeButton.Bind(Button.CommandProperty, new Binding("CloseGenreSheetCommand"));
        drawerHeader.Children.Add(closeButton);
        drawerContent.Children.Add(drawerHeader);

        var genreSearchBox = new TextBox { PlaceholderText = "Search genres…" };
        // Like the main search box, this binds two-way by default and writes GenreSearchText as
        // the user types.
        genreSearchBox.Bind(TextBox.TextProperty, new Binding("GenreSearchText"));
        drawerContent.Children.Add(genreSearchBox);

        var drawerAllGenresButton = new Button
        {
            Content = "All genres",
            HorizontalAlignment = HorizontalAlignment.Left
        };
        // This button runs the same command as the "All" chip, so clearing the filter works from
        // the drawer as well.
        drawerAllGenresButton.Bind(Button.CommandProperty, new Binding("ClearGenreFilterCommand"));
        drawerContent.Children.Add(drawerAllGenresButton);

        var trendingSection = new StackPanel { Spacing = 8 };
        // The section's visibility comes from PopularGenres.Count passed through
        // NonZeroToBoolConverter.
        trendingSection.Bind(Visual.IsVisibleProperty, new Binding("PopularGenres.Count") { Converter = NonZeroToBoolConverter.Instance });
        trendingSection.Children.Add(CreateSectionHeader("TRENDING"));

        var trendingGenres = new ItemsControl
        {
            ItemsPanel = CreateTrendingGenresItemsPanel(),
            ItemTemplate = CreateTrendingGenreTemplate()
        };
        trendingGenres.Bind(ItemsControl.ItemsSourceProperty, new Binding("PopularGenres"));
        trendingSection.Children.Add(trendingGenres);
        drawerContent.Children.Add(trendingSection);

        // Group panels come from DiscoverView.BuildGenreGroup, whose buttons look up the nearest
        // UserControl, which here is this view. They therefore run this view model's
        // SelectGenreCommand.
        var genreGroupsPanelList = new ItemsControl
        {
            Name = "GenreGroupsPanelList",
            ItemTemplate = CreateGenreGroupPanelTemplate()
        };
        genreGroupsPanelList.Bind(ItemsControl.ItemsSourceProperty, new Binding("GenreGroups"));
        drawerContent.Children.Add(genreGroupsPanelList);

        drawerScroller.Content = drawerContent;
        genresDrawer.Child = drawerScroller;
        genresPanel.Children.Add(genresDrawer);
        contentArea.Children.Add(genresPanel);

        root.Children.Add(contentArea);

        // Setting Name alone does not make the list findable. Registering it in a scope set on
        // this view lets name lookups from the view resolve "GenreGroupsPanelList", and Complete
        // ends registration for the scope.
        var nameScope = new NameScope();
        nameScope.Register("GenreGroupsPanelList", genreGroupsPanelList);
        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// Takes a collection path such as "NewReleases", which also drives visibility through
    /// "NewReleases.Count". The cards sit in a horizontal stack inside a ScrollViewer that scrolls
    /// only sideways. A horizontal bar appears only when the cards are wider than the shelf.
    /// </summary>
    private StackPanel CreateTitleShelf(string header, string source, IDataTemplate itemTemplate)
    {
        var shelf = new StackPanel { Spacing = 8 };
        shelf.Bind(Visual.IsVisibleProperty, new Binding(source + ".Count") { Converter = NonZeroToBoolConverter.Instance });
        shelf.Children.Add(CreateSectionHeader(header));

        var items = new ItemsControl
        {
            ItemTemplate = itemTemplate,
            ItemsPanel = CreateShelfItemsPanel()
        };
        items.Bind(ItemsControl.ItemsSourceProperty, new Binding(source));

        shelf.Children.Add(new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = items
        });
        return shelf;
    }

    /// <summary>
    /// Works like CreateTitleShelf, but the chips wrap onto new rows instead of scrolling sideways,
    /// so no ScrollViewer is added.
    /// </summary>
    private StackPanel CreateGenreShelf(string header, string source, IDataTemplate itemTemplate)
    {
        var shelf = new StackPanel { Spacing = 8 };
        shelf.Bind(Visual.IsVisibleProperty, new Binding(source + ".Count") { Converter = NonZeroToBoolConverter.Instance });
        shelf.Children.Add(CreateSectionHeader(header));

        var items = new ItemsControl
        {
            ItemTemplate = itemTemplate,
            ItemsPanel = CreateGenreChipsItemsPanel()
        };
        items.Bind(ItemsControl.ItemsSourceProperty, new Binding(source));
        shelf.Children.Add(items);
        return shelf;
    }

    /// <summary>
    /// The header takes its colour from the theme brush and is also drawn at 0.6 opacity, so it is
    /// dimmer than ordinary secondary text.
    /// </summary>
    private static TextBlock CreateSectionHeader(string text)
    {
        var header = new TextBlock
        {
            Text = text,
            FontWeight = FontWeight.Bold,
            FontSize = 11,
            Opacity = 0.6
        };
        BindResource(header, TextBlock.ForegroundProperty, "TextSecondaryBrush");
        return header;
    }

    /// <summary>
    /// Returns a new button that stretches over the whole cell with no border or rounding. A click
    /// anywhere on the dimmed area runs the command found at commandPath.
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
        BindResource(scrim, TemplatedControl.BackgroundProperty, "OverlayScrimBrush");
        return scrim;
    }

    /// <summary>
    /// The value is looked up by key from the target's own place in the tree and updates if that
    /// resource changes.
    /// </summary>
    private static void BindResource(Control target, AvaloniaProperty property, string key)
    {
        target.Bind(property, target.GetResourceObservable(key));
    }
}
