/*
 * Adds bulk helpers to ConcurrentQueue<T>. EnqueueMultiple adds items one at a time in enumeration
 * order, and DequeueAll drains the queue into a list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using NullGuard;

namespace AlviVel.Common.Extensions
{
    public static class ConcurrentQueueExtensions
  {
    public static void EnqueueMultiple<T>
    (
      [AllowNull] this ConcurrentQueue<T> queue,
      [AllowNull] IEnumerable<T> items
    )
    {
      if (queue == null)
      {
        throw new ArgumentNullException(nameof(queue));
      }

      if (items == null)
      {
        throw new ArgumentNullException(nameof(items));
      }

      foreach (var i in items)
      {
        queue.Enqueue(i);
      }
    }

    [return : AllowNull]
    public static List<T> DequeueAll<T>([AllowNull] this ConcurrentQueue<T> queue)
    {
        if (queue == null)
        {
          throw new ArgumentNullException(nameof(queue));
        }
        var items = new List<T>();
        // The loop stops at the first failed TryDequeue. Items other threads enqueue meanwhile may
        // also be taken, and an empty queue gives an empty list.
        while (queue.TryDequeue(out T item))
        {
        items.Add(item);
        }
        return items;
    }
  }
 }
