/*
 * Keeps each user's diary entries in the shared StudyAppDbContext. Entries are read newest date
 * first, and every add, update or delete is saved right away.
 */
using Microsoft.EntityFrameworkCore;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;
using StudyApp.Infrastructure.Data;

namespace StudyApp.Infrastructure.Services;

public class DiaryService : IDiaryService
{
    private readonly StudyAppDbContext _db;

    public DiaryService(StudyAppDbContext db) { _db = db; }

    public async Task<List<DiaryEntry>> GetEntriesAsync(int userId)
        => await _db.DiaryEntries.Where(x => x.UserId == userId).OrderByDescending(x => x.Date).ToListAsync();

    public async Task<DiaryEntry> AddOrUpdateAsync(DiaryEntry entry)
    {
        // An Id of 0 means a new entry to insert. Any other Id is updated as an existing row, with
        // all its properties written.
        if (entry.Id == 0) await _db.DiaryEntries.AddAsync(entry);
        else _db.DiaryEntries.Update(entry);
        await _db.SaveChangesAsync();
        return entry;
    }

    public async Task DeleteAsync(int id)
    {
        var entry = await _db.DiaryEntries.FindAsync(id);
        // An unknown id is ignored and nothing is saved.
        if (entry != null) { _db.DiaryEntries.Remove(entry); await _db.SaveChangesAsync(); }
    }
}
