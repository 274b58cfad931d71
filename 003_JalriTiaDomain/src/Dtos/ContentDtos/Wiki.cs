/*
 * Carries the story wiki and continuity-flag operations for an edition. For the wiki these are
 * generation, listing and author edits of entries; for flags they are listing and status changes.
 * List and generate requests take an EditionByIdViewModel, while update requests name a single
 * entry or flag by id. Updates answer with a string payload, and listings return lists of
 * StoryWikiEntryVm or ContinuityFlagVm.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.ContentDtos
{
	/// <summary>
	/// Story Wiki entry. `IsAuthorProtected` drives the Wiki
	/// screens' lock-icon rendering client-side.
	/// </summary>
	public class StoryWikiEntryVm
	{
		public long Id { get; set; }
		public string EntryType { get; set; } = string.Empty;
		public string Name { get; set; } = string.Empty;
		public string DisplaySummary { get; set; } = string.Empty;
		public bool IsAuthorProtected { get; set; }
	}

	public class ContinuityFlagVm
	{
		public long Id { get; set; }
		public int ChapterIndex { get; set; }
		public string Description { get; set; } = string.Empty;
		public string Status { get; set; } = string.Empty;
		public System.DateTime CreatedAt { get; set; }
	}

	/// <summary>
	/// Regeneration endpoint for an edition's story wiki.
	/// </summary>
	public class GenerateStoryWikiRequestDto : BaseRequestDto<EditionByIdViewModel> { }
	public class GenerateStoryWikiResponseDto : BaseResponseDto<JalriTia.Domain.Models.BaseModels.StringPayload> { }

	public class ListStoryWikiRequestDto : BaseRequestDto<EditionByIdViewModel> { }
	public class ListStoryWikiResponseDto : BaseResponseDto<List<StoryWikiEntryVm>> { }

	public class UpdateStoryWikiEntryViewModel
	{
		/// <summary>
		/// EntryId picks the wiki entry to change. The AuthorEditedSummary below is also marked
		/// [Required], so an edit must send summary text.
		/// </summary>
		[Required]
		public long EntryId { get; set; }

		/// The author's own factual context for the system-generated
		/// summary.
		[Required]
		public string AuthorEditedSummary { get; set; } = string.Empty;
	}

	public class UpdateStoryWikiEntryRequestDto : BaseRequestDto<UpdateStoryWikiEntryViewModel> { }
	public class UpdateStoryWikiEntryResponseDto : BaseResponseDto<JalriTia.Domain.Models.BaseModels.StringPayload> { }

	/// <summary>
	/// Author-facing continuity-flag resolution.
	/// </summary>
	public class UpdateContinuityFlagStatusViewModel
	{
		[Required]
		public long FlagId { get; set; }

		/// <summary>
		/// By default, [Required] on a string rejects null, empty and whitespace-only values. No
		/// attribute here limits which status words are accepted.
		/// </summary>
		[Required]
		public string Status { get; set; } = string.Empty;
	}

	public class UpdateContinuityFlagStatusRequestDto : BaseRequestDto<UpdateContinuityFlagStatusViewModel> { }
	public class UpdateContinuityFlagStatusResponseDto : BaseResponseDto<JalriTia.Domain.Models.BaseModels.StringPayload> { }

	/// <summary>
	/// Author-facing continuity-flag listing for an edition.
	/// </summary>
	public class ListContinuityFlagsRequestDto : BaseRequestDto<EditionByIdViewModel> { }
	public class ListContinuityFlagsResponseDto : BaseResponseDto<List<ContinuityFlagVm>> { }
}
