using System.Globalization;
using Avalonia.Controls.Documents;
using Avalonia.Data.Converters;
using Avalonia.Media;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.PC.Converters;

// Converts the FormattedRuns persisted on a ContentBlock into the live InlineCollection Avalonia's
// TextBlock consumes. Each FormattedRunVm becomes one Run carrying its formatting.
//
// Returns an empty InlineCollection for anything that isn't a list (so the binding never NPEs on
// fresh blocks that haven't been typed yet).
public class FormattedRunsToInlinesConverter : IValueConverter
{
    public static readonly FormattedRunsToInlinesConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var inlines = new InlineCollection();

        if (value is not IEnumerable<FormattedRunVm> runs)
            return inlines;

        foreach (var r in runs)
        {
            var run = new Run(r.Text)
            {
                FontWeight = r.Bold   ? FontWeight.Bold   : FontWeight.Normal,
                FontStyle  = r.Italic ? FontStyle.Italic  : FontStyle.Normal,
            };

            if (r.Superscript || r.Subscript)
            {
                run.BaselineAlignment = r.Superscript ? BaselineAlignment.Superscript : BaselineAlignment.Subscript;
                run.FontSize          = 11;
            }

            if (r.Underline || r.Strikethrough)
            {
                var decorations = new TextDecorationCollection();
                if (r.Underline)     decorations.Add(new TextDecoration { Location = TextDecorationLocation.Underline });
                if (r.Strikethrough) decorations.Add(new TextDecoration { Location = TextDecorationLocation.Strikethrough });
                run.TextDecorations = decorations;
            }

            inlines.Add(run);
        }

        return inlines;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
