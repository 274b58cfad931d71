/*
 * Describes the catalogue and authoring shapes for titles, editions and chapters. Read models nest
 * in that order: TitleDetailsVm extends the summary with a list of EditionSummaryVm, and each
 * edition holds its ChapterSummaryVm list. The create requests build the same hierarchy from the
 * top, each taking its parent's id (TitleId, then EditionId). Content-lock requests target an
 * edition or a chapter through nullable ids, and validation attributes on the view models set the
 * accepted ranges and lengths.
 */
using JalriTia.Domain.Models.BaseModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.ContentDtos
{
    public class TitleSummaryVm
    {
        public long Id { get; set; }
        public string Slug { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string? Description { get; set; }
        public string GenreName { get; set; } = string.Empty;
        public List<string> Formats { get; set; } = new List<string>();
        public decimal RatingAvg { get; set; }
        public decimal LowestPrice { get; set; }
        public bool IsPublished { get; set; }
        public bool HasCoverImage { get; set; }
    }

    /// <summary>
    /// Inherits every summary field, so a details payload can be used wherever a summary is
    /// expected.
    /// </summary>
    public class TitleDetailsVm : TitleSummaryVm
    {
        public long AuthorUserId { get; set; }
        public string AuthorName { get; set; } = string.Empty;
        public string? AuthorUsername { get; set; }
        public bool IsAuthorVerified { get; set; }
        public long? PublisherId { get; set; }                 // null when self-published
        public string? PublisherName { get; set; }
        public string? PublisherSlug { get; set; }
        public string? CreditedAuthorName { get; set; }
        public long PrimaryGenreId { get; set; }
        public long? CustomGenreId { get; set; }
        public string? CustomGenreName { get; set; }
        public bool IsSponsoredByAuthor { get; set; }
        /// <summary>
        /// Structured form of the description, kept alongside the plain Description string
        /// inherited from the summary.
        /// </summary>
        public List<FormattedParagraphVm> DescriptionFormatted { get; set; } = new List<FormattedParagraphVm>();
        public List<EditionSummaryVm> Editions { get; set; } = new List<EditionSummaryVm>();
    }

    public class EditionSummaryVm
    {
        public long Id { get; set; }
        public string Format { get; set; } = string.Empty;
        public string Group { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string ContentLanguage { get; set; } = string.Empty;
        public string MaturityRating { get; set; } = string.Empty;
        public string AiTag { get; set; } = string.Empty;
        public string? VersionLabel { get; set; }
        public decimal Price { get; set; }
        public decimal? UniformChapterPrice { get; set; }
        public decimal RatingAvg { get; set; }
        public bool IsPublished { get; set; }
        public bool IsHidden { get; set; }
        public string? RecommendedFont { get; set; }
        public bool HasCoverImage { get; set; }
        public List<ChapterSummaryVm> Chapters { get; set; } = new List<ChapterSummaryVm>();
    }

    public class ChapterSummaryVm
    {
        public long Id { get; set; }
        public int Index { get; set; }
        public string? Title { get; set; }
        public bool IsFree { get; set; }
        public bool IsLocked { get; set; }
        public decimal? PriceToUnlock { get; set; }
        public bool IsPublished { get; set; }
        public string ScanStatus { get; set; } = string.Empty;
    }

    public class SetContentLockRequestDto : BaseRequestDto<SetContentLockViewModel> { }
    public class SetContentLockResponseDto : BaseResponseDto<StringPayload> { }

    /// <summary>
    /// Both target ids are optional, and nothing in this class requires exactly one of them, so a
    /// request can carry either, both or neither.
    /// </summary>
    public class SetContentLockViewModel
    {
        public long? EditionId { get; set; }
        public long? ChapterId { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, so an empty password fails
        /// validation.
        /// </summary>
        [Required] public string Password { get; set; } = string.Empty;
    }

    public class RemoveContentLockRequestDto : BaseRequestDto<RemoveContentLockViewModel> { }
    public class RemoveContentLockResponseDto : BaseResponseDto<StringPayload> { }

    public class RemoveContentLockViewModel
    {
        public long? EditionId { get; set; }
        public long? ChapterId { get; set; }
    }

    public class VerifyContentLockRequestDto : BaseRequestDto<VerifyContentLockViewModel> { }
    public class VerifyContentLockResponseDto : BaseResponseDto<StringPayload> { }

    public class VerifyContentLockViewModel
    {
        /// <summary>
        /// Unlike the set request, verification targets a chapter only and requires its id.
        /// </summary>
        [Required] public long ChapterId { get; set; }
        [Required] public string Password { get; set; } = string.Empty;
    }

    public class GetMyContentLocksRequestDto : BaseRequestDto<UserManagementDtos.UserByIdViewModel> { }
    public class GetMyContentLocksResponseDto : BaseResponseDto<ContentLocksVm> { }

    public class ContentLocksVm
    {
        public List<long> LockedEditionIds { get; set; } = new List<long>();
        public List<long> LockedChapterIds { get; set; } = new List<long>();
    }

    public class CreateChapterRequestDto : BaseRequestDto<CreateChapterViewModel> { }
    public class CreateChapterResponseDto : BaseResponseDto<IDPayload> { }

    public class CreateChapterViewModel
    {
        [Required] public long EditionId { get; set; }
        /// <summary>
        /// Required on a non-nullable int or long always passes because the value cannot be null,
        /// so a zero Index or EditionId is not rejected by these attributes.
        /// </summary>
        [Required] public int Index { get; set; }
        public string? Title { get; set; }
        [Required(ErrorMessage = "Chapter content is required")]
        public string ContentText { get; set; } = string.Empty;

        /// <summary>
        /// Null passes Range, so omitting the override is valid; a value that is set must be zero
        /// or more.
        /// </summary>
        [Range(0, double.MaxValue)] public decimal? PriceOverride { get; set; }
        public string? ChapterNote { get; set; }
    }

    public class CreateEditionRequestDto : BaseRequestDto<CreateEditionViewModel> { }
    public class CreateEditionResponseDto : BaseResponseDto<IDPayload> { }

    public class CreateEditionViewModel
    {
        [Required] public long TitleId { get; set; }
        [Required] public string Group { get; set; } = string.Empty;
        [Required] public string Type { get; set; } = string.Empty;
        /// <summary>
        /// These three defaults are non-empty, so a new instance passes Required for them, while
        /// Group and Type start empty and fail until set.
        /// </summary>
        [Required] public string ContentLanguage { get; set; } = "en";
        public string? VersionLabel { get; set; }
        [Required] public string MaturityRating { get; set; } = "General";
        [Required] public string AiTag { get; set; } = "Human";
        /// <summary>
        /// Whole percent from 0 to 100; the default 0 is inside the range.
        /// </summary>
        [Range(0, 100)] public int SamplePercentage { get; set; }

        [Range(0, double.MaxValue)] public decimal Price { get; set; }
        /// <summary>
        /// Optional like PriceOverride: null passes, and any value that is set must be
        /// non-negative.
        /// </summary>
        [Range(0, double.MaxValue)] public decimal? UniformChapterPrice { get; set; }
    }

    // Physical-format edition.
    public class CreatePhysicalEditionRequestDto : BaseRequestDto<CreatePhysicalEditionViewModel> { }
    public class CreatePhysicalEditionResponseDto : BaseResponseDto<IDPayload> { }

    public class CreatePhysicalEditionViewModel
    {
        [Required] public long EditionId { get; set; }
        [Required] public string PhysicalType { get; set; } = string.Empty;
        /// <summary>
        /// At least 1, so the default 0 fails validation and a page count must always be supplied.
        /// </summary>
        [Range(1, int.MaxValue)] public int PageCount { get; set; }
        public string? PrintSpecRef { get; set; }
        [Range(0, double.MaxValue)] public decimal AuthorPrice { get; set; }
        public long? FixedSizeId { get; set; }
        /// <summary>
        /// The print-ready file travels inline as raw bytes inside the request.
        /// </summary>
        public byte[]? PrintReadyFileBytes { get; set; }
        /// <summary>
        /// When present the code must be exactly 13 characters, the length of an ISBN-13; null
        /// passes, so the field is optional.
        /// </summary>
        [StringLength(13, MinimumLength = 13)] public string? IsbnCode { get; set; }
        public bool IsbnIsAttested { get; set; }
        /// <summary>
        /// These two flags are independent booleans; nothing in this class prevents both being true
        /// or ties them to IsbnCode.
        /// </summary>
        public bool RequestIsbnFromJalriTia { get; set; }
    }

    public class CreateTitleRequestDto : BaseRequestDto<CreateTitleViewModel> { }
    public class CreateTitleResponseDto : BaseResponseDto<IDPayload> { }

    public class CreateTitleViewModel
    {
        /// <summary>
        /// Name must be non-blank and between 2 and 300 characters long.
        /// </summary>
        [Required(ErrorMessage = "Title name is required"), MinLength(2), MaxLength(300)] public string Name { get; set; } = string.Empty;
        public string? Description { get; set; }
        [Required(ErrorMessage = "Primary genre is required")] public long PrimaryGenreId { get; set; }
        /// <summary>
        /// Both links are optional; a null PublisherId matches the self-published case noted on
        /// TitleDetailsVm.
        /// </summary>
        public long? PublisherId { get; set; }
        public string? LinkedAuthorUsername { get; set; }
        [MaxLength(300)] public string? CreditedAuthorName { get; set; }
    }

    public class SetTitleSponsoredRequestDto : BaseRequestDto<SetTitleSponsoredViewModel> { }
    public class SetTitleSponsoredResponseDto : BaseResponseDto<StringPayload> { }

    public class SetTitleSponsoredViewModel
    {
        [Required] public long TitleId { get; set; }
        /// <summary>
        /// Required cannot fail on a bool, so false is accepted as an explicit value.
        /// </summary>
        [Required] public bool IsSponsored { get; set; }
    }
}
