/*
 * Holds one run of text with its formatting flags and an optional link. Text starts empty and
 * every flag defaults to false.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class FormattedRunVm
{
    public string Text { get; set; } = string.Empty;
    public bool Bold { get; set; }
    public bool Italic { get; set; }
    public bool Underline { get; set; }
    public bool Strikethrough { get; set; }
    public bool Superscript { get; set; }
    public bool Subscript { get; set; }
    public string? LinkUrl { get; set; }
}
