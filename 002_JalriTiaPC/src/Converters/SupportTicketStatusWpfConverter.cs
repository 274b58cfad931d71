/*
 * Turns a support ticket into the brush and text of its status chip by calling static helpers on
 * ISupportService, so bindings need no service instance; other values fall back to gray or a dash.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.SupportDtos;

namespace JalriTia.PC.Converters;

/// <summary>Maps <see cref="ISupportService.GetStatusColor"/> to a <see cref="Brush"/> for bindings.</summary>
public sealed class SupportTicketStatusColorConverter : IValueConverter
{
    /// <summary>
    /// One shared instance lets markup reference the converter statically instead of creating one
    /// per binding.
    /// </summary>
    public static SupportTicketStatusColorConverter Instance { get; } = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not SupportTicketVm vm)
        {
            return Brushes.Gray;
        }

        (int r, int g, int b) = ISupportService.GetStatusColor(vm);
        // The helper's RGB components are narrowed to bytes for Color.FromRgb.
        return new SolidColorBrush(Color.FromRgb((byte)r, (byte)g, (byte)b))
        {
            // Each brush is 40% opaque, so the status color blends with what lies behind the chip.
            Opacity = 0.4,
        };
    }

    /// <summary>
    /// Binding is one-way: DoNothing leaves the source unchanged.
    /// </summary>
    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => Avalonia.Data.BindingOperations.DoNothing;
}

/// <summary>Maps a ticket to a short status label for the chip.</summary>
public sealed class SupportTicketStatusLabelConverter : IValueConverter
{
    public static SupportTicketStatusLabelConverter Instance { get; } = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is SupportTicketVm vm ? ISupportService.GetStatusLabel(vm) : "—";

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => Avalonia.Data.BindingOperations.DoNothing;
}
