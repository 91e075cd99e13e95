/*
 * Shows the signed-in user's projects as a grid of cards, with a modal form for creating or
 * editing one project. On initialization the page loads the user's projects from the project
 * service into a list, and the render tree draws from that list. The header button and each card's
 * Edit and Delete buttons lead to handlers that either fill a working copy and open the modal, or
 * call the service and reload the list. Saving persists the working copy, reloads the whole list
 * and then hides the modal.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using StudyApp.Domain.Entities;
using StudyApp.Application.Interfaces;

namespace StudyApp.SharedUI.Pages;

/// <summary>
/// The page's markup is built directly in BuildRenderTree. Each builder call's sequence number is a
/// fixed constant tied to its place in the code, and the renderer uses these numbers to match old
/// and new frames when it diffs.
/// </summary>
[Route("/projects")]
public class ProjectsPage : ComponentBase
{
    /// <summary>
    /// Used to read, save and delete projects. Every change is followed by a full reload through it
    /// rather than an edit of the local list.
    /// </summary>
    [Inject]
    private IProjectService ProjectService { get; set; } = default!;

    /// <summary>
    /// CurrentUser may be null. LoadProjectsAsync then leaves the list unchanged, and OpenAddModal
    /// falls back to user id 0.
    /// </summary>
    [Inject]
    private ICurrentUserService CurrentUserService { get; set; } = default!;

    /// <summary>
    /// Replaced wholesale by each load. It stays empty until the first load completes, or for good
    /// if there is no user, so the empty-state message shows in those cases.
    /// </summary>
    private List<ProjectItem> _projects = new();
    /// <summary>
    /// The working copy bound to the modal inputs. An Id of 0 marks a new project, and the modal
    /// heading switches on that.
    /// </summary>
    private ProjectItem _editProject = new();
    /// <summary>
    /// Controls whether the modal overlay is rendered at all.
    /// </summary>
    private bool _showModal = false;

    /// <summary>
    /// Emits three blocks in order: the header with the create button, then either the card grid or
    /// the empty message, then the modal only while _showModal is true. Inside the loop every card
    /// reuses the same sequence numbers, which is correct because each card comes from the same
    /// code locations.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "page-container");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex align-items-center justify-content-between flex-wrap gap-3 mb-4");
        builder.AddMarkupContent(4,
            "<div><h1 class=\"font-bold m-0 d-flex align-items-center gap-2\"><span>🚀</span> Student Projects\r\n            </h1>\r\n" +
            "            <p class=\"text-muted m-0\">Track science models, robotics projects, and coding assignments.</p></div>\r\n        ");
        builder.OpenElement(5, "button");
        builder.AddAttribute(6, "class", "btn-study-primary");
        // Opens the modal with a fresh ProjectItem.
        builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAddModal));
        builder.AddMarkupContent(8, "\r\n            ➕ Create New Project\r\n        ");
        builder.CloseElement();
        builder.CloseElement();

        // An empty list takes the else branch and shows the placeholder message instead of the
        // grid.
        if (_projects.Any())
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "row g-4");
            foreach (var proj in _projects)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "col-md-6 col-lg-4");
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "study-card p-4 h-100 d-flex flex-column justify-content-between");

                builder.OpenElement(15, "div");
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "d-flex align-items-start justify-content-between gap-2 mb-3");
                builder.OpenElement(18, "h3");
                builder.AddAttribute(19, "class", "font-bold text-dark m-0 fs-4");
                // AddContent escapes text, so a title or note containing HTML is shown as literal
                // characters. AddMarkupContent is used only for the fixed strings.
                builder.AddContent(20, proj.Title);
                builder.CloseElement();
                builder.AddMarkupContent(21, "\r\n                                ");
                builder.OpenElement(22, "span");
                // The raw status string feeds both the CSS class and the badge text. For example,
                // "InProgress" gives the class "badge-status status-InProgress" and the badge
                // reads "InProgress", not the option label "In Progress".
                builder.AddAttribute(23, "class", "badge-status status-" + proj.Status);
                builder.AddContent(24, proj.Status);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(25, "\r\n\r\n                            ");

                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "d-flex flex-column gap-1 text-sm text-muted mb-3 bg-light p-3 rounded-3 border");
                builder.OpenElement(28, "div");
                builder.AddMarkupContent(29, "📅 ");
                builder.AddMarkupContent(30, "<strong>Start:</strong> ");
                // The date is formatted with the current culture as a three-letter month, a
                // two-digit day and a four-digit year.
                builder.AddContent(31, proj.StartDate.ToString("MMM dd, yyyy"));
                builder.CloseElement();
                builder.AddMarkupContent(32, "\r\n                                ");
                builder.OpenElement(33, "div");
                builder.AddMarkupContent(34, "🏁 ");
                builder.AddMarkupContent(35, "<strong>End:</strong> ");
                builder.AddContent(36, proj.EndDate.ToString("MMM dd, yyyy"));
                builder.CloseElement();
                builder.AddMarkupContent(37, "\r\n                                ");
                builder.OpenElement(38, "div");
                builder.AddMarkupContent(39, "💵 ");
                builder.AddMarkupContent(40, "<strong>Amount Spent:</strong> ");
                builder.OpenElement(41, "span");
                builder.AddAttribute(42, "class", "text-dark font-bold");
                builder.AddMarkupContent(43, "₹");
                // F2 fixes two decimals with no grouping, so 1234.5 shows as 1234.50. The
                // separator comes from the current culture.
                builder.AddContent(44, proj.AmountSpent.ToString("F2"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // The notes paragraph is skipped when Notes is null or empty. pre-line keeps the
                // line breaks typed into the textarea.
                if (!string.IsNullOrEmpty(proj.Notes))
                {
                    builder.OpenElement(45, "p");
                    builder.AddAttribute(46, "class", "text-secondary text-sm m-0");
                    builder.AddAttribute(47, "style", "white-space: pre-line;");
                    builder.AddContent(48, proj.Notes);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(49, "\r\n\r\n                        ");

                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "d-flex justify-content-end gap-2 mt-4 pt-3 border-top");
                builder.OpenElement(52, "button");
                builder.AddAttribute(53, "class", "btn btn-sm btn-outline-primary fw-bold");
                // Each foreach iteration captures its own proj, so every card's Edit button copies
                // that card's project.
                builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditProject(proj)));
                builder.AddMarkupContent(55, "✏\uFE0F Edit");
                builder.CloseElement();
                builder.AddMarkupContent(56, "\r\n                            ");
                builder.OpenElement(57, "button");
                builder.AddAttribute(58, "class", "btn btn-sm btn-outline-danger border-0");
                // Only the Id is passed. DeleteProject removes the project through the service and
                // then reloads the list.
                builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteProject(proj.Id)));
                builder.AddMarkupContent(60, "🗑\uFE0F Delete");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(61,
                "<div class=\"text-center py-5 text-muted\"><div class=\"fs-1 mb-2\">🛸</div>\r\n" +
                "            <p>No projects found. Click \"Create New Project\" to get started!</p></div>");
        }
        // Closes the page container, so the modal is rendered after it as a sibling rather than
        // inside the grid.
        builder.CloseElement();

        if (_showModal)
        {
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "modal-overlay");
            // A click on the dimmed backdrop closes the modal without saving. The working copy
            // stays in _editProject until the next open replaces it.
            builder.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "modal-content-card p-4");
            builder.AddAttribute(67, "style", "max-width: 550px;");
            // Stops clicks inside the card from reaching the overlay's handler. Without it,
            // clicking any field would close the modal.
            builder.AddEventStopPropagationAttribute(68, "onclick", true);

            builder.OpenElement(69, "h3");
            builder.AddAttribute(70, "class", "font-bold mb-3");
            // An Id of 0 means a new project: OpenAddModal leaves Id at its default, while
            // EditProject copies the existing Id.
            builder.AddContent(71, _editProject.Id == 0 ? "Create New Project" : "Edit Project");
            builder.CloseElement();
            builder.AddMarkupContent(72, "\r\n\r\n            ");

            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "mb-3");
            builder.AddMarkupContent(75, "<label class=\"form-label font-bold text-sm\">Project Title</label>\r\n                ");
            builder.OpenElement(76, "input");
            builder.AddAttribute(77, "type", "text");
            builder.AddAttribute(78, "class", "form-control");
            builder.AddAttribute(79, "placeholder", "Project Name (e.g. Solar System Model)");
            builder.AddAttribute(80, "value", BindConverter.FormatValue(_editProject.Title));
            // The binder writes Title on the change event, which fires when the field loses focus,
            // not on each keystroke. SetUpdatesAttributeName tells the renderer that this event
            // updates the value attribute.
            builder.AddAttribute(81, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _editProject.Title = value, _editProject.Title));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(82, "\r\n\r\n            ");

            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "row g-2 mb-3");
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "col-6");
            builder.AddMarkupContent(87, "<label class=\"form-label font-bold text-sm\">Start Date</label>\r\n                    ");
            builder.OpenElement(88, "input");
            builder.AddAttribute(89, "type", "date");
            builder.AddAttribute(90, "class", "form-control");
            // Date inputs exchange values as yyyy-MM-dd whatever the browser's locale. Formatting
            // and parsing with that pattern and the invariant culture keeps the two sides in step.
            builder.AddAttribute(91, "value", BindConverter.FormatValue(_editProject.StartDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
            builder.AddAttribute(92, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime value) => _editProject.StartDate = value, _editProject.StartDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(93, "\r\n                ");
            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "col-6");
            builder.AddMarkupContent(96, "<label class=\"form-label font-bold text-sm\">End Date</label>\r\n                    ");
            builder.OpenElement(97, "input");
            builder.AddAttribute(98, "type", "date");
            builder.AddAttribute(99, "class", "form-control");
            builder.AddAttribute(100, "value", BindConverter.FormatValue(_editProject.EndDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
            builder.AddAttribute(101, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime value) => _editProject.EndDate = value, _editProject.EndDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(102, "\r\n\r\n            ");

            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "row g-2 mb-3");
            builder.OpenElement(105, "div");
            builder.AddAttribute(106, "class", "col-6");
            builder.AddMarkupContent(107, "<label class=\"form-label font-bold text-sm\">Status</label>\r\n                    ");
            builder.OpenElement(108, "select");
            builder.AddAttribute(109, "class", "form-select");
            // The select binds to the same Status string the cards use for the badge class. The
            // four option values are the only strings it can write back.
            builder.AddAttribute(110, "value", BindConverter.FormatValue(_editProject.Status));
            builder.AddAttribute(111, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _editProject.Status = value, _editProject.Status));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(112, "option");
            builder.AddAttribute(113, "value", "NotStarted");
            builder.AddContent(114, "Not Started");
            builder.CloseElement();
            builder.AddMarkupContent(115, "\r\n                        ");
            builder.OpenElement(116, "option");
            builder.AddAttribute(117, "value", "InProgress");
            builder.AddContent(118, "In Progress");
            builder.CloseElement();
            builder.AddMarkupContent(119, "\r\n                        ");
            builder.OpenElement(120, "option");
            builder.AddAttribute(121, "value", "Completed");
            builder.AddContent(122, "Completed");
            builder.CloseElement();
            builder.AddMarkupContent(123, "\r\n                        ");
            builder.OpenElement(124, "option");
            builder.AddAttribute(125, "value", "OnHold");
            builder.AddContent(126, "On Hold");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(127, "\r\n                ");
            builder.OpenElement(128, "div");
            builder.AddAttribute(129, "class", "col-6");
            builder.AddMarkupContent(130, "<label class=\"form-label font-bold text-sm\">Amount Spent (₹)</label>\r\n                    ");
            builder.OpenElement(131, "input");
            builder.AddAttribute(132, "type", "number");
            builder.AddAttribute(133, "step", "0.01");
            builder.AddAttribute(134, "class", "form-control");
            builder.AddAttribute(135, "placeholder", "0.00");
            // Number inputs always use a period as the decimal separator, so the invariant culture
            // is used both ways. Typing 12.5 binds 12.5m.
            builder.AddAttribute(136, "value", BindConverter.FormatValue(_editProject.AmountSpent, CultureInfo.InvariantCulture));
            builder.AddAttribute(137, "onchange", EventCallback.Factory.CreateBinder(this, (decimal value) => _editProject.AmountSpent = value, _editProject.AmountSpent, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(138, "\r\n\r\n            ");

            builder.OpenElement(139, "div");
            builder.AddAttribute(140, "class", "mb-3");
            builder.AddMarkupContent(141, "<label class=\"form-label font-bold text-sm\">Project Notes & Milestones</label>\r\n                ");
            builder.OpenElement(142, "textarea");
            builder.AddAttribute(143, "class", "form-control");
            builder.AddAttribute(144, "rows", "4");
            builder.AddAttribute(145, "placeholder", "Milestones, materials list, notes...");
            // The textarea binds Notes the same way as the title. Line breaks entered here show on
            // the card through the pre-line style.
            builder.AddAttribute(146, "value", BindConverter.FormatValue(_editProject.Notes));
            builder.AddAttribute(147, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _editProject.Notes = value, _editProject.Notes));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(148, "\r\n\r\n            ");

            builder.OpenElement(149, "div");
            builder.AddAttribute(150, "class", "d-flex justify-content-end gap-2 mt-4");
            builder.OpenElement(151, "button");
            builder.AddAttribute(152, "class", "btn btn-secondary");
            // Cancel does the same as clicking the backdrop: it hides the modal and discards
            // nothing until the next open.
            builder.AddAttribute(153, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddContent(154, "Cancel");
            builder.CloseElement();
            builder.AddMarkupContent(155, "\r\n                ");
            builder.OpenElement(156, "button");
            builder.AddAttribute(157, "class", "btn-study-primary");
            // Runs SaveProject, which may leave the modal open if the title is blank.
            builder.AddAttribute(158, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveProject));
            builder.AddContent(159, "Save Project");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Projects load once here. After that, only SaveProject and DeleteProject reload them.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadProjectsAsync();
    }

    private async Task LoadProjectsAsync()
    {
        // With no current user the method returns without touching _projects.
        var user = CurrentUserService.CurrentUser;
        if (user != null)
        {
            // The service result replaces the list reference that the render tree enumerates.
            _projects = await ProjectService.GetProjectsAsync(user.Id);
        }
    }

    private void OpenAddModal()
    {
        var user = CurrentUserService.CurrentUser;
        // New projects default to today through fourteen days later, status InProgress and zero
        // spent. Title stays unset, so SaveProject refuses until one is typed.
        _editProject = new ProjectItem
        {
            UserId = user?.Id ?? 0,
            StartDate = DateTime.Today,
            EndDate = DateTime.Today.AddDays(14),
            Status = "InProgress",
            AmountSpent = 0.00m
        };
        _showModal = true;
    }

    private void EditProject(ProjectItem proj)
    {
        // A field-by-field copy, so typing in the form does not change the card's object.
        // Cancelling leaves the card as it was, and only a save followed by a reload changes what
        // the cards show.
        _editProject = new ProjectItem
        {
            Id = proj.Id,
            UserId = proj.UserId,
            Title = proj.Title,
            StartDate = proj.StartDate,
            EndDate = proj.EndDate,
            Status = proj.Status,
            Notes = proj.Notes,
            AmountSpent = proj.AmountSpent
        };
        _showModal = true;
    }

    private void CloseModal()
    {
        _showModal = false;
    }

    private async Task SaveProject()
    {
        // A null, empty or whitespace title returns silently and leaves the modal open with its
        // contents.
        if (string.IsNullOrWhiteSpace(_editProject.Title)) return;
        
        // Persist, reload, then close, in that order. If the service throws, the exception
        // propagates, the list is not reloaded and the modal stays open.
        await ProjectService.AddOrUpdateAsync(_editProject);
        await LoadProjectsAsync();
        CloseModal();
    }

    private async Task DeleteProject(int id)
    {
        // After the delete the list is reloaded from the service rather than trimmed locally, so
        // the cards match what the service now returns.
        await ProjectService.DeleteAsync(id);
        await LoadProjectsAsync();
    }
}
