/*
 * Lets the user pick files through the main window's storage provider and reads each picked file
 * into memory. A cancelled dialog, or no window, gives an empty list.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using JalriTia.Client.Platform;

namespace JalriTia.PC.Services.Platform;

public class AvaloniaFilePickerService : IFilePickerService
{
    /// <summary>
    /// Called on each pick rather than kept as a window, so the current main window is used and a
    /// missing one is handled per call.
    /// </summary>
    private readonly Func<Window?> _windowAccessor;

    public AvaloniaFilePickerService(Func<Window?> windowAccessor)
    {
        _windowAccessor = windowAccessor;
    }

    public Task<IReadOnlyList<PickedFile>> PickFilesAsync(FilePickerRequest request)
    {
        var options = new FilePickerOpenOptions
        {
            Title = request.Title,
            AllowMultiple = request.AllowMultiple,
        };
        // A null or empty extension list adds no filter, so the dialog shows all files.
        if (request.AllowedExtensions is { Count: > 0 } extensions)
        {
            options.FileTypeFilter =
            [
                new FilePickerFileType(request.Title)
                {
                    // Normalizes each extension to a glob: "pdf", ".pdf" and "*.pdf" all become
                    // "*.pdf".
                    Patterns = extensions.Select(extension => "*." + extension.TrimStart('*', '.')).ToList(),
                },
            ];
        }
        // General picks keep every file the dialog returns.
        return PickAsync(options, int.MaxValue);
    }

    /// <summary>
    /// Multi-select is turned on only when the limit is above one; PickAsync still cuts the result
    /// to the limit.
    /// </summary>
    public Task<IReadOnlyList<PickedFile>> PickPhotosAsync(int selectionLimit = 1) =>
        PickAsync(new FilePickerOpenOptions
        {
            Title = "Choose a photo",
            AllowMultiple = selectionLimit > 1,
            FileTypeFilter = [FilePickerFileTypes.ImageAll],
        }, selectionLimit);

    private async Task<IReadOnlyList<PickedFile>> PickAsync(FilePickerOpenOptions options, int limit)
    {
        Window? window = _windowAccessor();
        if (window is null)
        {
            return [];
        }

        var files = await window.StorageProvider.OpenFilePickerAsync(options);
        var picked = new List<PickedFile>();
        // Each file is read fully into memory, in the order returned, up to the limit; a read
        // failure propagates and the files read so far are dropped.
        foreach (IStorageFile file in files.Take(limit))
        {
            await using Stream stream = await file.OpenReadAsync();
            using var buffer = new MemoryStream();
            await stream.CopyToAsync(buffer);
            picked.Add(new PickedFile
            {
                FileName = file.Name,
                ContentType = ContentTypeFor(file.Name),
                Bytes = buffer.ToArray(),
            });
        }
        return picked;
    }

    /// <summary>
    /// Content type comes only from the extension, compared case-insensitively; unknown or missing
    /// extensions give application/octet-stream.
    /// </summary>
    private static string ContentTypeFor(string fileName) => Path.GetExtension(fileName).ToLowerInvariant() switch
    {
        ".jpg" or ".jpeg" => "image/jpeg",
        ".png" => "image/png",
        ".gif" => "image/gif",
        ".webp" => "image/webp",
        ".bmp" => "image/bmp",
        ".pdf" => "application/pdf",
        ".txt" => "text/plain",
        _ => "application/octet-stream",
    };
}
