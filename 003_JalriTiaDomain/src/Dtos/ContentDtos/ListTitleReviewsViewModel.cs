/*
 * Declares ListTitleReviewsViewModel, a class with no members, using the body-less semicolon form.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class ListTitleReviewsViewModel;
