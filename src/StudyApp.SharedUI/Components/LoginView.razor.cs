/*
 * Lets a person pick, create or delete a user profile before entering the app, with the markup
 * built by hand in BuildRenderTree. When users exist it renders a grid with one card per user plus
 * a final "add" card; otherwise it renders an empty-state panel. Two overlays sit on top of that:
 * a create form shown while _showNewUserModal is true, and a delete confirmation shown while
 * _userToDelete is set. The user list is loaded on initialization and reloaded when
 * ActivationService raises its status event, and again after each create or delete. Choosing a
 * user stores it in CurrentUserService and then raises OnUserSelected so the parent can move on.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;
using StudyApp.SharedUI.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace StudyApp.SharedUI.Components;

public class LoginView : ComponentBase, IDisposable
{
    [Inject] private ActivationService ActivationService { get; set; } = null!;
    [Inject] private ICurrentUserService CurrentUserService { get; set; } = null!;
    [Inject] private IUserService UserService { get; set; } = null!;

    /// <summary>
    /// Raised after the chosen user has been stored in CurrentUserService, both when a card is
    /// clicked and right after a new profile is created.
    /// </summary>
    [Parameter] public EventCallback OnUserSelected { get; set; }

    /// <summary>
    /// Replaced as a whole by LoadUsersAsync, never edited in place. When it is empty, the render
    /// shows the empty-state panel instead of the grid.
    /// </summary>
    private List<User> _users = new();
    /// <summary>
    /// Set by the "add" card and by the first-profile button. Cleared by a click on the overlay, by
    /// Cancel, and by a successful CreateUser.
    /// </summary>
    private bool _showNewUserModal;
    /// <summary>
    /// Two-way bound to the name input through onchange, so it only updates when the browser raises
    /// change, typically on blur. CreateUser resets only this field, so the emoji and color keep
    /// their last choice the next time the form opens.
    /// </summary>
    private string _newUserName = string.Empty;
    /// <summary>
    /// Defaults to the first entry of _emojiOptions, so one avatar button is already highlighted
    /// the first time the form renders.
    /// </summary>
    private string _selectedEmoji = "🎓";
    /// <summary>
    /// Defaults to the first entry of _colorOptions. Swatch highlighting uses plain string
    /// equality, so a default outside the array would leave no swatch marked.
    /// </summary>
    private string _selectedColor = "#4F46E5";

    private readonly string[] _emojiOptions = { "🎓", "🚀", "🎨", "👾", "🦊", "⚽", "⭐", "🦄", "🐯" };
    private readonly string[] _colorOptions = { "#4F46E5", "#10B981", "#EC4899", "#F59E0B", "#8B5CF6" };

    /// <summary>
    /// Sequence numbers are literal constants tied to each source position, so the diff can match
    /// frames between renders. Inside loops, every iteration reuses the same numbers, and because
    /// no keys are set, repeated cards and buttons are matched by position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "login-container min-vh-100 d-flex flex-column align-items-center justify-content-center p-4");
        builder.AddAttribute(2, "style", "background: linear-gradient(135deg, #1E1B4B 0%, #312E81 50%, #4338CA 100%); position: relative; overflow: hidden;");
        builder.AddMarkupContent(3, "<div style=\"position: absolute; top: -100px; left: -100px; width: 400px; height: 400px; background: rgba(129, 140, 248, 0.15); border-radius: 50%; blur: 40px; pointer-events: none;\"></div>\r\n    <div style=\"position: absolute; bottom: -150px; right: -100px; width: 500px; height: 500px; background: rgba(236, 72, 153, 0.15); border-radius: 50%; blur: 50px; pointer-events: none;\"></div>\r\n\r\n    ");
        builder.AddMarkupContent(4, "<div class=\"text-center text-white mb-5 z-1\"><div class=\"display-3 mb-2 animate-bounce\">🎒</div>\r\n        <h1 class=\"display-5 font-bold text-white m-0\">Welcome to StudyApp</h1>\r\n        <p class=\"fs-5 opacity-90 mt-2 font-medium\">Who is studying today? Select your profile to continue!</p></div>\r\n\r\n    \r\n    ");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "container z-1");
        builder.AddAttribute(7, "style", "max-width: 1000px;");

        // Any() decides between the card grid and the empty-state panel. Both branches sit inside
        // the same container, which the two CloseElement calls after the branch close.
        if (_users.Any())
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row g-4 justify-content-center");

            foreach (var user in _users)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "col-12 col-sm-6 col-md-4 col-lg-3");
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "study-card p-4 text-center cursor-pointer h-100 d-flex flex-column align-items-center justify-content-between transition-all position-relative");
                // ColorHex is concatenated straight into the inline style, so the value must
                // already be a valid CSS color for the border to show.
                builder.AddAttribute(14, "style", "border-top: 6px solid " + user.ColorHex + "; background: rgba(255, 255, 255, 0.95); backdrop-filter: blur(10px);");
                // The lambda captures the foreach variable. Each iteration gets its own variable,
                // so each card selects its own user.
                builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectUser(user)));

                builder.OpenElement(16, "button");
                builder.AddAttribute(17, "class", "btn btn-sm btn-outline-danger border-0 position-absolute top-0 end-0 m-2 p-1");
                builder.AddAttribute(18, "title", "Delete Student Profile");
                builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PromptDeleteUser(user)));
                // Stops the trash-button click from bubbling to the enclosing card, whose handler
                // would otherwise also call SelectUser and log the user in.
                builder.AddEventStopPropagationAttribute(20, "onclick", true);
                builder.AddMarkupContent(21, "\r\n                                🗑\uFE0F\r\n                            ");
                builder.CloseElement();
                builder.AddMarkupContent(22, "\r\n\r\n                            ");

                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "my-3");
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "display-4 p-3 rounded-circle d-inline-block mb-3 shadow-sm");
                // Appends "20" to the hex color as an alpha channel. For example "#4F46E5" becomes
                // "#4F46E520", an 8-digit hex color whose alpha 0x20 = 32/255 is about 12.5%
                // opacity. This only works when ColorHex is a 6-digit "#RRGGBB" value.
                builder.AddAttribute(27, "style", "background-color: " + user.ColorHex + "20; width: 90px; height: 90px; line-height: 55px;");
                builder.AddContent(28, user.AvatarEmoji);
                builder.CloseElement();
                builder.AddMarkupContent(29, "\r\n                                ");
                builder.OpenElement(30, "h3");
                builder.AddAttribute(31, "class", "font-bold text-dark m-0 fs-4");
                builder.AddContent(32, user.Name);
                builder.CloseElement();
                builder.AddMarkupContent(33, "\r\n                                ");
                builder.AddMarkupContent(34, "<span class=\"badge bg-light text-secondary border mt-2 px-3 py-1\">Student</span>");
                builder.CloseElement();
                builder.AddMarkupContent(35, "\r\n\r\n                            ");

                builder.OpenElement(36, "button");
                builder.AddAttribute(37, "type", "button");
                builder.AddAttribute(38, "class", "btn-study-primary w-100 justify-content-center mt-3");
                builder.AddAttribute(39, "style", "background: linear-gradient(135deg, " + user.ColorHex + " 0%, #312E81 100%);");
                builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectUser(user)));
                builder.AddMarkupContent(41, "\r\n                                Start Studying 🚀\r\n                            ");
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }

            // The "add" card always renders as the last grid cell, after every user card.
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "col-12 col-sm-6 col-md-4 col-lg-3");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "study-card p-4 text-center cursor-pointer h-100 d-flex flex-column align-items-center justify-content-center border-dashed transition-all");
            builder.AddAttribute(46, "style", "background: rgba(255, 255, 255, 0.85); border: 3px dashed #818CF8; min-height: 250px;");
            // The handler only flips the flag. The EventCallback triggers a re-render on
            // completion, and that re-render draws the modal.
            builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _showNewUserModal = true; }));
            builder.AddMarkupContent(48, "<div class=\"display-4 text-indigo-500 mb-2\">➕</div>\r\n                        ");
            builder.AddMarkupContent(49, "<h4 class=\"font-bold text-indigo-900 m-0 fs-5\">Add New Student</h4>\r\n                        ");
            builder.AddMarkupContent(50, "<p class=\"text-muted text-xs mt-1 mb-0\">Create a personalized study profile</p>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "text-center bg-white p-5 rounded-4 shadow-lg mx-auto");
            builder.AddAttribute(53, "style", "max-width: 500px;");
            builder.AddMarkupContent(54, "<div class=\"display-1 mb-3\">🎓</div>\r\n                ");
            builder.AddMarkupContent(55, "<h2 class=\"font-bold text-dark mb-2\">No Student Profiles Yet</h2>\r\n                ");
            builder.AddMarkupContent(56, "<p class=\"text-muted mb-4\">Get started by creating your first student profile to access notes, diary, expenses, and projects!</p>\r\n                ");
            builder.OpenElement(57, "button");
            builder.AddAttribute(58, "class", "btn-study-primary fs-5 px-4 py-3 justify-content-center w-100");
            builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _showNewUserModal = true; }));
            builder.AddMarkupContent(60, "\r\n                    ✨ Create First Student Profile\r\n                ");
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        // Rendered after the main container so the overlay comes later in the DOM than the page
        // content it covers.
        if (_showNewUserModal)
        {
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "modal-overlay");
            // A click on the dimmed overlay closes the form without clearing the typed name or the
            // chosen avatar and color.
            builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _showNewUserModal = false; }));
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "modal-content-card p-4");
            builder.AddAttribute(66, "style", "max-width: 480px;");
            // Stops clicks inside the card from reaching the overlay's close handler, so typing
            // and picking options keep the form open.
            builder.AddEventStopPropagationAttribute(67, "onclick", true);
            builder.AddMarkupContent(68, "<div class=\"text-center mb-4\"><div class=\"fs-1 mb-1\">🎒</div>\r\n                <h3 class=\"font-bold m-0\">Create Student Profile</h3>\r\n                <p class=\"text-muted text-sm m-0\">No password required!</p></div>\r\n\r\n            ");

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "mb-3");
            builder.AddMarkupContent(71, "<label class=\"form-label font-bold text-sm\">Student Name</label>\r\n                ");
            builder.OpenElement(72, "input");
            builder.AddAttribute(73, "type", "text");
            builder.AddAttribute(74, "class", "form-control form-control-lg");
            builder.AddAttribute(75, "placeholder", "e.g. Leo, Maya, Lucas");
            builder.AddAttribute(76, "value", BindConverter.FormatValue(_newUserName));
            // CreateBinder writes the string back into _newUserName on change.
            // SetUpdatesAttributeName tells the renderer that the browser itself updates the
            // "value" attribute, so the diff treats it as bound state.
            builder.AddAttribute(77, "onchange", EventCallback.Factory.CreateBinder(this, value => _newUserName = value, _newUserName));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(78, "\r\n\r\n            ");

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "mb-3");
            builder.AddMarkupContent(81, "<label class=\"form-label font-bold text-sm\">Select Profile Avatar</label>\r\n                ");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "d-flex gap-2 flex-wrap justify-content-center");
            foreach (var emoji in _emojiOptions)
            {
                builder.OpenElement(84, "button");
                builder.AddAttribute(85, "type", "button");
                // Chooses the highlight classes by comparing each option to _selectedEmoji, so
                // exactly one button is marked when the selection is in the array.
                builder.AddAttribute(86, "class", "btn p-2 fs-2 border-2 rounded-circle " + (_selectedEmoji == emoji ? "border-primary bg-primary bg-opacity-10" : "border-light bg-light"));
                // Each button's closure captures its own loop variable and sets that emoji. The
                // re-render after the callback moves the highlight.
                builder.AddAttribute(87, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _selectedEmoji = emoji; }));
                builder.AddContent(88, emoji);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(89, "\r\n\r\n            ");

            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "mb-4");
            builder.AddMarkupContent(92, "<label class=\"form-label font-bold text-sm\">Profile Color Theme</label>\r\n                ");
            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "d-flex gap-2 justify-content-center");
            foreach (var color in _colorOptions)
            {
                builder.OpenElement(95, "button");
                builder.AddAttribute(96, "type", "button");
                builder.AddAttribute(97, "class", "btn rounded-circle p-3 border-2 " + (_selectedColor == color ? "border-dark shadow-sm" : "border-white"));
                builder.AddAttribute(98, "style", "background-color: " + color + ";");
                builder.AddAttribute(99, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _selectedColor = color; }));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(100, "\r\n\r\n            ");

            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "d-flex justify-content-end gap-2");
            builder.OpenElement(103, "button");
            builder.AddAttribute(104, "class", "btn btn-secondary");
            builder.AddAttribute(105, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _showNewUserModal = false; }));
            builder.AddContent(106, "Cancel");
            builder.CloseElement();
            builder.AddMarkupContent(107, "\r\n                ");
            builder.OpenElement(108, "button");
            builder.AddAttribute(109, "class", "btn-study-primary");
            // CreateUser returns early on a blank name, so this button then does nothing and the
            // modal stays open.
            builder.AddAttribute(110, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateUser));
            builder.AddMarkupContent(111, "Create & Login 🚀");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        // The confirmation modal exists only while a user is pending deletion. Cancel and a click
        // on the overlay both clear the field, which hides the modal.
        if (_userToDelete != null)
        {
            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "modal-overlay");
            builder.AddAttribute(114, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _userToDelete = null; }));
            builder.OpenElement(115, "div");
            builder.AddAttribute(116, "class", "modal-content-card p-4 text-center");
            builder.AddAttribute(117, "style", "max-width: 450px;");
            builder.AddEventStopPropagationAttribute(118, "onclick", true);
            builder.AddMarkupContent(119, "<div class=\"fs-1 text-danger mb-2\">🗑\uFE0F</div>\r\n            ");
            builder.AddMarkupContent(120, "<h3 class=\"font-bold text-dark\">Delete Student Profile?</h3>\r\n            ");
            builder.OpenElement(121, "p");
            builder.AddAttribute(122, "class", "text-secondary text-sm my-3");
            builder.AddMarkupContent(123, "\r\n                Are you sure you want to delete profile ");
            builder.OpenElement(124, "strong");
            // _userToDelete is known to be non-null inside this branch, so the name can be read
            // directly.
            builder.AddContent(125, _userToDelete.Name);
            builder.CloseElement();
            builder.AddMarkupContent(126, "?\r\n                <br><br>\r\n                ");
            builder.AddMarkupContent(127, "<span class=\"text-danger fw-bold\">⚠\uFE0F All expenses, notes, diary entries, projects, files, and saved videos for this user will be permanently deleted.</span>");
            builder.CloseElement();
            builder.AddMarkupContent(128, "\r\n\r\n            ");

            builder.OpenElement(129, "div");
            builder.AddAttribute(130, "class", "d-flex justify-content-center gap-2 mt-4");
            builder.OpenElement(131, "button");
            builder.AddAttribute(132, "class", "btn btn-secondary px-4");
            builder.AddAttribute(133, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _userToDelete = null; }));
            builder.AddContent(134, "Cancel");
            builder.CloseElement();
            builder.AddMarkupContent(135, "\r\n                ");
            builder.OpenElement(136, "button");
            builder.AddAttribute(137, "class", "btn btn-danger font-bold px-4");
            // ConfirmDeleteUser performs the delete and clears the pending user, which closes this
            // modal on the next render.
            builder.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmDeleteUser));
            builder.AddContent(139, "Yes, Delete All Data");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// The subscription is made here and removed in Dispose. Because it is added before the first
    /// load is awaited, a status change during that load also triggers a reload.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        ActivationService.OnActivationStatusChanged += HandleActivationChanged;
        await LoadUsersAsync();
    }

    /// <summary>
    /// async void to match the event's delegate type. Because the event can fire outside the
    /// component's render context, StateHasChanged is marshalled through InvokeAsync after the list
    /// has been reloaded.
    /// </summary>
    private async void HandleActivationChanged()
    {
        await LoadUsersAsync();
        await InvokeAsync(StateHasChanged);
    }

    private async Task LoadUsersAsync()
    {
        var allUsers = await UserService.GetUsersAsync();
        // Hides any user whose name equals "Demo Student", ignoring case, unless IsDemoMode is
        // true. For example, with demo mode off, users "Ana" and "demo student" reduce to just
        // "Ana"; with it on, both remain.
        _users = allUsers.Where(u => ActivationService.IsDemoMode || !u.Name.Equals("Demo Student", StringComparison.OrdinalIgnoreCase)).ToList();
    }

    private async Task SelectUser(User user)
    {
        // The current user is set before the callback runs, so the parent sees the chosen user as
        // soon as it reacts.
        CurrentUserService.SetCurrentUser(user);
        await OnUserSelected.InvokeAsync();
    }

    private User? _userToDelete;

    /// <summary>
    /// Only records the target, which makes the confirmation modal render. Nothing is deleted until
    /// ConfirmDeleteUser runs.
    /// </summary>
    private void PromptDeleteUser(User user)
    {
        _userToDelete = user;
    }

    private async Task ConfirmDeleteUser()
    {
        // Does nothing when no user is pending, for example if the modal was already dismissed.
        if (_userToDelete != null)
        {
            await UserService.DeleteUserAsync(_userToDelete.Id);
            // The field is cleared only after the delete call returns. If DeleteUserAsync throws,
            // the field stays set and the modal stays open.
            _userToDelete = null;
            // Reloads the list so the deleted card disappears. If that was the last user, the
            // empty-state panel appears instead.
            await LoadUsersAsync();
        }
    }

    private async Task CreateUser()
    {
        // A null, empty or whitespace-only name returns before any service call, leaving the modal
        // open with its current input.
        if (string.IsNullOrWhiteSpace(_newUserName)) return;

        // The service builds the user from the current name, emoji and color; for example "Maya",
        // "🦊", "#10B981" yields a profile with those three values.
        var newUser = await UserService.CreateUserAsync(_newUserName, _selectedEmoji, _selectedColor);
        // The list is refreshed before selecting, so the grid already contains the new card when
        // the view renders again.
        await LoadUsersAsync();
        
        _showNewUserModal = false;
        _newUserName = string.Empty;
        
        // Logs in as the new profile at once, by the same path a card click takes.
        await SelectUser(newUser);
    }

    /// <summary>
    /// Removes the handler so ActivationService keeps no reference to this disposed component and
    /// never re-renders it.
    /// </summary>
    public void Dispose()
    {
        ActivationService.OnActivationStatusChanged -= HandleActivationChanged;
    }
}
