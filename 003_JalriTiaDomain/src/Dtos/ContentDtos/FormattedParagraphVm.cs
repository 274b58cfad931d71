/*
 * A formatted paragraph: a block type, defaulting to "Paragraph", plus its list of formatted text
 * runs.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class FormattedParagraphVm
{
    public string BlockType { get; set; } = "Paragraph";
    public List<FormattedRunVm> Runs { get; set; } = new List<FormattedRunVm>();
}
