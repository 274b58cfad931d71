using System.Globalization;
using Avalonia.Data.Converters;
using JalriTia.Client.Content;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.PC.Converters;

/// <summary>True for a count above zero; shows a shelf or section only when it has items.</summary>
public class NonZeroToBoolConverter : IValueConverter
{
    public static readonly NonZeroToBoolConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is int count && count != 0;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>A title wrapped for the placeholder cover: upper case, at most two short lines.</summary>
public class TitleWrappedTextConverter : IValueConverter
{
    public static readonly TitleWrappedTextConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => BookCoverArt.WrapTitle(value as string);

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>The title id CoverImageLoader fetches the cover of; 0 (no fetch, the gradient stays) when the title has no cover.</summary>
public class TitleCoverIdConverter : IValueConverter
{
    public static readonly TitleCoverIdConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is TitleSummaryVm { HasCoverImage: true } title ? title.Id : 0L;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
