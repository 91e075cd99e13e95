/*
 * Keeps each user's stories in the shared StudyAppDbContext. The service stamps CreatedAt itself
 * when a story is first inserted and lists stories newest first by that stamp.
 */
using Microsoft.EntityFrameworkCore;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;
using StudyApp.Infrastructure.Data;

namespace StudyApp.Infrastructure.Services;

public class StoryService : IStoryService
{
    private readonly StudyAppDbContext _db;

    public StoryService(StudyAppDbContext db) { _db = db; }

    public async Task<List<Story>> GetStoriesAsync(int userId)
        => await _db.Stories.Where(x => x.UserId == userId).OrderByDescending(x => x.CreatedAt).ToListAsync();

    public async Task<Story> AddOrUpdateAsync(Story story)
    {
        if (story.Id == 0)
        {
            // CreatedAt is set only here, in UTC, on insert. An update writes the value the
            // incoming story carries, so it must keep its original timestamp.
            story.CreatedAt = DateTime.UtcNow;
            await _db.Stories.AddAsync(story);
        }
        else { _db.Stories.Update(story); }
        await _db.SaveChangesAsync();
        return story;
    }

    public async Task DeleteAsync(int id)
    {
        var story = await _db.Stories.FindAsync(id);
        // Deleting an id that no longer exists does nothing.
        if (story != null) { _db.Stories.Remove(story); await _db.SaveChangesAsync(); }
    }
}
