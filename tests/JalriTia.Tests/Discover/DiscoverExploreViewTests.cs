/*
 * Builds DiscoverView and ExploreView in windows on Avalonia's headless platform, binds them to
 * view models on a running server, and drives them through their visible controls. UntilAsync
 * pumps the UI dispatcher while polling, so bindings and layout catch up with view-model changes.
 * Buttons are found by their content and effective visibility, and their commands are run directly
 * in place of a click.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using JalriTia.Client.Content;
using JalriTia.Client.Navigation;
using JalriTia.Client.ViewModels;
using JalriTia.PC.Views;
using JalriTia.Tests.Stubs;
using Xunit;

namespace JalriTia.Tests.Discover;

/// <summary>The code-built Discover and Explore pages bound to their view models on the headless platform.</summary>
public sealed class DiscoverExploreViewTests
{
    private static async Task UntilAsync(Func<bool> condition)
    {
        // Waits up to 10 seconds in 20 ms steps, running queued dispatcher jobs after each delay
        // so the visual tree reflects the latest state.
        for (var waited = 0; !condition(); waited += 20)
        {
            Assert.True(waited < 10_000, "timed out waiting for the page");
            await Task.Delay(20);
            Dispatcher.UIThread.RunJobs();
        }
    }

    /// <summary>
    /// Matches only buttons shown on screen whose Content equals the given text.
    /// </summary>
    private static IEnumerable<Button> VisibleButtons(Window window, string content)
        => window.GetVisualDescendants().OfType<Button>().Where(b => b.IsEffectivelyVisible && Equals(b.Content, content));

    [AvaloniaFact]
    public async Task AGenreChosenInTheDiscoverDrawerFiltersTheGrid()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var discover = new DiscoverViewModel(stubs.Api, stubs.NewDevice().Auth, new NoNavigation());
        var window = new Window { Content = new DiscoverView { DataContext = discover } };
        window.Show();
        await discover.InitializeAsync();
        // A visible Load more button means the first page has rendered.
        await UntilAsync(() => VisibleButtons(window, "Load more").Any());

        // Opens the genre drawer through its button.
        VisibleButtons(window, "All genres →").Single().Command!.Execute(null);
        await UntilAsync(() => VisibleButtons(window, "Afrofuturism").Any());
        var chip = VisibleButtons(window, "Afrofuturism").Single();
        // Runs the chip's command with its own parameter, as a click would.
        chip.Command!.Execute(chip.CommandParameter);

        // After filtering, two titles are shown and Load more is hidden because there are no
        // further pages.
        await UntilAsync(() => discover.Titles.Count == 2 && !VisibleButtons(window, "Load more").Any());
        Assert.Equal("Afrofuturism", discover.SelectedGenre!.Name);
        Assert.False(discover.IsGenreSheetOpen);
    }

    [AvaloniaFact]
    public async Task TypingInTheExploreSearchBoxShowsTheMatchesInsteadOfTheShelves()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var libraryRoot = Directory.CreateTempSubdirectory("explore-view-");
        var explore = new ExploreViewModel(stubs.Api, stubs.NewDevice().Auth, new LocalLibraryStore(libraryRoot.FullName), new NoNavigation());
        var window = new Window { Content = new ExploreView { DataContext = explore } };
        window.Show();
        await explore.InitializeAsync();
        // Waits until the shelf heading is on screen, meaning the browse layout has rendered.
        await UntilAsync(() => window.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == "NEW RELEASES" && t.IsEffectivelyVisible));

        // Setting the box's text goes through its binding to the view model's search text.
        window.GetVisualDescendants().OfType<TextBox>().Single(t => t.PlaceholderText == "Search titles…").Text = "harbour";

        await UntilAsync(() => explore.Results.Count == 1);
        // Runs the dispatcher once more so visibility follows the new results.
        Dispatcher.UIThread.RunJobs();
        // With results showing, the shelf heading is hidden and the single match is shown.
        Assert.False(window.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == "NEW RELEASES" && t.IsEffectivelyVisible));
        Assert.Single(window.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "Glass Harbour" && t.IsEffectivelyVisible);
        // Removes the library folder created for this test.
        libraryRoot.Delete(recursive: true);
    }

    /// <summary>
    /// Ignores every navigation request.
    /// </summary>
    private sealed class NoNavigation : INavigationService
    {
        public bool CanGoBack => false;
        public Task GoToAsync(string route, IDictionary<string, object>? parameters = null) => Task.CompletedTask;
        public Task GoToMainSectionAsync(string route) => Task.CompletedTask;
        public Task GoBackAsync() => Task.CompletedTask;
    }
}
