/*
 * Renders the sidebar: a brand link, a close button, a demo notice, a card for the current
 * student, eight page links and a Switch Student button. The brand link, the close button and
 * every page link forward their click to the OnMenuItemClicked callback, which the layout uses to
 * collapse the mobile drawer. Switch Student first clears the current student through
 * ICurrentUserService and then forwards the same callback. The menu re-renders itself when the
 * current student or the activation status changes, subscribing in OnInitialized and unsubscribing
 * in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using StudyApp.Application.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace StudyApp.SharedUI.Layout
{
    public class NavMenu : ComponentBase, IDisposable
    {
        /// <summary>
        /// Optional: HandleItemClicked and HandleSwitchUser check HasDelegate, so the menu works
        /// without a parent handler.
        /// </summary>
        [Parameter]
        public EventCallback OnMenuItemClicked { get; set; }

        [Inject]
        private Services.ActivationService ActivationService { get; set; } = default!;

        [Inject]
        private Application.Interfaces.ICurrentUserService CurrentUserService { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "side-menu-container p-3");

            builder.OpenElement(2, "div");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex align-items-center justify-content-between pb-3 mb-3 border-bottom border-secondary border-opacity-20 px-2");
            builder.OpenElement(5, "a");
            builder.AddAttribute(6, "class", "navbar-brand text-white font-bold d-flex align-items-center gap-2 m-0 fs-4 text-decoration-none");
            // An empty href resolves against the app's base URI, so the brand link leads to the
            // same root path as the Dashboard item.
            builder.AddAttribute(7, "href", "");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleItemClicked));
            builder.AddMarkupContent(9, "<span class=\"fs-2\">🎒</span>\r\n                ");
            builder.AddMarkupContent(10, "<span class=\"font-extrabold tracking-wide\">StudyApp</span>");
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n            \r\n            ");
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "title", "Close menu");
            builder.AddAttribute(14, "class", "btn btn-sm btn-outline-light d-md-none border-0 fs-5 rounded-circle p-1 px-2");
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleItemClicked));
            builder.AddMarkupContent(16, "\r\n                ✕\r\n            ");
            builder.CloseElement();
            builder.CloseElement();

            // The notice is static markup; it appears or disappears when OnActivationStatusChanged
            // re-renders the menu.
            if (ActivationService.IsDemoMode)
            {
                builder.AddMarkupContent(17, "<div class=\"px-3 py-2 mb-3 rounded-3 d-flex align-items-center gap-2\" style=\"background: rgba(245, 158, 11, 0.15); border: 1px solid rgba(245, 158, 11, 0.4); color: #FDE68A; font-size: 0.78rem;\"><span class=\"fs-5\">🧪</span>\r\n                <div><div class=\"fw-bold text-white\">Demo Mode Active</div>\r\n                    <div class=\"opacity-75\" style=\"font-size: 0.7rem; color: #FCD34D;\">Temporary Session</div></div></div>");
            }

            var user = CurrentUserService.CurrentUser;
            // With no current student the card is left out, and the rest of the menu still
            // renders.
            if (user is not null)
            {
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "p-3 mb-3 rounded-4 bg-white bg-opacity-10 text-white border border-white border-opacity-10 d-flex align-items-center gap-3");
                builder.OpenElement(20, "span");
                builder.AddAttribute(21, "class", "fs-2 p-2 rounded-circle shadow-sm");
                // Appends 40 as a hex alpha byte, so a six-digit colour such as #3B82F6 becomes
                // #3B82F640, the same hue at about 25% opacity (0x40 is 64 of 255).
                builder.AddAttribute(22, "style", "background-color: " + user.ColorHex + "40;");
                // AddContent renders the emoji, and below it the name, as encoded text, unlike the
                // markup strings around them.
                builder.AddContent(23, user.AvatarEmoji);
                builder.CloseElement();
                builder.AddMarkupContent(24, "\r\n                ");
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "overflow-hidden");
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "fw-bold text-truncate text-white fs-6");
                builder.AddContent(29, user.Name);
                builder.CloseElement();
                builder.AddMarkupContent(30, "\r\n                    ");
                builder.AddMarkupContent(31, "<div class=\"text-xs text-indigo-200 opacity-75\">Student Mode</div>");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "side-menu-nav");
            builder.AddMarkupContent(34, "<div class=\"text-xs text-uppercase font-bold text-indigo-300 opacity-60 mb-2 px-3\">\r\n                Main Navigation\r\n            </div>\r\n\r\n            ");
            builder.OpenElement(35, "nav");
            builder.AddAttribute(36, "class", "nav flex-column");

            // Each AddNavItem call takes a block of ten sequence numbers from its start value,
            // with the separator markup on the next free number. Dashboard passes matchAll so that
            // it is highlighted only on the root path; with prefix matching an empty href would
            // match every page.
            AddNavItem(builder, 37, "", "🏠", "Dashboard", matchAll: true);
            builder.AddMarkupContent(47, "\r\n\r\n                ");
            AddNavItem(builder, 48, "expenses", "💰", "Income & Expenses");
            builder.AddMarkupContent(57, "\r\n\r\n                ");
            AddNavItem(builder, 58, "notes", "📝", "Notes");
            builder.AddMarkupContent(67, "\r\n\r\n                ");
            AddNavItem(builder, 68, "storage", "📁", "Data Storage");
            builder.AddMarkupContent(77, "\r\n\r\n                ");
            AddNavItem(builder, 78, "diary", "📔", "Diary");
            builder.AddMarkupContent(87, "\r\n\r\n                ");
            AddNavItem(builder, 88, "projects", "🚀", "Projects");
            builder.AddMarkupContent(97, "\r\n\r\n                ");
            AddNavItem(builder, 98, "stories", "📖", "Stories");
            builder.AddMarkupContent(107, "\r\n\r\n                ");
            AddNavItem(builder, 108, "youtube", "▶\uFE0F", "YouTube Videos");

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(117, "\r\n\r\n    \r\n    ");
            builder.OpenElement(118, "div");
            builder.AddAttribute(119, "class", "pt-3 mt-3 border-top border-secondary border-opacity-20");
            builder.OpenElement(120, "button");
            builder.AddAttribute(121, "class", "btn btn-outline-light w-100 py-2 rounded-3 text-start d-flex align-items-center justify-content-between text-xs font-bold");
            builder.AddAttribute(122, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSwitchUser));
            builder.AddMarkupContent(123, "<div class=\"d-flex align-items-center gap-2\"><span>🚪</span>\r\n                <span>Switch Student</span></div>\r\n            ");
            builder.AddMarkupContent(124, "<span>→</span>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Sequence numbers are derived from the start value. Without matchAll the outer frames use
        /// sequence through sequence+6 and the child content uses sequence+7 and +8. With matchAll,
        /// Match takes sequence+5 and everything after it moves up by one, ending at sequence+9;
        /// for the Dashboard call at 37 that ends at 46, just before the separator at 47.
        /// </summary>
        private void AddNavItem(RenderTreeBuilder builder, int sequence, string href, string icon, string label, bool matchAll = false)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "nav-item");
            builder.OpenComponent<NavLink>(sequence + 2);
            builder.AddComponentParameter(sequence + 3, "class", "nav-link");
            builder.AddComponentParameter(sequence + 4, "href", href);
            int next = sequence + 5;
            if (matchAll)
            {
                builder.AddComponentParameter(next, "Match", NavLinkMatch.All);
                next++;
            }
            // NavLink passes parameters it does not declare on to its anchor, so this onclick
            // lands on the rendered link and runs alongside the navigation.
            builder.AddComponentParameter(next, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleItemClicked));
            int contentSequence = next + 2;
            // The fragment writes to its own builder, so its numbers only need to be unique within
            // it. Icon and label are concatenated into raw markup and are therefore rendered as
            // HTML rather than as encoded text.
            builder.AddAttribute(next + 1, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(contentSequence, "<span class=\"fs-5\">" + icon + "</span>\r\n                        ");
                content.AddMarkupContent(contentSequence + 1, "<span>" + label + "</span>");
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // A direct StateHasChanged re-renders the student card when another part of the app
            // picks or clears the student.
            CurrentUserService.OnUserChanged += StateHasChanged;
            ActivationService.OnActivationStatusChanged += OnActivationStatusChanged;
        }

        /// <summary>
        /// Raised from whichever window changed the status, so the re-render goes through InvokeAsync.
        /// </summary>
        private void OnActivationStatusChanged() => InvokeAsync(StateHasChanged);

        /// <summary>
        /// Used by the brand link, the close button and every page link; awaiting the parent's
        /// callback lets the layout close the drawer.
        /// </summary>
        private async Task HandleItemClicked()
        {
            if (OnMenuItemClicked.HasDelegate)
            {
                await OnMenuItemClicked.InvokeAsync();
            }
        }

        /// <summary>
        /// Clearing the student is what sends MainLayout, which checks CurrentUser for null, back
        /// to the login view. The callback afterwards still resets the layout's drawer flag, so the
        /// next student starts with the drawer closed.
        /// </summary>
        private async Task HandleSwitchUser()
        {
            CurrentUserService.SetCurrentUser(null);
            if (OnMenuItemClicked.HasDelegate)
            {
                await OnMenuItemClicked.InvokeAsync();
            }
        }

        /// <summary>
        /// Detaches both handlers added in OnInitialized so the shared services stop re-rendering a
        /// menu that is gone, for instance after the layout switches to the login view.
        /// </summary>
        public void Dispose()
        {
            CurrentUserService.OnUserChanged -= StateHasChanged;
            ActivationService.OnActivationStatusChanged -= OnActivationStatusChanged;
        }
    }
}
