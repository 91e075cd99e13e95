/*
 * A Blazor page at /stories that builds its markup by hand with RenderTreeBuilder, showing the
 * current user's stories as cards along with two overlays, a reader and an editor.
 * OnInitializedAsync loads the list through IStoryService for the user from ICurrentUserService.
 * The card buttons set _readStory or delete a story and reload. The header button fills _editStory
 * with a fresh Story and sets _showAddModal, and Publish saves that object, reloads and closes the
 * editor. Every handler is created with this component as receiver, so the page re-renders after
 * each one runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;

namespace StudyApp.SharedUI.Pages;

[Route("/stories")]
public class StoriesPage : ComponentBase
{
    /// <summary>
    /// These are the editor's select options. The default Category set in OpenAddModal is one of
    /// these values, so the select and the model start out showing the same choice.
    /// </summary>
    private static readonly string[] Categories = { "Sci-Fi", "Fantasy", "Adventure", "History", "Mystery" };

    /// <summary>
    /// The dependency injection container assigns these injected services before OnInitializedAsync
    /// runs, and null! only silences the nullable warning until then.
    /// </summary>
    [Inject] private IStoryService StoryService { get; set; } = null!;
    [Inject] private ICurrentUserService CurrentUserService { get; set; } = null!;

    /// <summary>
    /// This list stays empty until LoadStoriesAsync assigns it, and stays empty if there is no
    /// current user, which makes the empty-state message render.
    /// </summary>
    private List<Story> _stories = new();
    /// <summary>
    /// The editor's inputs write straight into this object through AddTextBinding, and SaveStory
    /// passes this same instance to the service.
    /// </summary>
    private Story _editStory = new();
    /// <summary>
    /// When this is non-null the reader overlay is drawn for that story, and setting it back to
    /// null hides the overlay.
    /// </summary>
    private Story? _readStory = null;
    private bool _showAddModal = false;

    /// <summary>
    /// Sequence numbers are fixed per source position so the diff can match frames between renders.
    /// Each helper is wrapped in a region, so it gets its own sequence space and can start again at
    /// 0. The overlays are emitted after the page container closes, so they sit beside it rather
    /// than inside it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "page-container");

        builder.OpenRegion(2);
        RenderHeader(builder);
        builder.CloseRegion();

        if (_stories.Any())
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row g-4");
            // Every card reuses region sequence 5 and no key is set, so the diff matches cards by
            // their position in _stories.
            foreach (var story in _stories)
            {
                builder.OpenRegion(5);
                RenderStoryCard(builder, story);
                builder.CloseRegion();
            }
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(6, "<div class=\"text-center py-5 text-muted\"><div class=\"fs-1 mb-2\">📚</div>\r\n            <p>No stories created yet. Click \"Write New Story\" to publish your first tale!</p></div>");
        }

        builder.CloseElement();

        // The reader and editor depend on separate fields, so both overlays can render in the same
        // pass.
        if (_readStory != null)
        {
            builder.OpenRegion(7);
            RenderReader(builder, _readStory);
            builder.CloseRegion();
        }

        if (_showAddModal)
        {
            builder.OpenRegion(8);
            RenderEditor(builder);
            builder.CloseRegion();
        }
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex align-items-center justify-content-between flex-wrap gap-3 mb-4");
        builder.AddMarkupContent(2, "<div><h1 class=\"font-bold m-0 d-flex align-items-center gap-2\"><span>📖</span> Creative Stories & Library\r\n            </h1>\r\n            <p class=\"text-muted m-0\">Write creative stories, read tales, and build your student storybook.</p></div>\r\n        ");
        builder.OpenElement(3, "button");
        builder.AddAttribute(4, "class", "btn-study-primary");
        // The method group becomes the click handler, and the component re-renders afterwards so
        // the editor appears.
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAddModal));
        builder.AddMarkupContent(6, "\r\n            ✍\uFE0F Write New Story\r\n        ");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Each card is a grid column holding the cover emoji, category badge, title, summary, an
    /// author and date footer, and Read and Delete buttons. AddContent text-encodes every story
    /// value, so user-entered text is never treated as markup.
    /// </summary>
    private void RenderStoryCard(RenderTreeBuilder builder, Story story)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-6 col-lg-4");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "study-card p-4 h-100 d-flex flex-column justify-content-between");

        builder.OpenElement(4, "div");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex align-items-center gap-3 mb-3");
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "fs-1 p-2 bg-light rounded-circle border shadow-sm");
        builder.AddContent(9, story.CoverEmoji);
        builder.CloseElement();
        builder.OpenElement(10, "div");
        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "badge bg-purple-100 text-purple-700 border");
        builder.AddAttribute(13, "style", "background-color: #F3E8FF; color: #7E22CE;");
        builder.AddContent(14, story.Category);
        builder.CloseElement();
        builder.OpenElement(15, "h3");
        builder.AddAttribute(16, "class", "font-bold text-dark m-0 mt-1 fs-5");
        builder.AddContent(17, story.Title);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(18, "p");
        builder.AddAttribute(19, "class", "text-secondary text-sm mb-3");
        builder.AddContent(20, story.Summary);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(21, "div");
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "text-muted text-xs mb-3");
        builder.AddMarkupContent(24, "\r\n                                ✍\uFE0F By ");
        builder.OpenElement(25, "strong");
        builder.AddContent(26, story.AuthorName);
        builder.CloseElement();
        builder.AddMarkupContent(27, " • ");
        // The date is formatted in the current culture with an abbreviated month name, a two-digit
        // day and a four-digit year.
        builder.AddContent(28, story.CreatedAt.ToString("MMM dd, yyyy"));
        builder.CloseElement();
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "d-flex justify-content-between align-items-center pt-3 border-top");
        builder.OpenElement(31, "button");
        builder.AddAttribute(32, "class", "btn btn-sm btn-primary fw-bold px-3");
        // The lambda captures this iteration's story, because C# foreach gives each iteration its
        // own variable, so each button opens its own card's story.
        builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ReadStory(story)));
        builder.AddMarkupContent(34, "📖 Read Story");
        builder.CloseElement();
        builder.OpenElement(35, "button");
        builder.AddAttribute(36, "class", "btn btn-sm btn-outline-danger border-0");
        // The lambda returns DeleteStory's Task, so the callback awaits the delete and reload
        // before the final re-render. There is no confirmation step.
        builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteStory(story.Id)));
        builder.AddMarkupContent(38, "🗑\uFE0F");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The reader overlay repeats the card header at a larger size and shows the full Content in a
    /// scrolling box.
    /// </summary>
    private void RenderReader(RenderTreeBuilder builder, Story story)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modal-overlay");
        // A click on the dark backdrop closes the reader.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseReader));
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "modal-content-card p-4");
        builder.AddAttribute(5, "style", "max-width: 680px;");
        // Stopping propagation keeps clicks inside the card from bubbling to the overlay's
        // handler, which would otherwise close the reader on any click.
        builder.AddEventStopPropagationAttribute(6, "onclick", true);

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex align-items-center gap-3 mb-3");
        builder.OpenElement(9, "span");
        builder.AddAttribute(10, "class", "fs-1 p-2 bg-light rounded-circle border");
        builder.AddContent(11, story.CoverEmoji);
        builder.CloseElement();
        builder.OpenElement(12, "div");
        builder.OpenElement(13, "span");
        builder.AddAttribute(14, "class", "badge bg-purple-100 text-purple-700 border");
        builder.AddAttribute(15, "style", "background-color: #F3E8FF; color: #7E22CE;");
        builder.AddContent(16, story.Category);
        builder.CloseElement();
        builder.OpenElement(17, "h2");
        builder.AddAttribute(18, "class", "font-bold text-dark m-0 mt-1");
        builder.AddContent(19, story.Title);
        builder.CloseElement();
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "text-muted text-xs mt-1");
        builder.AddContent(22, "By ");
        builder.AddContent(23, story.AuthorName);
        builder.AddMarkupContent(24, " • ");
        builder.AddContent(25, story.CreatedAt.ToString("MMM dd, yyyy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(26, "<hr>");

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "py-2 text-dark fs-5");
        // With pre-line, newlines typed in the editor's textarea show as line breaks while runs of
        // spaces collapse. Text taller than 450px scrolls inside the box.
        builder.AddAttribute(29, "style", "white-space: pre-line; line-height: 1.8; max-height: 450px; overflow-y: auto;");
        builder.AddContent(30, story.Content);
        builder.CloseElement();

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "text-end mt-4 pt-3 border-top");
        builder.OpenElement(33, "button");
        builder.AddAttribute(34, "class", "btn btn-secondary px-4");
        builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseReader));
        builder.AddContent(36, "Close Reader");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The editor modal binds each field of _editStory. Each AddTextBinding call uses two sequence
    /// numbers, which is why the numbering skips. For example, the title binding takes 17 and 18,
    /// so the next element starts at 19.
    /// </summary>
    private void RenderEditor(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modal-overlay");
        // Clicking the backdrop only hides the modal, and any typed values are discarded when the
        // next OpenAddModal replaces _editStory.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAddModal));
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "modal-content-card p-4");
        builder.AddAttribute(5, "style", "max-width: 600px;");
        builder.AddEventStopPropagationAttribute(6, "onclick", true);
        builder.AddMarkupContent(7, "<h3 class=\"font-bold mb-3\">Write New Creative Story</h3>");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "row g-2 mb-3");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-8");
        builder.AddMarkupContent(12, "<label class=\"form-label font-bold text-sm\">Story Title</label>");
        builder.OpenElement(13, "input");
        builder.AddAttribute(14, "type", "text");
        builder.AddAttribute(15, "class", "form-control");
        builder.AddAttribute(16, "placeholder", "Title of your story...");
        AddTextBinding(builder, 17, _editStory.Title, value => _editStory.Title = value);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "col-4");
        builder.AddMarkupContent(21, "<label class=\"form-label font-bold text-sm\">Cover Emoji</label>");
        builder.OpenElement(22, "input");
        builder.AddAttribute(23, "type", "text");
        builder.AddAttribute(24, "class", "form-control text-center fs-5");
        builder.AddAttribute(25, "placeholder", "📚");
        AddTextBinding(builder, 26, _editStory.CoverEmoji, value => _editStory.CoverEmoji = value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "row g-2 mb-3");
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "col-6");
        builder.AddMarkupContent(32, "<label class=\"form-label font-bold text-sm\">Category</label>");
        builder.OpenElement(33, "select");
        builder.AddAttribute(34, "class", "form-select");
        // The binding attributes must come before the option children, because the builder
        // requires attributes before child content. This call uses sequences 35 and 36, and the
        // options start at 37.
        AddTextBinding(builder, 35, _editStory.Category, value => _editStory.Category = value);
        // Every option repeats sequences 37 to 39, and the diff matches them by position in
        // Categories.
        foreach (var category in Categories)
        {
            builder.OpenElement(37, "option");
            builder.AddAttribute(38, "value", category);
            builder.AddContent(39, category);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "col-6");
        builder.AddMarkupContent(42, "<label class=\"form-label font-bold text-sm\">Author Name</label>");
        builder.OpenElement(43, "input");
        builder.AddAttribute(44, "type", "text");
        builder.AddAttribute(45, "class", "form-control");
        builder.AddAttribute(46, "placeholder", "Author");
        AddTextBinding(builder, 47, _editStory.AuthorName, value => _editStory.AuthorName = value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "mb-3");
        builder.AddMarkupContent(51, "<label class=\"form-label font-bold text-sm\">Short Summary</label>");
        builder.OpenElement(52, "input");
        builder.AddAttribute(53, "type", "text");
        builder.AddAttribute(54, "class", "form-control");
        builder.AddAttribute(55, "placeholder", "Brief 1-sentence teaser...");
        AddTextBinding(builder, 56, _editStory.Summary, value => _editStory.Summary = value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "mb-3");
        builder.AddMarkupContent(60, "<label class=\"form-label font-bold text-sm\">Full Story Content</label>");
        builder.OpenElement(61, "textarea");
        builder.AddAttribute(62, "class", "form-control");
        builder.AddAttribute(63, "rows", "6");
        builder.AddAttribute(64, "placeholder", "Once upon a time...");
        AddTextBinding(builder, 65, _editStory.Content, value => _editStory.Content = value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "d-flex justify-content-end gap-2 mt-4");
        builder.OpenElement(69, "button");
        builder.AddAttribute(70, "class", "btn btn-secondary");
        builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAddModal));
        builder.AddContent(72, "Cancel");
        builder.CloseElement();
        builder.OpenElement(73, "button");
        builder.AddAttribute(74, "class", "btn-study-primary");
        // SaveStory is async, so the callback awaits it and the page re-renders once it finishes.
        builder.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveStory));
        builder.AddContent(76, "Publish Story");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// This is a manual two-way binding. The current value is formatted into the value attribute,
    /// and CreateBinder builds an onchange callback that converts the incoming event value to a
    /// string and passes it to the setter. SetUpdatesAttributeName must follow the handler
    /// attribute straight away. It tells the renderer that this handler changes value, so the DOM
    /// value and the render tree stay in step. Updates happen on change, so the model updates on
    /// commit rather than on every keystroke.
    /// </summary>
    private void AddTextBinding(RenderTreeBuilder builder, int sequence, string? value, Action<string?> setter)
    {
        builder.AddAttribute(sequence, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(sequence + 1, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
    }

    /// <summary>
    /// The first render happens while this await is still pending and shows the empty state, and
    /// the page renders again once the stories arrive.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadStoriesAsync();
    }

    private async Task LoadStoriesAsync()
    {
        // With no current user, _stories is left as it was instead of being cleared.
        var user = CurrentUserService.CurrentUser;
        if (user != null)
        {
            _stories = await StoryService.GetStoriesAsync(user.Id);
        }
    }

    private void OpenAddModal()
    {
        var user = CurrentUserService.CurrentUser;
        // A new Story is built on every open so earlier edits don't carry over. UserId falls back
        // to 0 and AuthorName to "Student" when there is no user.
        _editStory = new Story { UserId = user?.Id ?? 0, Category = "Sci-Fi", CoverEmoji = "🧭", AuthorName = user?.Name ?? "Student" };
        _showAddModal = true;
    }

    private void ReadStory(Story story)
    {
        _readStory = story;
    }

    private void CloseReader()
    {
        _readStory = null;
    }

    private void CloseAddModal()
    {
        _showAddModal = false;
    }

    private async Task SaveStory()
    {
        // A blank or whitespace-only title returns without saving, and the modal stays open with
        // the values already entered.
        if (string.IsNullOrWhiteSpace(_editStory.Title)) return;
        // The steps run in order: save, reload, then close. If the service throws, the reload and
        // the close are skipped and the editor stays visible.
        await StoryService.AddOrUpdateAsync(_editStory);
        await LoadStoriesAsync();
        CloseAddModal();
    }

    private async Task DeleteStory(int id)
    {
        // The list is reloaded from the service after the delete instead of removing the item
        // locally.
        await StoryService.DeleteAsync(id);
        await LoadStoriesAsync();
    }
}
