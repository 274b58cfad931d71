using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace JalriTia.PC.Converters;

// A role string drives a small coloured pill on author/admin-attributed UI surfaces.
// Colors: green author, dark-green publisher, light-green moderator, red admin. Anything
// else collapses to a transparent badge so the binding renders harmlessly with no role.
public class RoleBadgeColorConverter : IValueConverter
{
    public static readonly RoleBadgeColorConverter Instance = new();

    private static readonly IBrush Author    = new SolidColorBrush(Color.Parse("#2E7D32"));
    private static readonly IBrush Publisher = new SolidColorBrush(Color.Parse("#1B5E20"));
    private static readonly IBrush Moderator = new SolidColorBrush(Color.Parse("#7ED957"));
    private static readonly IBrush Admin     = new SolidColorBrush(Color.Parse("#B23A34"));
    private static readonly IBrush None      = Brushes.Transparent;

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return (value as string) switch
        {
            "Author"    => Author,
            "Publisher" => Publisher,
            "Moderator" => Moderator,
            "Admin"     => Admin,
            _           => None
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
