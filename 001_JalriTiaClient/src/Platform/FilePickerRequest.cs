namespace JalriTia.Client.Platform;

/// <summary>
/// One file the user picked, with its bytes already read into memory.
/// </summary>
public class PickedFile
{
    public string FileName { get; set; } = string.Empty;
    public string ContentType { get; set; } = string.Empty;
    public byte[] Bytes { get; set; } = Array.Empty<byte>();
}

/// <summary>
/// Options for a file pick request.
/// </summary>
public class FilePickerRequest
{
    public string Title { get; set; } = string.Empty;

    public IReadOnlyList<string>? AllowedExtensions { get; set; }

    public bool AllowMultiple { get; set; } = true;
}
