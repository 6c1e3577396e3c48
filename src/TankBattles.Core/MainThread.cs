using System;
using System.Collections.Concurrent;

namespace TankBattles.Core;

/// <summary>
/// Queue of actions for delivery of network callbacks to the main game thread.
/// Filled by background threads, drained from the main thread.
/// Сообщения в очереди идут в порядке поступления.
/// </summary>
public sealed class MainThread
{
    private readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();

    public void Post(Action action) => _queue.Enqueue(action);

    public void Drain()
    {
        while (_queue.TryDequeue(out var action))
            action();
    }
}
