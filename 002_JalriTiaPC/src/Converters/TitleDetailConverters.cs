using System.Globalization;
using Avalonia.Data.Converters;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.PC.Converters;

/// <summary>The synopsis height: unlimited when expanded, a few lines otherwise.</summary>
public class BoolToClampHeightConverter : IValueConverter
{
    public static readonly BoolToClampHeightConverter Instance = new();

    private const double CollapsedHeight = 96;

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is true ? double.PositiveInfinity : CollapsedHeight;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>The edition id CoverImageLoader fetches the cover of; 0 (no fetch, the gradient stays) when it has no cover.</summary>
public class EditionCoverIdConverter : IValueConverter
{
    public static readonly EditionCoverIdConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is EditionSummaryVm { HasCoverImage: true } edition ? edition.Id : 0L;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>An edition's name on its tile: its version label and format, or the format alone.</summary>
public class EditionLabelConverter : IValueConverter
{
    public static readonly EditionLabelConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is EditionSummaryVm edition
            ? string.IsNullOrWhiteSpace(edition.VersionLabel) ? edition.Format : $"{edition.VersionLabel} · {edition.Format}"
            : string.Empty;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
