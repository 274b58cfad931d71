/*
 * Declares ListTitlesViewModel, a class with no members, using the body-less semicolon form.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class ListTitlesViewModel;
