/*
 * Maps a support ticket's status string to its chip label for one-way bindings; converting back
 * throws.
 */
using System.Globalization;
using Avalonia.Data.Converters;

namespace JalriTia.PC.Converters;

/// <summary>A ticket's status (Open, InProgress, Resolved, Closed) as the chip's short label.</summary>
public class SupportTicketStatusLabelConverter : IValueConverter
{
    public static readonly SupportTicketStatusLabelConverter Instance = new();

    /// <summary>
    /// "InProgress" becomes "In progress", other non-empty strings pass through unchanged, and
    /// null, empty or non-string values show a dash.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value switch
        {
            "InProgress" => "In progress",
            string { Length: > 0 } status => status,
            _ => "—",
        };

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
