/*
 * Bundles several author-side and moderation shapes: reference popups and author notes anchored to
 * chapter paragraphs, author-link confirmation, auto-publish settings, book-set membership,
 * chapter illustrations, comic pages, chapter audio and the flagged-chapter queue. Most requests
 * wrap a view model or a shared by-id model, and most mutations answer with a StringPayload or an
 * IDPayload. Binary media is uploaded inline as byte arrays. Each fetch result is a plain class
 * with nullable bytes and MIME type plus an IsLocked flag.
 */
using JalriTia.Domain.Models.BaseModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.ContentDtos
{
    public class ListReferencePopupsResponseDto : BaseResponseDto<List<ReferencePopupVm>>
    {
    }

    /// <summary>
    /// A popup is tied to one paragraph by index; Type is free text, so the set of kinds is not
    /// constrained here.
    /// </summary>
    public class ReferencePopupVm
    {
        public long Id { get; set; }
        public string Type { get; set; } = string.Empty;
        public int ParagraphIndex { get; set; }
        public string BodyText { get; set; } = string.Empty;
    }

    public class GetChapterReferencePopupsRequestDto : BaseRequestDto<ChapterByIdViewModel> { }
    public class GetChapterReferencePopupsResponseDto : BaseResponseDto<List<ReferencePopupVm>> { }

    public class CreateAuthorNoteRequestDto : BaseRequestDto<CreateAuthorNoteViewModel> { }
    public class CreateAuthorNoteResponseDto : BaseResponseDto<IDPayload> { }

    /// <summary>
    /// Notes are created against a chapter and a paragraph, while update and delete address the
    /// existing popup by PopupId.
    /// </summary>
    public class CreateAuthorNoteViewModel
    {
        [Required] public long ChapterId { get; set; }
        [Required] public int ParagraphIndex { get; set; }
        [Required] public string BodyText { get; set; } = string.Empty;
    }

    public class UpdateAuthorNoteRequestDto : BaseRequestDto<UpdateAuthorNoteViewModel> { }
    public class UpdateAuthorNoteResponseDto : BaseResponseDto<StringPayload> { }

    public class UpdateAuthorNoteViewModel
    {
        [Required] public long PopupId { get; set; }
        /// <summary>
        /// The paragraph index is part of every update, not only the text.
        /// </summary>
        [Required] public int ParagraphIndex { get; set; }
        [Required] public string BodyText { get; set; } = string.Empty;
    }

    public class DeleteAuthorNoteRequestDto : BaseRequestDto<DeleteAuthorNoteViewModel> { }
    public class DeleteAuthorNoteResponseDto : BaseResponseDto<StringPayload> { }

    public class DeleteAuthorNoteViewModel
    {
        [Required] public long PopupId { get; set; }
    }

    /// <summary>
    /// Confirm and reject share the same title-id payload and the same StringPayload response, so
    /// only the request type tells them apart.
    /// </summary>
    public class ConfirmAuthorLinkRequestDto : BaseRequestDto<TitleByIdViewModel> { }
    public class ConfirmAuthorLinkResponseDto : BaseResponseDto<StringPayload> { }

    public class RejectAuthorLinkRequestDto : BaseRequestDto<TitleByIdViewModel> { }
    public class RejectAuthorLinkResponseDto : BaseResponseDto<StringPayload> { }

    public class SetAutoPublishRequestDto : BaseRequestDto<SetAutoPublishViewModel> { }
    public class SetAutoPublishResponseDto : BaseResponseDto<StringPayload> { }

    public class SetAutoPublishViewModel
    {
        /// <summary>
        /// Required cannot fail on a bool, so false is accepted as an explicit setting.
        /// </summary>
        [Required] public bool AutoPublishOnApproval { get; set; }
    }

    public class GetMyAuthorProfileRequestDto : BaseRequestDto<UserManagementDtos.UserByIdViewModel> { }
    public class GetMyAuthorProfileResponseDto : BaseResponseDto<AuthorProfileVm> { }

    public class AuthorProfileVm
    {
        public bool AutoPublishOnApproval { get; set; }
    }

    public class ListMyStandaloneEditionsRequestDto : BaseRequestDto<UserManagementDtos.UserByIdViewModel> { }
    public class ListMyStandaloneEditionsResponseDto : BaseResponseDto<List<EditionOptionVm>> { }

    /// <summary>
    /// Flat option row used both for listing standalone editions and for book-set members, so both
    /// lists share one shape.
    /// </summary>
    public class EditionOptionVm
    {
        public long EditionId { get; set; }
        public long TitleId { get; set; }
        public string TitleName { get; set; } = string.Empty;
        public decimal Price { get; set; }
    }

    public class GetBookSetMembersRequestDto : BaseRequestDto<EditionByIdViewModel> { }
    public class GetBookSetMembersResponseDto : BaseResponseDto<List<EditionOptionVm>> { }

    public class SetBookSetMembersRequestDto : BaseRequestDto<SetBookSetMembersViewModel> { }
    public class SetBookSetMembersResponseDto : BaseResponseDto<StringPayload> { }

    public class SetBookSetMembersViewModel
    {
        [Required] public long BookSetEditionId { get; set; }
        /// <summary>
        /// Defaults to an empty list, so a request that never assigns it sends no member ids rather
        /// than null.
        /// </summary>
        public List<long> MemberEditionIds { get; set; } = new List<long>();
    }

    // ---- chapter illustrations ----

    public class UploadChapterIllustrationRequestDto : BaseRequestDto<UploadChapterIllustrationViewModel> { }
    public class UploadChapterIllustrationResponseDto : BaseResponseDto<IDPayload> { }

    public class UploadChapterIllustrationViewModel
    {
        [Required] public long ChapterId { get; set; }
        [Required] public int OrderIndex { get; set; }
        /// <summary>
        /// Defaults to an empty array rather than null, so the image arrives inline and an unset
        /// upload has zero bytes.
        /// </summary>
        public byte[] ImageBytes { get; set; } = System.Array.Empty<byte>();
        /// <summary>
        /// MIME type of the uploaded bytes; it is free text with no validation attribute.
        /// </summary>
        public string MimeType { get; set; } = string.Empty;
    }

    public class GetChapterIllustrationImageRequestDto : BaseRequestDto<GetChapterIllustrationImageViewModel> { }

    public class GetChapterIllustrationImageViewModel
    {
        [Required] public long IllustrationId { get; set; }
    }

    /// <summary>
    /// Bytes and MimeType are nullable, so a result may carry the IsLocked flag without any image
    /// data.
    /// </summary>
    public class ChapterIllustrationImageResult
    {
        public byte[]? Bytes { get; set; }
        public string? MimeType { get; set; }
        public bool IsLocked { get; set; }
    }

    public class DeleteChapterIllustrationRequestDto : BaseRequestDto<DeleteChapterIllustrationViewModel> { }
    public class DeleteChapterIllustrationResponseDto : BaseResponseDto<StringPayload> { }

    public class DeleteChapterIllustrationViewModel
    {
        [Required] public long IllustrationId { get; set; }
    }

    // ---- moderation ----

    public class ChapterIllustrationVm
    {
        public long Id { get; set; }
        public int OrderIndex { get; set; }
        public string ScanStatus { get; set; } = string.Empty;
        public string? ScanFlagReason { get; set; }
        public string Category { get; set; } = string.Empty;
    }

    /// <summary>
    /// The moderation list is requested with a user-id model rather than a chapter or edition
    /// filter.
    /// </summary>
    public class ListFlaggedChaptersRequestDto : BaseRequestDto<UserManagementDtos.UserByIdViewModel> { }
    public class ListFlaggedChaptersResponseDto : BaseResponseDto<List<FlaggedChapterVm>> { }

    public class FlaggedChapterVm
    {
        public long ChapterId { get; set; }
        public long EditionId { get; set; }
        public string TitleName { get; set; } = string.Empty;
        public int Index { get; set; }
        public string? ChapterTitle { get; set; }
        public long AuthorUserId { get; set; }
        public string? AuthorName { get; set; }
        public string? ScanFlagReason { get; set; }
        public DateTime? ScannedAt { get; set; }
        public int FlaggedPageCount { get; set; }
    }

    /// <summary>
    /// Approval takes only the chapter id, and the response is a plain StringPayload.
    /// </summary>
    public class ApproveChapterRequestDto : BaseRequestDto<ChapterByIdViewModel> { }
    public class ApproveChapterResponseDto : BaseResponseDto<StringPayload> { }

    // Comic pages: one author-uploaded image per page.
    public class UploadComicPageRequestDto : BaseRequestDto<UploadComicPageViewModel> { }
    public class UploadComicPageResponseDto : BaseResponseDto<StringPayload> { }

    public class UploadComicPageViewModel
    {
        [Required] public long ChapterId { get; set; }
        /// <summary>
        /// Pages have no id of their own here: upload and fetch both address a page by ChapterId
        /// and PageIndex.
        /// </summary>
        [Required] public int PageIndex { get; set; }
        public byte[] ImageBytes { get; set; } = System.Array.Empty<byte>();
        public string MimeType { get; set; } = string.Empty;
    }

    public class GetComicPageImageRequestDto : BaseRequestDto<GetComicPageImageViewModel> { }

    public class GetComicPageImageViewModel
    {
        [Required] public long ChapterId { get; set; }
        [Required] public int PageIndex { get; set; }
    }

    public class ComicPageImageResult
    {
        public byte[]? Bytes { get; set; }
        public string? MimeType { get; set; }
        public bool IsLocked { get; set; }
    }

    // Audio chapters: author-uploaded audio per chapter.
    public class UploadChapterAudioRequestDto : BaseRequestDto<UploadChapterAudioViewModel> { }
    public class UploadChapterAudioResponseDto : BaseResponseDto<StringPayload> { }

    public class UploadChapterAudioViewModel
    {
        [Required] public long ChapterId { get; set; }
        /// <summary>
        /// Unlike the image uploads, the audio upload has no MimeType field, while
        /// ChapterAudioResult does carry one.
        /// </summary>
        public byte[] AudioBytes { get; set; } = System.Array.Empty<byte>();
    }

    public class GetChapterAudioRequestDto : BaseRequestDto<GetChapterAudioViewModel> { }

    public class GetChapterAudioViewModel
    {
        /// <summary>
        /// Audio is addressed by chapter id alone, so this shape allows one track per chapter.
        /// </summary>
        [Required] public long ChapterId { get; set; }
    }

    public class ChapterAudioResult
    {
        public byte[]? Bytes { get; set; }
        public string? MimeType { get; set; }
        public bool IsLocked { get; set; }
    }
}
