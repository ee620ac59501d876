/*
 * Abstraction for showing an alert with one dismiss button and a confirmation whose task yields
 * the user's choice as a bool; button texts are optional.
 */
namespace Privezo.Mobile.App.Services;

public interface IAlertService
{
    Task ShowAlertAsync(string title, string message, string cancel = null);
    Task<bool> ShowConfirmationAsync(string title, string message, string accept = null, string cancel = null);
}
