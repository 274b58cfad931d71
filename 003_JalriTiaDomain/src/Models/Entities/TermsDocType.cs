/*
 * Which legal document is meant: the terms or the privacy policy.
 */
namespace JalriTia.Domain.Models.Entities;

public enum TermsDocType
{
    Terms,
    Privacy
}
