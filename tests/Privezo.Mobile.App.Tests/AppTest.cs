using System.Collections.Concurrent;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using Privezo.Mobile.App;
using PrivezoApi;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Privezo.Mobile.App.Tests;

/// <summary>
/// Runs the app as MauiProgram joins it, on the platform and API stand-ins, with its own
/// preferences file.
/// </summary>
public abstract class AppTest : IDisposable
{
    private readonly string _preferences = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    protected PhoneHost Host { get; private set; } = null!;

    protected PhoneHost Start()
    {
        // A second Start restarts the app on the same preferences file, so whatever the app saved
        // there is still present.
        Host?.Dispose();
        Host = PhoneHost.Start(_preferences);
        WaitFor(() => Route != "//LoadingPage");
        return Host;
    }

    /// <summary>
    /// Gives the app up to ten seconds to get there.
    /// </summary>
    protected void WaitFor(Func<bool> condition)
    {
        // If the condition never holds, this returns quietly after the last try, so the test's own
        // asserts report the failure.
        for (var tries = 0; tries < 50 && !condition(); tries++)
        {
            Thread.Sleep(200);
            Host.Settle();
        }
    }

    protected static T Ui<T>(Func<T> func) => PhoneHost.Ui.Invoke(func);

    protected static void Ui(Action action) => PhoneHost.Ui.Invoke(action);

    protected string Route => Ui(() => Host.Shell.CurrentState.Location.ToString());

    protected string Screen => Host.Screen();

    protected TViewModel ViewModel<TViewModel>() => Ui(() => (TViewModel)Host.Shell.CurrentPage.BindingContext);

    /// <summary>
    /// Reads the server's per-user events straight from the API's singleton dictionary. GetOrAdd
    /// gives empty sets for a user with no events.
    /// </summary>
    protected UserState UserState(int userId) =>
        Host.Api!.Services.GetRequiredService<ConcurrentDictionary<int, UserState>>().GetOrAdd(userId, _ => new UserState());

    protected void SignIn(string pin)
    {
        Host.Tap("Enter your PIN");
        Host.Type(pin);
        // Also stops on an alert, so a rejected PIN returns without waiting the full time.
        WaitFor(() => Route != "//LoginPage" || Host.Alerts.Count > 0);
    }

    public void Dispose()
    {
        Host?.Dispose();
        File.Delete(_preferences);
        var errors = new List<Exception>();
        // Errors is shared by all tests, so draining it here keeps one test's errors from failing
        // the next.
        while (PhoneHost.Ui.Errors.TryDequeue(out var error))
            errors.Add(error);
        Assert.Empty(errors);
    }
}
