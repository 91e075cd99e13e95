/*
 * Lays out the app shell: an activation modal on every pass, a demo-mode banner while
 * ActivationService reports demo mode, and then either the login view when no student is selected
 * or the sidebar, header and routed page. Each render reads the three injected services, and the
 * layout re-renders when any of them raises its change event; the handlers are added in
 * OnInitialized and removed in Dispose. The _isMobileNavOpen flag drives the mobile drawer: the
 * hamburger toggles it, and the backdrop, NavMenu clicks and any navigation clear it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using StudyApp.Application.Interfaces;
using StudyApp.SharedUI.Components;
using StudyApp.SharedUI.Services;
using System;

namespace StudyApp.SharedUI.Layout
{
    public class MainLayout : LayoutComponentBase, IDisposable
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; } = default!;

        [Inject]
        private ActivationService ActivationService { get; set; } = default!;

        [Inject]
        private ICurrentUserService CurrentUserService { get; set; } = default!;

        /// <summary>
        /// True while the mobile drawer is shown, which adds the backdrop and the
        /// sidebar-mobile-open class; it starts false, so a new layout opens with the drawer
        /// closed.
        /// </summary>
        private bool _isMobileNavOpen = false;
        /// <summary>
        /// Stays null until the first render captures the modal, so OpenActivationModal has to
        /// tolerate null.
        /// </summary>
        private ActivationModal? _activationModal;

        /// <summary>
        /// The diff matches frames between renders by these literal sequence numbers, so a new
        /// element needs a fresh number rather than shifting existing ones, and conditional
        /// branches keep their numbers whether or not they render.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The modal comes before the login check's early return, so it exists, and its
            // reference is captured, on both the login screen and the full layout.
            builder.OpenComponent<ActivationModal>(0);
            builder.AddComponentParameter(1, "OnActivated", EventCallback.Factory.Create(this, HandleActivated));
            builder.AddComponentReferenceCapture(2, component => _activationModal = (ActivationModal)component);
            builder.CloseComponent();

            if (ActivationService.IsDemoMode)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "demo-banner bg-warning text-dark px-3 shadow-sm sticky-top d-flex justify-content-between align-items-center gap-2");
                builder.AddAttribute(5, "style", "z-index: 1070; font-size: 0.8rem; border-bottom: 1px solid #D97706;");
                builder.AddMarkupContent(6, "<div class=\"d-flex align-items-center gap-2\"><span class=\"fs-6\">🧪</span>\r\n            <span><strong>DEMO MODE:</strong> Temporary session. All data will be lost when closing the app.</span></div>\r\n        ");
                builder.OpenElement(7, "button");
                builder.AddAttribute(8, "class", "btn btn-sm btn-dark py-1 px-3 rounded-pill fw-bold text-xs flex-shrink-0 shadow-sm");
                builder.AddAttribute(9, "style", "font-size: 0.75rem;");
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenActivationModal));
                builder.AddMarkupContent(11, "\r\n            🔑 Activate\r\n        ");
                builder.CloseElement();
                builder.CloseElement();
            }

            if (CurrentUserService.CurrentUser is null)
            {
                builder.OpenComponent<LoginView>(12);
                builder.AddComponentParameter(13, "OnUserSelected", EventCallback.Factory.Create(this, HandleUserSelected));
                builder.CloseComponent();
                // Returning here leaves out the sidebar, header and Body, so no routed page
                // renders until a student is picked.
                return;
            }

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "app-layout min-vh-100");

            if (_isMobileNavOpen)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "sidebar-backdrop d-md-none");
                builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseMobileNav));
                builder.CloseElement();
            }

            builder.OpenElement(19, "aside");
            builder.AddAttribute(20, "class", "sidebar " + (_isMobileNavOpen ? "sidebar-mobile-open" : ""));
            builder.OpenComponent<NavMenu>(21);
            // NavMenu calls back on every item, brand or close click, which collapses the drawer
            // once a destination is chosen.
            builder.AddComponentParameter(22, "OnMenuItemClicked", EventCallback.Factory.Create(this, CloseMobileNav));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(23, "\r\n\r\n        \r\n        ");

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "main-wrapper flex-grow-1 d-flex flex-column min-vh-100 min-vw-0");

            builder.OpenElement(26, "header");
            builder.AddAttribute(27, "class", "navbar bg-white border-bottom px-3 px-md-4 py-2 shadow-sm d-flex justify-content-between align-items-center sticky-top");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "d-flex align-items-center gap-2");
            builder.OpenElement(30, "button");
            builder.AddAttribute(31, "class", "btn-hamburger d-md-none me-1");
            builder.AddAttribute(32, "type", "button");
            // No explicit re-render is needed here, because an EventCallback created with this
            // layout as receiver re-renders the layout after the handler runs.
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMobileNav));
            builder.AddAttribute(34, "aria-label", "Toggle navigation menu");
            builder.AddAttribute(35, "title", "Toggle menu");
            builder.AddMarkupContent(36, "<span class=\"fs-5\" style=\"line-height: 1;\">☰</span>");
            builder.CloseElement();
            builder.AddMarkupContent(37, "\r\n                    ");
            builder.AddMarkupContent(38, "<span class=\"fs-4\">🌟</span>\r\n                    ");
            builder.AddMarkupContent(39, "<span class=\"fw-bold text-secondary text-truncate\">StudyApp Student Hub</span>");
            if (ActivationService.IsDemoMode)
            {
                builder.AddMarkupContent(40, "<span class=\"badge bg-warning text-dark border border-warning fw-bold px-2 py-1 rounded-pill ms-1\" style=\"font-size: 0.65rem;\">DEMO</span>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(41, "\r\n                \r\n                ");
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "d-flex align-items-center gap-3");
            builder.OpenComponent<UserSelector>(44);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(45, "\r\n\r\n            ");

            builder.OpenElement(46, "main");
            // Keyed by the student, so switching from the header starts the page anew for them.
            builder.SetKey(CurrentUserService.CurrentUser.Id);
            builder.AddAttribute(47, "class", "content flex-grow-1 px-3 px-md-4 py-4");
            // Body is the page the router matched, placed inside the keyed main element.
            builder.AddContent(48, Body);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // Keeps the layout in step with whoever changes the student, such as NavMenu's Switch
            // Student clearing it, which brings back the login view.
            CurrentUserService.OnUserChanged += StateHasChanged;
            NavigationManager.LocationChanged += OnLocationChanged;
            ActivationService.OnActivationStatusChanged += OnActivationStatusChanged;
        }

        /// <summary>
        /// The activation service is shared by every window, so its event can come from another
        /// window's thread; the re-render goes through InvokeAsync.
        /// </summary>
        private void OnActivationStatusChanged() => InvokeAsync(StateHasChanged);

        private void OpenActivationModal()
        {
            _activationModal?.Open();
        }

        private void ToggleMobileNav()
        {
            _isMobileNavOpen = !_isMobileNavOpen;
        }

        /// <summary>
        /// Shared by the backdrop and NavMenu, it re-renders only when the drawer was actually
        /// open.
        /// </summary>
        private void CloseMobileNav()
        {
            if (_isMobileNavOpen)
            {
                _isMobileNavOpen = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// LocationChanged is a plain .NET event rather than an EventCallback, so nothing
        /// re-renders by itself; the re-render is queued through InvokeAsync onto the component's
        /// dispatcher.
        /// </summary>
        private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            if (_isMobileNavOpen)
            {
                _isMobileNavOpen = false;
                InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Re-renders so the demo banner and the DEMO badge reflect the new activation status.
        /// </summary>
        private void HandleActivated()
        {
            StateHasChanged();
        }

        /// <summary>
        /// Re-renders so the CurrentUser null check now picks the full layout instead of LoginView.
        /// </summary>
        private void HandleUserSelected()
        {
            StateHasChanged();
        }

        /// <summary>
        /// Removes the three handlers OnInitialized added; the services hold delegates to this
        /// instance and would otherwise keep calling StateHasChanged on a discarded layout.
        /// </summary>
        public void Dispose()
        {
            CurrentUserService.OnUserChanged -= StateHasChanged;
            NavigationManager.LocationChanged -= OnLocationChanged;
            ActivationService.OnActivationStatusChanged -= OnActivationStatusChanged;
        }
    }
}
