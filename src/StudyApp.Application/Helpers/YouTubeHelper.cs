using System.Text.RegularExpressions;

namespace StudyApp.Application.Helpers;

/// <summary>
/// Finds the eleven-character video id in a YouTube link and builds the thumbnail and player
/// addresses from it.
/// </summary>
public static class YouTubeHelper
{
    private static readonly Regex LinkId = new(@"(?:[?&]v=|youtu\.be/|/embed/|/shorts/)([A-Za-z0-9_-]{11})", RegexOptions.IgnoreCase);
    private static readonly Regex BareId = new(@"^[A-Za-z0-9_-]{11}$");

    /// <summary>
    /// Reads watch?v=, youtu.be/, embed/ and shorts/ links, or a bare id; anything else gives an
    /// empty id.
    /// </summary>
    public static string ExtractYouTubeId(string? url)
    {
        var text = url?.Trim() ?? string.Empty;
        var match = LinkId.Match(text);
        if (match.Success) return match.Groups[1].Value;
        return BareId.IsMatch(text) ? text : string.Empty;
    }

    public static string GetThumbnailUrl(string youTubeId) => $"https://img.youtube.com/vi/{youTubeId}/hqdefault.jpg";

    public static string GetEmbedUrl(string youTubeId) => $"https://www.youtube.com/embed/{youTubeId}";
}
