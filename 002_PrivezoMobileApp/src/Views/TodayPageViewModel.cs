/*
 * Fetches today's media content, groups it into playlists for display, and defines the playlist
 * type that holds each group. Reload skips if already busy and alerts if offline. Otherwise it
 * fetches the result, builds one MediaPlaylist per returned playlist, and puts each content item
 * into the playlist whose Id matches its PlaylistId. It then drops empty playlists and flags the
 * first and last. If the response names another app language, the culture is switched, saved in
 * Preferences and the app restarted. Failures become localized alerts.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Privezo.Mobile.App.Models;
using Privezo.Mobile.App.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Privezo.Mobile.App.Views
{
    public partial class TodayPageViewModel : ViewModels.BaseViewModel
    {
        IAlertService _alertService;
        IMediaContentService _mediaContentService;
        IConnectivity _connectivity;

        /// <summary>
        /// Backing field for PlayLists; Reload replaces the whole list instead of mutating it, so
        /// bindings get one change notification per load.
        /// </summary>
        List<MediaPlaylist> playLists;

        [ObservableProperty]
        bool isRefreshing;

        public List<MediaPlaylist> PlayLists
        {
            get { return playLists; }
            set { SetProperty(ref playLists, value); }
        }

        public TodayPageViewModel(IAlertService alertService, IMediaContentService mediaContentService, IConnectivity connectivity)
        {
            _alertService = alertService;
            _mediaContentService = mediaContentService;
            _connectivity = connectivity;
        }

        [RelayCommand]
        public async Task Reload()
        {
            if (IsBusy)
                return;

            try
            {
                // The offline check runs before IsBusy is set, so this early return leaves the
                // view model idle, and the finally block still clears IsRefreshing.
                if (_connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), App.LocalizationResourceManager.GetValue("CheckInternetAndTryAgain"));
                    return;
                }

                IsBusy = true;
                // Clearing the list first empties the display while loading and makes the later
                // assignment a real change.
                PlayLists = null;
                MediaContentListResult result = await _mediaContentService.GetContentsForToday();
                var playlistCollection = new List<MediaPlaylist>();

                foreach (var pl in result.PlayLists)
                {
                    playlistCollection.Add(new MediaPlaylist() { Id = pl.Id, Title = pl.Title });
                }

                foreach (var mediaContent in result.List)
                {
                    // Items whose PlaylistId matches no returned playlist are dropped by the
                    // null-conditional add; for example, an item with PlaylistId 7 is lost if only
                    // playlists 3 and 5 came back.
                    var pl = playlistCollection.FirstOrDefault(p => p.Id == mediaContent.PlaylistId);
                    pl?.Items.Add(mediaContent);
                }

                // ToList takes a snapshot, because removing from playlistCollection while
                // enumerating a Where over it would throw InvalidOperationException.
                playlistCollection.Where(p => p.Items.Count == 0).ToList().ForEach(p => playlistCollection.Remove(p));
                // First and Last throw on an empty list; with a single playlist, both flags land
                // on the same object.
                if (playlistCollection.Count > 0)
                {
                    playlistCollection.First().IsFirst = true;
                    playlistCollection.Last().IsLast = true;
                }

                this.PlayLists = playlistCollection;
                this.LoadedAt = DateTime.Now;

                //change app language if it does not match api language
                if (!String.IsNullOrEmpty(result.AppLanguage) && 
                    !App.LocalizationResourceManager.CurrentCulture.TwoLetterISOLanguageName.Equals(result.AppLanguage))
                {
                    // An unrecognized language name makes the CultureInfo constructor throw, which
                    // the general catch below reports as an error.
                    App.LocalizationResourceManager.CurrentCulture = new System.Globalization.CultureInfo(result.AppLanguage);
                    Preferences.Set("Culture", App.LocalizationResourceManager.CurrentCulture.TwoLetterISOLanguageName);
                    // IsBusy is cleared before the shell is rebuilt, which reloads //TodayPage, so
                    // that a Reload started then is not rejected by the busy check.
                    IsBusy = false;
                    App.Restart();
                    return;
                }

            }
            catch(HttpRequestException httpEx)
            {
                //server may check token
                //if not valid server returns 401
                var errMessage = httpEx.StatusCode == HttpStatusCode.Unauthorized ?
                    App.LocalizationResourceManager.GetValue("LoginSessionExpired") :
                    App.LocalizationResourceManager.GetValue("ServerConnectionError");

                // A 401 shows the session-expired text; any other HTTP failure, including one with
                // no status code, shows the connection error.
                await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), errMessage);
            }
            catch(Exception)
            {
                await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), App.LocalizationResourceManager.GetValue("ErrorOccured"));
            }
            finally
            {
                // Finally also runs on the returns inside try, so the offline and restart paths
                // clear both flags too.
                IsRefreshing = false;
                IsBusy = false;
            }
        }

        [RelayCommand]
        public async override Task OpenMediaContent(MediaContent mediaContent)
        {
            // Overriding here lets the RelayCommand attribute generate OpenMediaContentCommand on
            // this view model while the base keeps the behavior.
            await base.OpenMediaContent(mediaContent);
        }
    }

    public partial class MediaPlaylist:ObservableObject, IEnumerable<MediaContent>
    {
        public int Id { get; set; }

        [ObservableProperty]
        bool isBusy;

        public string Title { get; set; }

        /// <summary>
        /// Set only by Reload on the first and last surviving playlists, so templates can style the
        /// edges of the list.
        /// </summary>
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }

        public ObservableCollection<MediaContent> Items { get; } = new ObservableCollection<MediaContent>();

        /// <summary>
        /// Enumerating a playlist yields its Items, so each playlist can act directly as a group of
        /// content items.
        /// </summary>
        public IEnumerator<MediaContent> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
