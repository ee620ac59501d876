// Part of the phone platform stand-in: the UI thread. One thread runs posted work in order; it is
// the app's dispatcher and the synchronization context that awaits come back to.
using System.Collections.Concurrent;

namespace MauiHost;

public sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    private readonly BlockingCollection<Action> _queue = new();
    private readonly Thread _thread;
    private long _lastWork = Environment.TickCount64;
    private int _running;

    public UiThread()
    {
        _thread = new Thread(Run) { IsBackground = true, Name = "UI" };
        _thread.Start();
    }

    /// <summary>
    /// What posted work threw, unhandled async void handlers included.
    /// </summary>
    public ConcurrentQueue<Exception> Errors { get; } = new();

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    private void Run()
    {
        SetSynchronizationContext(this);
        foreach (var action in _queue.GetConsumingEnumerable())
        {
            _running = 1;
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Errors.Enqueue(ex);
                Console.Error.WriteLine("[error] " + ex);
            }
            _lastWork = Environment.TickCount64;
            _running = 0;
        }
    }

    public override void Post(SendOrPostCallback d, object? state) => _queue.Add(() => d(state));

    public override void Send(SendOrPostCallback d, object? state) => Invoke(() => { d(state); return 0; });

    /// <summary>
    /// Runs the function on the UI thread and waits for its result.
    /// </summary>
    public T Invoke<T>(Func<T> func)
    {
        if (!IsDispatchRequired)
            return func();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        _queue.Add(() =>
        {
            try { done.SetResult(func()); }
            catch (Exception ex) { done.SetException(ex); }
        });
        return done.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action action) => Invoke(() => { action(); return 0; });

    /// <summary>
    /// Waits until no work has run for the quiet time, the process has spent no more than a tenth
    /// of a core for as long (work off this thread, such as reading an answer), and the other side
    /// is not busy; at most the limit.
    /// </summary>
    public void Settle(Func<bool> busy, int quietMs = 300, int limitMs = 10000)
    {
        var process = System.Diagnostics.Process.GetCurrentProcess();
        var end = Environment.TickCount64 + limitMs;
        var cpu = process.TotalProcessorTime;
        var now = Environment.TickCount64;
        var cpuBusy = now;
        while (now < end)
        {
            Thread.Sleep(20);
            process.Refresh();
            var (lastCpu, last) = (cpu, now);
            (cpu, now) = (process.TotalProcessorTime, Environment.TickCount64);
            if ((cpu - lastCpu).TotalMilliseconds * 10 > now - last)
                cpuBusy = now;
            if (_queue.Count == 0 && _running == 0 && !busy()
                && now - Interlocked.Read(ref _lastWork) >= quietMs && now - cpuBusy >= quietMs)
                return;
        }
    }

    public bool Dispatch(Action action)
    {
        _queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new UiTimer(this);

    public IDispatcher? GetForCurrentThread() => this;

    private sealed class UiTimer(UiThread ui) : IDispatcherTimer
    {
        private Timer? _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            _timer = new Timer(_ => ui.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        private void OnTick()
        {
            if (!IsRepeating)
                Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
