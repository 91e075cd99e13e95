/*
 * Keeps each user's saved YouTube videos in the shared StudyAppDbContext. Before every save,
 * YouTubeId is derived again from VideoUrl, and AddedAt is stamped on the first insert, which is
 * also the order used when listing.
 */
using Microsoft.EntityFrameworkCore;
using StudyApp.Application.Interfaces;
using StudyApp.Application.Helpers;
using StudyApp.Domain.Entities;
using StudyApp.Infrastructure.Data;

namespace StudyApp.Infrastructure.Services;

public class YouTubeVideoService : IYouTubeVideoService
{
    private readonly StudyAppDbContext _db;

    public YouTubeVideoService(StudyAppDbContext db) { _db = db; }

    public async Task<List<YouTubeVideo>> GetVideosAsync(int userId)
        => await _db.YouTubeVideos.Where(x => x.UserId == userId).OrderByDescending(x => x.AddedAt).ToListAsync();

    public async Task<YouTubeVideo> AddOrUpdateAsync(YouTubeVideo video)
    {
        // This runs for both insert and update, so a changed VideoUrl always replaces the stored
        // YouTubeId and any value the caller set is overwritten.
        video.YouTubeId = YouTubeHelper.ExtractYouTubeId(video.VideoUrl);
        if (video.Id == 0)
        {
            // On update, Update writes AddedAt as passed in, so the caller must keep the original
            // value.
            video.AddedAt = DateTime.UtcNow;
            await _db.YouTubeVideos.AddAsync(video);
        }
        else { _db.YouTubeVideos.Update(video); }
        await _db.SaveChangesAsync();
        return video;
    }

    public async Task DeleteAsync(int id)
    {
        var video = await _db.YouTubeVideos.FindAsync(id);
        if (video != null) { _db.YouTubeVideos.Remove(video); await _db.SaveChangesAsync(); }
    }
}
