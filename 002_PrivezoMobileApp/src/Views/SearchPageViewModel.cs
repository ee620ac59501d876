/*
 * Backs a search page. It runs media searches by free text or by a single tag through the media
 * content service and puts the matches in SearchResults. It also loads category and generic tag
 * lists from the tag service for the page to show. Both search commands go through one private
 * Search method, which drops calls made while a search is running, needs internet access, and
 * raises SearchStarted and SearchCompleted around the service call. Failures are shown as
 * localized alerts and are not rethrown.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Networking;
using Privezo.Mobile.App.Models;
using Privezo.Mobile.App.Services;
using Privezo.Mobile.App.ViewModels;

namespace Privezo.Mobile.App.Views
{
    public partial class SearchPageViewModel : BaseViewModel
    {
        [ObservableProperty]
        private string searchText;

        [ObservableProperty]
        private bool isRefreshing;

        public event EventHandler SearchStarted;
        /// <summary>
        /// Raised from the finally block, so it follows both success and failure, but not the early
        /// returns for a busy or offline state.
        /// </summary>
        public event EventHandler SearchCompleted;

        public ObservableCollection<MediaContent> SearchResults { get; } = new ObservableCollection<MediaContent>();
        public ObservableCollection<Category> Categories { get; private set; } = new ObservableCollection<Category>();
        public ObservableCollection<GenericTag> GenericTags { get; private set; } = new ObservableCollection<GenericTag>();

        /// <summary>
        /// Stays true until the first search that succeeds; failed searches leave it unchanged.
        /// </summary>
        [ObservableProperty]
        public bool noSearchesYet = true;

        private readonly IAlertService _alertService;
        private readonly IMediaContentService _mediaContentService;
        private readonly IConnectivity _connectivity;
        private readonly ITagService _tagService;

        public SearchPageViewModel(IAlertService alertService,
            IMediaContentService mediaContentService,
            IConnectivity connectivity,
            ITagService tagService)
        {
            _alertService = alertService;
            _mediaContentService = mediaContentService;
            _connectivity = connectivity;
            _tagService = tagService;
        }

        [RelayCommand]
        private async Task Search()
        {
            await Search(SearchText);
        }

        /// <summary>
        /// Clears the box so leftover text doesn't look like an active filter; the text argument
        /// goes to Search as null, so only the tag filters.
        /// </summary>
        [RelayCommand]
        private async Task SearchTag(ITag tag)
        {
            SearchText = string.Empty;
            await Search(tag: tag);
        }

        [RelayCommand]
        public override async Task OpenMediaContent(MediaContent mediaContent)
        {
            await base.OpenMediaContent(mediaContent);
        }

        /// <summary>
        /// Both lists are emptied before the requests, so if either request fails they stay empty,
        /// or only categories are filled.
        /// </summary>
        public async Task ReloadTags()
        {
            Categories.Clear();
            GenericTags.Clear();

            try
            {
                var categories = await _tagService.ListCategories(true);
                var genericTags = await _tagService.ListGenericTags(true);

                foreach (var c in categories)
                {
                    Categories.Add(c);
                }

                foreach (var gt in genericTags)
                {
                    GenericTags.Add(gt);
                }
            }
            catch (HttpRequestException ex)
            {
                // A 401 response means an expired login; any other HTTP failure is reported as a
                // server connection error.
                var message = ex.StatusCode == System.Net.HttpStatusCode.Unauthorized ?
                    App.LocalizationResourceManager.GetValue("LoginSessionExpired") :
                    App.LocalizationResourceManager.GetValue("ServerConnectionError");

                await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), message);
            }
            catch (Exception e)
            {
                // Other exceptions show their raw message, whereas Search shows a generic
                // localized error.
                await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), e.Message);
            }
        }

        /// <summary>
        /// Every call passes at most one filter: the command passes text and SearchTag passes a
        /// tag.
        /// </summary>
        private async Task Search(string? searchStr = null, ITag? tag = null)
        {
            // A search triggered while one is running is dropped without notice.
            if (IsBusy)
            {
                return;
            }

            if (_connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), App.LocalizationResourceManager.GetValue("CheckInternetAndTryAgain"));
                return;
            }

            try
            {
                IsBusy = true;
                // Results are cleared before the request, so a failed search leaves the list
                // empty.
                SearchResults.Clear();
                SearchStarted?.Invoke(this, EventArgs.Empty);

                // A tag is wrapped in a one-element id array; for a tag whose TagId is 5 the call
                // is Search(null, [5]). Without a tag the ids argument is null.
                var result = await _mediaContentService.Search(searchStr, tag is null ? null : new[] { tag.TagId });

                foreach (var m in result.List)
                {
                    SearchResults.Add(m);
                }

                NoSearchesYet = false;
            }
            catch (HttpRequestException ex)
            {
                var message = ex.StatusCode == System.Net.HttpStatusCode.Unauthorized ?
                   App.LocalizationResourceManager.GetValue("LoginSessionExpired") :
                   App.LocalizationResourceManager.GetValue("ServerConnectionError");

                await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), message);
                // The finally block still runs after this return, so busy and refreshing flags are
                // reset and SearchCompleted fires.
                return;
            }
            catch
            {
                await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), App.LocalizationResourceManager.GetValue("ErrorOccured"));
                return;
            }
            finally
            {
                // Nothing here sets IsRefreshing to true; it is only reset once a search has
                // passed the busy and connectivity checks.
                IsRefreshing = false;
                IsBusy = false;
                SearchCompleted?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
