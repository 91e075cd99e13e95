/*
 * Loads the signed-in user's transactions and categories through the injected service into two
 * lists, and every total, filter and dropdown is recomputed from them on each render. Every
 * change, whether saving or deleting a transaction or adding or deleting a category, goes to the
 * service first and then reloads both lists through LoadDataAsync. The lists are never edited in
 * place. The transaction modal works on one _editItem, whose Type decides which categories are
 * offered and preselected.
 */
using Microsoft.AspNetCore.Components;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;

namespace StudyApp.SharedUI.Pages;

[Route("/expenses")]
public partial class IncomeExpensePage
{
    [Inject] private IIncomeExpenseService ExpenseService { get; set; } = null!;
    [Inject] private ICurrentUserService CurrentUserService { get; set; } = null!;

    private List<IncomeExpense> _items = new();
    private List<ExpenseCategory> _categories = new();
    private IncomeExpense _editItem = new();
    private bool _showModal = false;
    private bool _showCategoryModal = false;
    private bool _showQuickAdd = false;
    private string _selectedCategory = string.Empty; // "" means show all

    private string _quickCategoryName = string.Empty;
    private string _quickEmoji = "🏷️";

    private string _newCatName = string.Empty;
    private string _newCatEmoji = "🏷️";
    private string _newCatType = "Expense";

    /// <summary>
    /// Type is matched exactly and with case, so an item of any other type counts in neither total.
    /// For example, income of 500 and expenses of 120.50 give a net of 379.50.
    /// </summary>
    private decimal _totalIncome => _items.Where(i => i.Type == "Income").Sum(i => i.Amount);
    private decimal _totalExpenses => _items.Where(i => i.Type == "Expense").Sum(i => i.Amount);
    private decimal _netBalance => _totalIncome - _totalExpenses;
    private string _balanceColor => _netBalance >= 0 ? "text-success" : "text-danger";

    /// <summary>
    /// Category names are matched with case here, unlike the lookup in GetCategoryEmoji.
    /// </summary>
    private IEnumerable<IncomeExpense> FilteredItems =>
        string.IsNullOrEmpty(_selectedCategory) ? _items : _items.Where(i => i.Category == _selectedCategory);

    /// <summary>
    /// Categories of type "All" are offered for both transaction types, and case is ignored.
    /// </summary>
    private IEnumerable<ExpenseCategory> FilteredCategoriesForModal => _categories
        .Where(c => c.Type.Equals(_editItem.Type, StringComparison.OrdinalIgnoreCase) ||
                    c.Type.Equals("All", StringComparison.OrdinalIgnoreCase));

    protected override async Task OnInitializedAsync()
    {
        await LoadDataAsync();
    }

    private async Task LoadDataAsync()
    {
        var user = CurrentUserService.CurrentUser;
        // With no current user nothing is fetched, and the lists keep their earlier contents.
        if (user != null)
        {
            _items = await ExpenseService.GetItemsAsync(user.Id);
            _categories = await ExpenseService.GetCategoriesAsync(user.Id);
        }
    }

    private string GetCategoryEmoji(string categoryName)
    {
        // If an item's category has since been deleted, the item gets the tag emoji.
        var cat = _categories.FirstOrDefault(c => c.Name.Equals(categoryName, StringComparison.OrdinalIgnoreCase));
        return cat?.Emoji ?? "🏷️";
    }

    private void OpenAddModal()
    {
        var user = CurrentUserService.CurrentUser;
        _editItem = new IncomeExpense
        {
            UserId = user?.Id ?? 0,
            Type = "Expense",
            Date = DateTime.Today
        };
        // This runs after Type is set, because the filtered categories depend on it. "General" is
        // used when none match.
        _editItem.Category = FilteredCategoriesForModal.FirstOrDefault()?.Name ?? "General";
        _showQuickAdd = false;
        _showModal = true;
    }

    private void CloseModal()
    {
        _showModal = false;
        _showQuickAdd = false;
    }

    private void ChangeTransactionType(string newType)
    {
        _editItem.Type = newType;
        // Keeps the chosen category if the new type still offers it, so the select never holds a
        // name missing from its options.
        if (!FilteredCategoriesForModal.Any(c => c.Name == _editItem.Category))
        {
            _editItem.Category = FilteredCategoriesForModal.FirstOrDefault()?.Name ?? "General";
        }
    }

    private void ToggleQuickAddCategory()
    {
        _showQuickAdd = !_showQuickAdd;
        _quickCategoryName = string.Empty;
        _quickEmoji = "🏷️";
    }

    private async Task QuickAddCategory()
    {
        if (string.IsNullOrWhiteSpace(_quickCategoryName)) return;
        var user = CurrentUserService.CurrentUser;
        if (user == null) return;

        var added = await ExpenseService.AddCategoryAsync(user.Id, _quickCategoryName, _editItem.Type, _quickEmoji);
        await LoadDataAsync();
        
        // This is set after the reload, so the new name is already among the select's options.
        _editItem.Category = added.Name;
        _showQuickAdd = false;
        _quickCategoryName = string.Empty;
    }

    private void OpenCategoryModal()
    {
        _newCatName = string.Empty;
        _newCatEmoji = "🏷️";
        _newCatType = "Expense";
        _showCategoryModal = true;
    }

    private void CloseCategoryModal()
    {
        _showCategoryModal = false;
    }

    private async Task CreateCategoryFromModal()
    {
        if (string.IsNullOrWhiteSpace(_newCatName)) return;
        var user = CurrentUserService.CurrentUser;
        if (user == null) return;

        await ExpenseService.AddCategoryAsync(user.Id, _newCatName, _newCatType, _newCatEmoji);
        _newCatName = string.Empty;
        await LoadDataAsync();
    }

    private async Task DeleteCategory(int categoryId)
    {
        await ExpenseService.DeleteCategoryAsync(categoryId);
        await LoadDataAsync();
    }

    private async Task SaveTransaction()
    {
        // A blank title or an amount of zero or less is ignored, and the modal stays open.
        if (string.IsNullOrWhiteSpace(_editItem.Title) || _editItem.Amount <= 0) return;

        await ExpenseService.AddOrUpdateAsync(_editItem);
        await LoadDataAsync();
        CloseModal();
    }

    private async Task DeleteItem(int id)
    {
        await ExpenseService.DeleteAsync(id);
        await LoadDataAsync();
    }
}
