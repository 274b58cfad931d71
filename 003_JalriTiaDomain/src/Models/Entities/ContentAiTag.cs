/*
 * How much of a piece of content involved AI.
 */
namespace JalriTia.Domain.Models.Entities;

public enum ContentAiTag
{
    Human,
    AiAssisted,
    AiGenerated
}
