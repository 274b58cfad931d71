/*
 * Renders TitleDetailView in a real window on Avalonia's headless platform and opens the chapters
 * dialog through the view model. It then clicks a chapter with simulated mouse events and checks
 * that the reader is opened and the dialog is closed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using JalriTia.PC.Views;
using JalriTia.PC.Views.Dialogs;
using Xunit;

namespace JalriTia.Tests.TitleDetail;

/// <summary>The edition chapters dialog that TitleDetailView opens, clicked on the headless platform.</summary>
public class EditionChaptersDialogTests
{
    [AvaloniaFact]
    public async Task PickingAChapterOpensTheReaderAndClosesTheDialog()
    {
        await using var page = await TitlePage.OpenAsync("the-salt-road");
        var window = new Window { Content = new TitleDetailView { DataContext = page.ViewModel } };
        window.Show();
        page.ViewModel.OpenEditionChaptersCommand.Execute(page.ViewModel.SerializedEditions[0]);
        // Runs the queued dispatcher work so the dialog window exists among the window's owned
        // windows.
        Dispatcher.UIThread.RunJobs();
        var dialog = window.OwnedWindows.OfType<EditionChaptersDialog>().Single();
        // Forces a layout pass so the buttons have positions before TranslatePoint maps one into
        // dialog coordinates.
        dialog.UpdateLayout();
        // Buttons with a CommandParameter are taken as chapter rows. Index 1 is the second
        // chapter, which is 1002 here.
        var secondChapter = dialog.GetVisualDescendants().OfType<Button>().Where(b => b.CommandParameter is not null).ElementAt(1);
        var point = secondChapter.TranslatePoint(new Point(10, 10), dialog)!.Value;

        // A press and a release at the same point make one click.
        dialog.MouseDown(point, MouseButton.Left);
        dialog.MouseUp(point, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();

        Assert.Equal(("reader", 1002L), (page.Navigation.Visits.Single().Route, page.Navigation.Visits[0].Parameters!["chapterId"]));
        Assert.Empty(window.OwnedWindows);
        Assert.False(page.ViewModel.IsEditionChapterSheetOpen);
    }
}
