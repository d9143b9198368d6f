// Part of the stand-in host: the platform's UI thread. Work is queued and run on the thread that
// pumps; async work that is still under way is counted, so the host knows when an input's work
// has finished.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace FensaLio.Host;

sealed class HostSynchronizationContext : SynchronizationContext
{
    readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> queue = new();
    int operations;

    public int UiThreadId { get; set; }

    public bool IsIdle => queue.Count == 0 && Volatile.Read(ref operations) == 0;

    /// <summary>
    /// The base SynchronizationContext sends posted work to the thread pool; this queues it for the
    /// thread running Pump.
    /// </summary>
    public override void Post(SendOrPostCallback d, object? state) => queue.Add((d, state));

    public override void Send(SendOrPostCallback d, object? state)
    {
        if (Environment.CurrentManagedThreadId == UiThreadId)
        {
            d(state);
            return;
        }
        using var done = new ManualResetEventSlim();
        Post(_ => { try { d(state); } finally { done.Set(); } }, null);
        done.Wait();
    }

    /// <summary>
    /// The base class does nothing here; counting these async void calls lets IsIdle see work still
    /// under way.
    /// </summary>
    public override void OperationStarted() => Interlocked.Increment(ref operations);

    public override void OperationCompleted() => Interlocked.Decrement(ref operations);

    /// <summary>Runs queued work until stop() says so; waits for work that arrives from other threads.</summary>
    public void Pump(Func<bool> stop, List<Exception> errors)
    {
        UiThreadId = Environment.CurrentManagedThreadId;
        SetSynchronizationContext(this);
        while (!stop())
        {
            if (queue.TryTake(out var item, 20))
            {
                try
                {
                    item.Callback(item.State);
                }
                catch (Exception ex)
                {
                    errors.Add(ex);
                    Console.Error.WriteLine("error: " + ex);
                }
            }
        }
    }
}

sealed class HostDispatcher(HostSynchronizationContext context) : IDispatcher, IDispatcherProvider
{
    public bool IsDispatchRequired => Environment.CurrentManagedThreadId != context.UiThreadId;

    public IDispatcher? GetForCurrentThread() => this;

    public bool Dispatch(Action action)
    {
        context.Post(_ => action(), null);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        _ = Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new HostTimer(this);

    sealed class HostTimer(HostDispatcher dispatcher) : IDispatcherTimer
    {
        Timer? timer;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning => timer != null;

        public event EventHandler? Tick;

        public void Start()
        {
            timer ??= new Timer(_ => dispatcher.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }

        void OnTick()
        {
            if (!IsRepeating)
            {
                Stop();
            }
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
