/*
 * Keeps each user's projects in the shared StudyAppDbContext. Projects are listed with the latest
 * StartDate first, and every write or delete is saved at once.
 */
using Microsoft.EntityFrameworkCore;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;
using StudyApp.Infrastructure.Data;

namespace StudyApp.Infrastructure.Services;

public class ProjectService : IProjectService
{
    private readonly StudyAppDbContext _db;

    public ProjectService(StudyAppDbContext db) { _db = db; }

    public async Task<List<ProjectItem>> GetProjectsAsync(int userId)
        => await _db.Projects.Where(x => x.UserId == userId).OrderByDescending(x => x.StartDate).ToListAsync();

    public async Task<ProjectItem> AddOrUpdateAsync(ProjectItem project)
    {
        // Id 0 selects insert. Otherwise Update marks every property modified, so the passed
        // object must carry all current values.
        if (project.Id == 0) await _db.Projects.AddAsync(project);
        else _db.Projects.Update(project);
        await _db.SaveChangesAsync();
        // The same instance is returned after saving, so the caller sees the state as stored.
        return project;
    }

    public async Task DeleteAsync(int id)
    {
        var project = await _db.Projects.FindAsync(id);
        // A missing id returns quietly without calling SaveChangesAsync.
        if (project != null) { _db.Projects.Remove(project); await _db.SaveChangesAsync(); }
    }
}
