/*
 * Holds one profile statistic as a label paired with a preformatted display string, both
 * defaulting to empty rather than null.
 */
using JalriTia.Client.Auth;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

/// <summary>One profile stat (label + formatted value).</summary>
public class ProfileStatItem
{
    public string Label { get; set; } = string.Empty;
    public string ValueDisplay { get; set; } = string.Empty;
}
