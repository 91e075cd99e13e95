/*
 * Registers the SQLite-backed database context and the application's service interfaces with their
 * implementations in the container, each with scoped lifetime, so every scope shares one context
 * among its services.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using StudyApp.Application.Interfaces;
using StudyApp.Application.Services;
using StudyApp.Infrastructure.Data;

using StudyApp.Infrastructure.Services;

namespace StudyApp.Infrastructure
{
    public static class DependencyInjection
    {
        public static IServiceCollection AddStudyInfrastructure(this IServiceCollection services, string dbPath, bool isWebBypass = false)
        {
            // Both the context and its options are scoped, so each scope builds its own context
            // from dbPath; for example "app.db" yields the connection string "Data Source=app.db".
            services.AddDbContext<StudyAppDbContext>(options =>
                options.UseSqlite($"Data Source={dbPath}"),
                ServiceLifetime.Scoped,
                ServiceLifetime.Scoped);

            services.AddScoped<ICurrentUserService, CurrentUserService>();
            services.AddScoped<IDemoResetService, DemoResetService>();

            // A factory is needed because the container cannot supply the isWebBypass flag, so it
            // is passed alongside the scope's context.
            services.AddScoped<IActivationService>(sp =>
                new ActivationService(sp.GetRequiredService<StudyAppDbContext>(), isWebBypass));
            services.AddScoped<IUserService, UserService>();
            services.AddScoped<IIncomeExpenseService, IncomeExpenseService>();
            services.AddScoped<INoteService, NoteService>();
            services.AddScoped<IDataStorageService, DataStorageService>();
            services.AddScoped<IDiaryService, DiaryService>();
            services.AddScoped<IProjectService, ProjectService>();
            services.AddScoped<IStoryService, StoryService>();
            services.AddScoped<IYouTubeVideoService, YouTubeVideoService>();

            // Returning the collection lets callers chain further registrations.
            return services;
        }
    }
}
