using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using JalriTia.Client.Navigation;
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.PC;
using JalriTia.PC.Services.Navigation;
using JalriTia.PC.ViewModels.Shell;
using JalriTia.PC.Views;
using JalriTia.PC.Views.Shell;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JalriTia.Tests.Pc;

/// <summary>
/// Tests the desktop shell and its navigation service, both under the app's real service wiring on
/// Avalonia's headless platform and over a bare service provider. Switching sections runs each
/// section's initialization, and route queries reach the page's view model. Going back restores the
/// previous page, and pages that are left are disposed. The view locator maps a view model to the
/// view named after it.
/// </summary>
public class ShellNavigationTests
{
    [AvaloniaFact]
    public async Task Shell_switches_sections_and_opens_pages_through_the_navigation_service()
    {
        // Services() points XDG_DATA_HOME at a new temporary folder before building the provider,
        // so the app's data goes there.
        IServiceProvider services = PcApp.Services();
        var shell = services.GetRequiredService<ShellViewModel>();
        var window = new ShellWindow(shell);
        window.Show();

        await shell.StartAsync();
        Assert.IsType<DiscoverViewModel>(shell.CurrentView);
        Assert.Equal("discover", shell.CurrentPage);

        // The section's InitializeAsync runs on the switch: with nobody signed in, Profile asks for it.
        await shell.NavigateProfileCommand.ExecuteAsync(null);
        var profile = Assert.IsType<ProfileViewModel>(shell.CurrentView);
        Assert.Equal("profile", shell.CurrentPage);
        Assert.Equal("Please sign in again.", profile.ErrorMessage);

        await shell.NavigateLibraryCommand.ExecuteAsync(null);
        // RunJobs flushes the UI thread's queue so the library view is in the visual tree before
        // the test searches for it.
        Dispatcher.UIThread.RunJobs();
        Assert.Single(window.GetVisualDescendants().OfType<LibraryView>());

        var navigation = services.GetRequiredService<AvaloniaNavigationService>();
        // A page route stacks on top of the current section. Its query reaches CommentsViewModel,
        // and a back entry now exists.
        await navigation.GoToAsync("comments", new Dictionary<string, object> { ["chapterId"] = 7L, ["passageText"] = "The river rose." });
        var comments = Assert.IsType<CommentsViewModel>(shell.CurrentView);
        Assert.Equal("The river rose.", comments.PassageText);
        Assert.True(navigation.CanGoBack);

        // Going back returns to the library section, and with only the section left there is no
        // further back entry.
        await navigation.GoBackAsync();
        Assert.IsType<LibraryViewModel>(shell.CurrentView);
        Assert.Equal("library", shell.CurrentPage);
        Assert.False(navigation.CanGoBack);
    }

    [Fact]
    public async Task Pages_left_by_going_back_or_to_a_section_are_disposed()
    {
        // A provider holding only the transient Page tests the navigation service on its own,
        // outside the app.
        var navigation = new AvaloniaNavigationService(new ServiceCollection()
            .AddTransient<Page>()
            .BuildServiceProvider());
        navigation.RegisterRoute("page", typeof(Page));

        await navigation.GoToAsync("page", new Dictionary<string, object> { ["id"] = 1 });
        var first = (Page)navigation.CurrentViewModel!;
        // Without parameters the page is still handed a query, an empty one rather than null.
        await navigation.GoToAsync("page");
        var second = (Page)navigation.CurrentViewModel!;
        Assert.Equal(1, first.Query!["id"]);
        Assert.Empty(second.Query!);

        // Going back disposes the page being left and shows the earlier instance again,
        // undisposed.
        await navigation.GoBackAsync();
        Assert.Same(first, navigation.CurrentViewModel);
        Assert.True(second.Disposed);
        Assert.False(first.Disposed);

        await navigation.GoToAsync("page");
        var third = navigation.CurrentViewModel;
        // Switching to a main section disposes the pages left on the stack, here the first and
        // third, and clears the back history.
        await navigation.GoToMainSectionAsync("page");
        Assert.True(first.Disposed);
        Assert.True(((Page)third!).Disposed);
        Assert.False(navigation.CanGoBack);
    }

    [AvaloniaFact]
    public void ViewLocator_builds_the_view_named_after_a_view_model_and_leaves_item_classes_alone()
    {
        var locator = new ViewLocator();
        var library = PcApp.Services().GetRequiredService<LibraryViewModel>();

        Assert.True(locator.Match(library));
        Assert.IsType<LibraryView>(locator.Build(library));
        // An item class such as TitleSummaryVm is not matched, so the locator does not build a
        // view for it.
        Assert.False(locator.Match(new TitleSummaryVm()));
    }

    /// <summary>
    /// Records the query it received and whether it was disposed, which is all the disposal test
    /// reads.
    /// </summary>
    private sealed class Page : IQueryAttributable, IDisposable
    {
        public IDictionary<string, object>? Query { get; private set; }
        public bool Disposed { get; private set; }

        public void ApplyQueryAttributes(IDictionary<string, object> query) => Query = query;

        public void Dispose() => Disposed = true;
    }
}
