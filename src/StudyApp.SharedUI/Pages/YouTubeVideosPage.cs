/*
 * Blazor page that lists the signed-in user's saved YouTube videos as cards, filters them by
 * category, plays one in an embedded player overlay, and lets the user add or delete links. The
 * list comes from the video service keyed by the current user's id, and every add or delete is
 * followed by a full reload rather than a local patch of the list. Render state lives in a few
 * fields: the loaded list, the selected category, the video being played and the add form's draft.
 * The render tree is built by hand, so each builder call carries a fixed sequence number that
 * Blazor uses to diff renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using StudyApp.Application.Helpers;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;

namespace StudyApp.SharedUI.Pages
{
    /// <summary>
    /// Makes the component reachable by the router at the "/youtube" path; no route parameters are
    /// taken.
    /// </summary>
    [Route("/youtube")]
    public class YouTubeVideosPage : ComponentBase
    {
        /// <summary>
        /// CSS appended after "btn btn-sm" for the filter button whose category matches the current
        /// selection; every other filter button gets the outline style below.
        /// </summary>
        private const string ActiveFilterClass = "btn-danger fw-bold";
        private const string InactiveFilterClass = "btn-outline-secondary";

        /// <summary>
        /// Both services are set by the DI container before initialization runs; the null-forgiving
        /// initializer only quiets the nullable warning.
        /// </summary>
        [Inject] private IYouTubeVideoService VideoService { get; set; } = null!;
        [Inject] private ICurrentUserService CurrentUserService { get; set; } = null!;

        /// <summary>
        /// Replaced wholesale on each successful load; it stays an empty list if no user is signed
        /// in, which makes the grid show its empty-state message.
        /// </summary>
        private List<YouTubeVideo> _videos = new();
        /// <summary>
        /// Draft bound to the add form's inputs; it is replaced by a fresh object each time the
        /// form opens, so a cancelled draft never carries into the next one.
        /// </summary>
        private YouTubeVideo _editVideo = new();
        /// <summary>
        /// Non-null means the player overlay is shown for this video; setting it back to null is
        /// the only way the overlay closes.
        /// </summary>
        private YouTubeVideo? _activeVideo = null;
        private bool _showAddModal = false;
        /// <summary>
        /// Empty string means "All Videos"; any other value must equal a video's Category exactly,
        /// because the comparison is ordinal and case-sensitive.
        /// </summary>
        private string _selectedCategory = string.Empty;

        /// <summary>
        /// Lazily evaluated, so each read re-runs the filter over the current list; the grid reads
        /// it twice per render, once for Any and once for the loop.
        /// </summary>
        private IEnumerable<YouTubeVideo> FilteredVideos
        {
            get
            {
                if (!string.IsNullOrEmpty(_selectedCategory))
                {
                    // Example: with "Physics" selected, a video whose Category is "physics" is
                    // excluded. Videos saved as "Educational" have no filter button of their own
                    // and only show under All Videos.
                    return _videos.Where(v => v.Category == _selectedCategory);
                }
                return _videos;
            }
        }

        /// <summary>
        /// Runs once when the component is first initialized; the first render can happen before
        /// the awaited load completes, showing the empty state until the list arrives.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await LoadVideosAsync();
        }

        /// <summary>
        /// Shared by initialization, save and delete, so the grid always reflects what the service
        /// returns after each change.
        /// </summary>
        private async Task LoadVideosAsync()
        {
            var currentUser = CurrentUserService.CurrentUser;
            // With no current user the service is not called and the previous list is kept.
            if (currentUser != null)
            {
                _videos = await VideoService.GetVideosAsync(currentUser.Id);
            }
        }

        /// <summary>
        /// Called from the header button; it prepares a new draft and then raises the flag that
        /// makes BuildRenderTree emit the add modal.
        /// </summary>
        private void OpenAddModal()
        {
            var currentUser = CurrentUserService.CurrentUser;
            // The owner id falls back to 0 when no user is signed in; the category defaults to
            // "Educational", which is also the last option in the form's select.
            _editVideo = new YouTubeVideo
            {
                UserId = currentUser?.Id ?? 0,
                Category = "Educational"
            };
            _showAddModal = true;
        }

        /// <summary>
        /// Only records the choice; the re-render triggered by the click handler then draws the
        /// player overlay for this video.
        /// </summary>
        private void PlayVideo(YouTubeVideo video)
        {
            _activeVideo = video;
        }

        private void CloseAddModal()
        {
            _showAddModal = false;
        }

        /// <summary>
        /// Runs from the modal's save button; the order is persist, reload, then close, so the
        /// modal only disappears once the new list is loaded.
        /// </summary>
        private async Task SaveVideo()
        {
            // Both the link and the title must contain non-whitespace text; if either is blank the
            // method returns with the modal still open and the draft untouched.
            if (string.IsNullOrWhiteSpace(_editVideo.VideoUrl) || string.IsNullOrWhiteSpace(_editVideo.Title))
            {
                return; 
            }

            // The same draft object is handed over whether it is new or already has an id; the
            // service decides between insert and update.
            await VideoService.AddOrUpdateAsync(_editVideo);
            await LoadVideosAsync();
            CloseAddModal();
        }

        /// <summary>
        /// Removes by id, then reloads the whole list from the service instead of removing the item
        /// locally.
        /// </summary>
        private async Task DeleteVideo(int id)
        {
            await VideoService.DeleteAsync(id);
            await LoadVideosAsync();
        }

        /// <summary>
        /// The page container holds the header, filters and grid, while the two overlays are
        /// emitted after it as siblings, so both can appear at once if their state allows.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers must stay the same for the same source position across renders,
            // which lets the diff match elements between renders instead of rebuilding them.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "page-container");
            RenderHeader(builder);
            builder.AddMarkupContent(10, "\r\n\r\n    \r\n    ");
            RenderCategoryFilter(builder);
            RenderVideoGrid(builder);
            builder.CloseElement();

            // Tested on every render, so clearing the field in a click handler removes the overlay
            // on the next render.
            if (_activeVideo != null)
            {
                RenderPlayerModal(builder, _activeVideo);
            }

            // The add overlay is emitted after the player overlay, so if both are open it comes
            // later in the markup.
            if (_showAddModal)
            {
                RenderAddModal(builder);
            }
        }

        /// <summary>
        /// An empty category means the "All Videos" button. Example: with "Coding" selected,
        /// FilterButtonClass("Coding") returns "btn btn-sm btn-danger fw-bold" and
        /// FilterButtonClass("") returns "btn btn-sm btn-outline-secondary".
        /// </summary>
        private string FilterButtonClass(string category)
        {
            // The All button is active only when nothing is selected; a named button is active
            // only on an exact match.
            bool isActive = string.IsNullOrEmpty(category)
                ? string.IsNullOrEmpty(_selectedCategory)
                : _selectedCategory == category;
            return "btn btn-sm " + (isActive ? ActiveFilterClass : InactiveFilterClass);
        }

        /// <summary>
        /// Static title markup plus one button that opens the add modal; the handler is bound with
        /// this component as receiver, so the click triggers a re-render.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex align-items-center justify-content-between flex-wrap gap-3 mb-4");
            builder.AddMarkupContent(4, "<div><h1 class=\"font-bold m-0 d-flex align-items-center gap-2\"><span>▶\uFE0F</span> YouTube Educational Videos\r\n            </h1>\r\n            <p class=\"text-muted m-0\">Save study video links and watch tutorials directly in StudyApp.</p></div>\r\n        ");
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "class", "btn-study-primary bg-danger border-0");
            builder.AddAttribute(7, "style", "background: linear-gradient(135deg, #EF4444 0%, #DC2626 100%);");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenAddModal));
            builder.AddMarkupContent(9, "\r\n            ➕ Save YouTube Link\r\n        ");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Five buttons, each of which only sets the selected category; the re-render after the
        /// click applies the filter and restyles the buttons through FilterButtonClass.
        /// </summary>
        private void RenderCategoryFilter(RenderTreeBuilder builder)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "study-card p-3 mb-4");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "d-flex gap-2 overflow-auto");

            // The category strings passed to FilterButtonClass and set in the lambdas must match
            // the values saved by the add form's select for the filter to find anything.
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "class", FilterButtonClass(string.Empty));
            // Setting an empty string returns the filter to showing every video.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _selectedCategory = ""; }));
            builder.AddMarkupContent(18, "\r\n                All Videos\r\n            ");
            builder.CloseElement();
            builder.AddMarkupContent(19, "\r\n            ");

            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "class", FilterButtonClass("Astronomy"));
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _selectedCategory = "Astronomy"; }));
            builder.AddMarkupContent(23, "\r\n                Astronomy 🪐\r\n            ");
            builder.CloseElement();
            builder.AddMarkupContent(24, "\r\n            ");

            builder.OpenElement(25, "button");
            builder.AddAttribute(26, "class", FilterButtonClass("Coding"));
            builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _selectedCategory = "Coding"; }));
            builder.AddMarkupContent(28, "\r\n                Coding 💻\r\n            ");
            builder.CloseElement();
            builder.AddMarkupContent(29, "\r\n            ");

            builder.OpenElement(30, "button");
            builder.AddAttribute(31, "class", FilterButtonClass("Physics"));
            builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _selectedCategory = "Physics"; }));
            builder.AddMarkupContent(33, "\r\n                Physics ⚡\r\n            ");
            builder.CloseElement();
            builder.AddMarkupContent(34, "\r\n            ");

            builder.OpenElement(35, "button");
            builder.AddAttribute(36, "class", FilterButtonClass("Math"));
            builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _selectedCategory = "Math"; }));
            builder.AddMarkupContent(38, "\r\n                Math 📐\r\n            ");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderVideoGrid(RenderTreeBuilder builder)
        {
            // The message appears whenever the filtered sequence is empty, which includes the case
            // where videos exist but none match the selected category.
            if (!FilteredVideos.Any())
            {
                builder.AddMarkupContent(81, "<div class=\"text-center py-5 text-muted\"><div class=\"fs-1 mb-2\">📹</div>\r\n            <p>No YouTube videos saved yet. Click \"Save YouTube Link\" to add your favorite learning tutorials!</p></div>");
                return;
            }

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "row g-4");
            // Each card reuses sequence numbers 41 to 80, so the diff matches cards by position in
            // the loop; no keys are set.
            foreach (var video in FilteredVideos)
            {
                // The image source is built from the stored YouTubeId by the helper, not from the
                // raw URL the user typed.
                var thumbnailUrl = YouTubeHelper.GetThumbnailUrl(video.YouTubeId);

                // The foreach variable is a fresh variable on each pass, so each card's play and
                // delete lambdas refer to that card's own video.
                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "col-md-6 col-lg-4");
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "study-card overflow-hidden h-100 d-flex flex-column justify-content-between");
                builder.OpenElement(45, "div");

                builder.OpenElement(46, "div");
                builder.AddAttribute(47, "class", "position-relative bg-dark style-video-thumb cursor-pointer");
                // The thumbnail area and the Watch Now button both call PlayVideo, so either opens
                // the same overlay.
                builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { PlayVideo(video); }));
                builder.OpenElement(49, "img");
                builder.AddAttribute(50, "src", thumbnailUrl);
                builder.AddAttribute(51, "class", "w-100 object-cover");
                builder.AddAttribute(52, "style", "height: 190px;");
                builder.AddAttribute(53, "alt", video.Title);
                builder.CloseElement();
                builder.AddMarkupContent(54, "\r\n                                ");
                builder.AddMarkupContent(55, "<div class=\"position-absolute top-50 start-50 translate-middle bg-danger text-white rounded-circle p-3 shadow-lg d-flex align-items-center justify-content-center\" style=\"width: 60px; height: 60px; opacity: 0.9;\"><span class=\"fs-3\">▶</span></div>");
                builder.CloseElement();
                builder.AddMarkupContent(56, "\r\n\r\n                            ");

                builder.OpenElement(57, "div");
                builder.AddAttribute(58, "class", "p-3");
                builder.OpenElement(59, "span");
                builder.AddAttribute(60, "class", "badge bg-danger bg-opacity-10 text-danger border border-danger border-opacity-20 mb-2");
                builder.AddContent(61, video.Category);
                builder.CloseElement();
                builder.AddMarkupContent(62, "\r\n                                ");
                builder.OpenElement(63, "h4");
                builder.AddAttribute(64, "class", "font-bold text-dark fs-5 mb-2 line-clamp-2");
                builder.AddContent(65, video.Title);
                builder.CloseElement();
                // The description paragraph is left out entirely when the text is null or empty,
                // so cards without notes carry no empty line.
                if (!string.IsNullOrEmpty(video.Description))
                {
                    builder.OpenElement(66, "p");
                    builder.AddAttribute(67, "class", "text-muted text-xs m-0 line-clamp-2");
                    builder.AddContent(68, video.Description);
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.CloseElement();
                builder.AddMarkupContent(69, "\r\n\r\n                        ");

                builder.OpenElement(70, "div");
                builder.AddAttribute(71, "class", "p-3 pt-0 d-flex justify-content-between align-items-center border-top");
                builder.OpenElement(72, "button");
                builder.AddAttribute(73, "class", "btn btn-sm btn-danger fw-bold px-3");
                builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { PlayVideo(video); }));
                builder.AddMarkupContent(75, "▶\uFE0F Watch Now");
                builder.CloseElement();
                builder.AddMarkupContent(76, "\r\n                            ");
                builder.OpenElement(77, "button");
                builder.AddAttribute(78, "class", "btn btn-sm btn-outline-danger border-0");
                // The lambda returns the delete's Task, so the factory picks the async overload and
                // the component re-renders after the delete and reload finish, not before.
                builder.AddAttribute(79, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteVideo(video.Id)));
                builder.AddMarkupContent(80, "🗑\uFE0F");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Receives the active video from BuildRenderTree; the overlay closes by clicking the dark
        /// backdrop or the ✕ button, both of which clear the active video.
        /// </summary>
        private void RenderPlayerModal(RenderTreeBuilder builder, YouTubeVideo video)
        {
            // The iframe loads this URL; it changes whenever a different video becomes active,
            // which reloads the player.
            var embedUrl = YouTubeHelper.GetEmbedUrl(video.YouTubeId);

            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "modal-overlay");
            // A backdrop click lands here and closes the player; clicks inside the card are kept
            // from reaching this handler by the stop-propagation flag below.
            builder.AddAttribute(84, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _activeVideo = null; }));
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "modal-content-card p-0");
            builder.AddAttribute(87, "style", "max-width: 800px; background: #000;");
            // Stops click events raised inside the card from bubbling to the backdrop, so clicking
            // the video area or title does not close the overlay.
            builder.AddEventStopPropagationAttribute(88, "onclick", true);

            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "p-3 bg-dark text-white d-flex align-items-center justify-content-between");
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "fw-bold fs-5 text-truncate me-3");
            builder.AddMarkupContent(93, "▶\uFE0F ");
            builder.AddContent(94, video.Title);
            builder.CloseElement();
            builder.AddMarkupContent(95, "\r\n                ");
            builder.OpenElement(96, "button");
            builder.AddAttribute(97, "class", "btn btn-sm btn-outline-light rounded-circle");
            builder.AddAttribute(98, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _activeVideo = null; }));
            builder.AddMarkupContent(99, "✕");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(100, "\r\n\r\n            ");

            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "ratio ratio-16x9");
            builder.OpenElement(103, "iframe");
            builder.AddAttribute(104, "src", embedUrl);
            builder.AddAttribute(105, "title", video.Title);
            // A boolean attribute added with no value is rendered as present on the iframe, which
            // permits fullscreen playback.
            builder.AddAttribute(106, "allowfullscreen");
            builder.AddAttribute(107, "allow", "accelerometer; autoplay; clipboard-write; encrypted-media; gyroscope; picture-in-picture");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(108, "\r\n\r\n            ");

            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "p-3 bg-dark text-white-50 text-sm");
            builder.OpenElement(111, "p");
            builder.AddAttribute(112, "class", "m-0");
            // Rendered even when the description is empty; AddContent with no text leaves the
            // paragraph blank.
            builder.AddContent(113, video.Description);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Draws the form bound to the draft; each input writes its field on its change event, so
        /// typed text reaches the draft only after the input loses focus or the select changes.
        /// </summary>
        private void RenderAddModal(RenderTreeBuilder builder)
        {
            builder.OpenElement(114, "div");
            builder.AddAttribute(115, "class", "modal-overlay");
            // Clicking the backdrop cancels the form the same way the Cancel button does: only the
            // flag is cleared, and the draft is discarded when the form next opens.
            builder.AddAttribute(116, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAddModal));
            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "modal-content-card p-4");
            builder.AddAttribute(119, "style", "max-width: 550px;");
            // Keeps clicks on inputs and buttons inside the card from bubbling to the backdrop and
            // closing the form.
            builder.AddEventStopPropagationAttribute(120, "onclick", true);
            builder.AddMarkupContent(121, "<h3 class=\"font-bold mb-3\">Save YouTube Video Link</h3>\r\n\r\n            ");

            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "mb-3");
            builder.AddMarkupContent(124, "<label class=\"form-label font-bold text-sm\">YouTube Link or Video ID</label>\r\n                ");
            builder.OpenElement(125, "input");
            builder.AddAttribute(126, "type", "text");
            builder.AddAttribute(127, "class", "form-control");
            builder.AddAttribute(128, "placeholder", "https://www.youtube.com/watch?v=libKVRa074Q");
            // The value shown is read from the draft on each render, so a fresh draft from
            // OpenAddModal starts the field empty.
            builder.AddAttribute(129, "value", BindConverter.FormatValue(_editVideo.VideoUrl));
            // The binder converts the event's value to a string and stores it on the draft; the
            // last argument is the current value the binder uses as its existing value.
            builder.AddAttribute(130, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => { _editVideo.VideoUrl = value; }, _editVideo.VideoUrl));
            // Tells the renderer the browser changes this element's value attribute itself, so the
            // diff keeps it in step with the draft instead of overwriting what the user typed.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(131, "\r\n                ");
            builder.AddMarkupContent(132, "<div class=\"form-text text-xs text-muted mt-1\">Supports standard YouTube URLs, shorts, and shortened youtu.be links.</div>");
            builder.CloseElement();
            builder.AddMarkupContent(133, "\r\n\r\n            ");

            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "mb-3");
            builder.AddMarkupContent(136, "<label class=\"form-label font-bold text-sm\">Video Title</label>\r\n                ");
            builder.OpenElement(137, "input");
            builder.AddAttribute(138, "type", "text");
            builder.AddAttribute(139, "class", "form-control");
            builder.AddAttribute(140, "placeholder", "Title (e.g. Solar System 101)");
            builder.AddAttribute(141, "value", BindConverter.FormatValue(_editVideo.Title));
            builder.AddAttribute(142, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => { _editVideo.Title = value; }, _editVideo.Title));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(143, "\r\n\r\n            ");

            builder.OpenElement(144, "div");
            builder.AddAttribute(145, "class", "mb-3");
            builder.AddMarkupContent(146, "<label class=\"form-label font-bold text-sm\">Category</label>\r\n                ");
            // The select starts on the draft's category, which OpenAddModal sets to "Educational",
            // so a user who never touches it saves that category.
            builder.OpenElement(147, "select");
            builder.AddAttribute(148, "class", "form-select");
            builder.AddAttribute(149, "value", BindConverter.FormatValue(_editVideo.Category));
            builder.AddAttribute(150, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => { _editVideo.Category = value; }, _editVideo.Category));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(151, "option");
            builder.AddAttribute(152, "value", "Astronomy");
            builder.AddContent(153, "Astronomy");
            builder.CloseElement();
            builder.AddMarkupContent(154, "\r\n                    ");
            builder.OpenElement(155, "option");
            builder.AddAttribute(156, "value", "Coding");
            builder.AddContent(157, "Coding");
            builder.CloseElement();
            builder.AddMarkupContent(158, "\r\n                    ");
            builder.OpenElement(159, "option");
            builder.AddAttribute(160, "value", "Physics");
            builder.AddContent(161, "Physics");
            builder.CloseElement();
            builder.AddMarkupContent(162, "\r\n                    ");
            builder.OpenElement(163, "option");
            builder.AddAttribute(164, "value", "Math");
            builder.AddContent(165, "Math");
            builder.CloseElement();
            builder.AddMarkupContent(166, "\r\n                    ");
            // Listed in the form but not in the filter bar, so videos saved with this option
            // appear only under All Videos.
            builder.OpenElement(167, "option");
            builder.AddAttribute(168, "value", "Educational");
            builder.AddContent(169, "Educational");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(170, "\r\n\r\n            ");

            builder.OpenElement(171, "div");
            builder.AddAttribute(172, "class", "mb-3");
            builder.AddMarkupContent(173, "<label class=\"form-label font-bold text-sm\">Description (Optional)</label>\r\n                ");
            builder.OpenElement(174, "textarea");
            builder.AddAttribute(175, "class", "form-control");
            builder.AddAttribute(176, "rows", "2");
            builder.AddAttribute(177, "placeholder", "Brief notes on what this video teaches...");
            builder.AddAttribute(178, "value", BindConverter.FormatValue(_editVideo.Description));
            builder.AddAttribute(179, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => { _editVideo.Description = value; }, _editVideo.Description));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(180, "\r\n\r\n            ");

            builder.OpenElement(181, "div");
            builder.AddAttribute(182, "class", "d-flex justify-content-end gap-2 mt-4");
            builder.OpenElement(183, "button");
            builder.AddAttribute(184, "class", "btn btn-secondary");
            builder.AddAttribute(185, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAddModal));
            builder.AddContent(186, "Cancel");
            builder.CloseElement();
            builder.AddMarkupContent(187, "\r\n                ");
            builder.OpenElement(188, "button");
            builder.AddAttribute(189, "class", "btn-study-primary bg-danger border-0");
            // SaveVideo returns a Task, so the async overload is used and the save, reload and
            // close run before the handler finishes.
            builder.AddAttribute(190, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveVideo));
            builder.AddContent(191, "Save Video Link");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
