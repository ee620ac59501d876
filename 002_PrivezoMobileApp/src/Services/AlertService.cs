/*
 * Shows alerts and confirmations on the current Shell page; a button text left null falls back to
 * the localized OK or Cancel string from App.LocalizationResourceManager.
 */
namespace Privezo.Mobile.App.Services;

public class AlertService : IAlertService
{
    public Task ShowAlertAsync(string title, string message, string cancel = null) =>
        Shell.Current.DisplayAlertAsync(title, message, cancel ?? App.LocalizationResourceManager.GetValue("OK"));

    public Task<bool> ShowConfirmationAsync(string title, string message, string accept = null, string cancel = null) =>
        Shell.Current.DisplayAlertAsync(title, message,
            accept ?? App.LocalizationResourceManager.GetValue("OK"),
            cancel ?? App.LocalizationResourceManager.GetValue("Cancel"));
}
