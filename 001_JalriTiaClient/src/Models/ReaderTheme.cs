/*
 * Enum of reader themes: Light, Parchment, Dark and Custom.
 */
namespace JalriTia.Client.Models;

public enum ReaderTheme
{
    Light,
    Parchment,
    Dark,
    Custom,
}
