namespace JalriTia.Client.Platform;

public interface IFilePickerService
{
    Task<IReadOnlyList<PickedFile>> PickFilesAsync(FilePickerRequest request);

    /// <summary>
    /// Lets the user pick photos.
    /// </summary>
    Task<IReadOnlyList<PickedFile>> PickPhotosAsync(int selectionLimit = 1);
}
