using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;
using StudyApp.SharedUI.Pages;

namespace StudyApp.Tests;

public class IncomeExpenseTests : AppTestContext
{
    [Fact]
    public void Logged_transactions_give_totals_and_net_and_can_be_filtered_and_deleted()
    {
        SignIn();
        var cut = Render<IncomeExpensePage>();

        void Log(string type, string title, string amount)
        {
            Click(cut, "Log New Transaction");
            Click(cut, type);
            cut.Find("input[placeholder='e.g. Science Fair Cardboard']").Change(title);
            cut.Find("input[type=number]").Change(amount);
            Click(cut, "Save Transaction");
        }

        Log("Expense", "Science kit", "120.50");
        Log("Income / Allowance", "Pocket money", "500");
        Log("Expense", "  ", "10");
        Log("Expense", "Free sample", "0");
        Click(cut, "Cancel");

        var stats = cut.FindAll(".stat-card").Select(c => c.TextContent).ToList();
        Assert.Contains("₹500.00", stats[0]);
        Assert.Contains("₹120.50", stats[1]);
        Assert.Contains("₹379.50", stats[2]);
        Assert.Equal(2, cut.FindAll("tbody tr").Count);

        cut.Find("select.form-select-sm").Change("Allowance");
        Assert.Contains("Pocket money", Assert.Single(cut.FindAll("tbody tr")).TextContent);
        cut.Find("tbody button").Click();
        Assert.Empty(cut.FindAll("tbody tr"));
        Assert.Equal(1, Count<IncomeExpense>());
    }

    [Fact]
    public void Categories_can_be_quick_added_in_the_form_and_deleted_from_the_manager()
    {
        SignIn();
        var cut = Render<IncomeExpensePage>();
        Click(cut, "Log New Transaction");
        Click(cut, "➕ New");
        cut.Find("input[placeholder='e.g. Science Club']").Change("Science Club");
        Click(cut, "Add");
        Assert.Equal("Science Club", cut.Find(".modal-content-card select.form-select:not(.form-select-sm)").GetAttribute("value"));
        Click(cut, "Cancel");

        Click(cut, "Manage Categories");
        Assert.Equal(11, cut.FindAll(".list-group-item").Count);
        cut.FindAll(".list-group-item").Single(i => i.TextContent.Contains("Science Club")).QuerySelector("button")!.Click();
        Assert.Equal(10, Count<ExpenseCategory>());
    }

    [Fact]
    public async Task Categories_are_seeded_once_per_student_matched_by_name_and_filtered_by_type()
    {
        var service = Service<IIncomeExpenseService>();
        var maya = SignIn("Maya");
        var leo = SignIn("Leo");

        await service.GetCategoriesAsync(maya.Id);
        Assert.Equal(10, (await service.GetCategoriesAsync(maya.Id)).Count);
        Assert.Equal(10, (await service.GetCategoriesAsync(leo.Id)).Count);
        Assert.Equal(20, Count<ExpenseCategory>());

        var snacks = (await service.GetCategoriesAsync(maya.Id)).Single(c => c.Name == "Snacks");
        Assert.Equal(snacks.Id, (await service.AddCategoryAsync(maya.Id, "  sNACKS ", "Income", "🍕")).Id);

        var income = (await service.GetCategoriesAsync(maya.Id, "income")).Select(c => c.Name).ToList();
        Assert.Equal(new[] { "Allowance", "Chores", "General", "Gifts", "Reward" }, income);
    }
}
