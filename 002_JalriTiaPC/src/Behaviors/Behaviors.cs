using System;
using System.IO;
using System.Net.Http;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media.Imaging;

namespace JalriTia.PC.Behaviors;

/// <summary>
/// Loads an image URL into an Image asynchronously through the shared
/// <see cref="CoverImageLoader.Client"/>. Failures and empty URLs stay a
/// silent no-op.
/// </summary>
public static class AsyncImageLoader
{
    public static readonly AttachedProperty<string?> UrlProperty =
        AvaloniaProperty.RegisterAttached<Image, string?>("Url", typeof(AsyncImageLoader));

    static AsyncImageLoader()
    {
        UrlProperty.Changed.AddClassHandler<Image>(OnUrlChanged);
    }

    public static void SetUrl(Image element, string? value) => element.SetValue(UrlProperty, value);
    public static string? GetUrl(Image element) => element.GetValue(UrlProperty);

    private static async void OnUrlChanged(Image image, AvaloniaPropertyChangedEventArgs args)
    {
        image.Source = null;
        var url = args.NewValue as string;
        if (string.IsNullOrEmpty(url) || CoverImageLoader.Client == null)
        {
            return;
        }

        try
        {
            var bytes = await CoverImageLoader.Client.GetByteArrayAsync(url);
            // WHY: a row recycled during the download would load the old
            // cover back in — bail unless the URL still matches.
            if (GetUrl(image) != url)
            {
                return;
            }
            using var stream = new MemoryStream(bytes);
            image.Source = new Bitmap(stream);
        }
        catch
        {
            // Silent fallback — any network/decode failure stays blank.
        }
    }
}

/// <summary>
/// Attached loader for binding <c>Image.Source</c> to a title or edition cover by id.
/// Covers are fetched from <c>api/Catalog/{endpoint}/{id}</c> relative to the
/// process-wide <see cref="Client"/>, which is set once at startup.
/// </summary>
public static class CoverImageLoader
{
    public static HttpClient? Client { get; set; }

    public static readonly AttachedProperty<long> TitleIdProperty =
        AvaloniaProperty.RegisterAttached<Image, long>("TitleId", typeof(CoverImageLoader));

    public static readonly AttachedProperty<long> EditionIdProperty =
        AvaloniaProperty.RegisterAttached<Image, long>("EditionId", typeof(CoverImageLoader));

    static CoverImageLoader()
    {
        TitleIdProperty.Changed.AddClassHandler<Image>((image, args) => OnIdChanged(image, args, "GetTitleCoverImage"));
        EditionIdProperty.Changed.AddClassHandler<Image>((image, args) => OnIdChanged(image, args, "GetEditionCoverImage"));
    }

    public static void SetTitleId(Image element, long value) => element.SetValue(TitleIdProperty, value);
    public static long GetTitleId(Image element) => element.GetValue(TitleIdProperty);
    public static void SetEditionId(Image element, long value) => element.SetValue(EditionIdProperty, value);
    public static long GetEditionId(Image element) => element.GetValue(EditionIdProperty);

    private static async void OnIdChanged(Image image, AvaloniaPropertyChangedEventArgs args, string endpoint)
    {
        image.Source = null;
        var id = args.NewValue is long l ? l : 0L;
        if (id <= 0 || Client == null)
        {
            return;
        }
        try
        {
            var bytes = await Client.GetByteArrayAsync($"api/Catalog/{endpoint}/{id}");
            // WHY: the image can be rebound (or its book closed) while the download
            // is in flight — only apply the bytes if the id hasn't moved on, so a
            // stale cover can't overwrite the current book's.
            var currentId = endpoint == "GetTitleCoverImage" ? GetTitleId(image) : GetEditionId(image);
            if (currentId != id)
            {
                return;
            }
            using var stream = new MemoryStream(bytes);
            image.Source = new Bitmap(stream);
        }
        catch
        {
            // No cover (404) / network failure → leave the placeholder gradient.
        }
    }
}
