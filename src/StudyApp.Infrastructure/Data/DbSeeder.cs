namespace StudyApp.Infrastructure.Data;

/// <summary>
/// Creates the database and its tables when they are missing. No rows are added: each student's
/// categories are seeded by IncomeExpenseService on first use.
/// </summary>
public static class DbSeeder
{
    public static async Task SeedAsync(StudyAppDbContext db)
    {
        await db.Database.EnsureCreatedAsync();
    }
}
