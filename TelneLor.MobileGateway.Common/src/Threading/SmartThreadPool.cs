using System;
using System.Collections.Generic;
using System.Threading;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.Common.Threading
{
	public delegate object WorkItemCallback(object state);

	/// <summary>
	/// A pool of worker threads that grows on demand up to its maximum and lets idle threads above
	/// its minimum end after the idle timeout.
	/// </summary>
	public sealed class SmartThreadPool
	{
		private static readonly Log _log = new Log();

		private readonly int _idleTimeout;
		private readonly int _maxWorkerThreads;
		private readonly int _minWorkerThreads;
		private readonly Queue<KeyValuePair<WorkItemCallback, object>> _queue = new Queue<KeyValuePair<WorkItemCallback, object>>();
		private readonly List<Thread> _threads = new List<Thread>();
		private int _idleThreads;
		private int _inUseThreads;
		private bool _shutdown;

		/// <param name="idleTimeout">Milliseconds an idle thread above the minimum waits before it ends.</param>
		public SmartThreadPool(int idleTimeout, int maxWorkerThreads, int minWorkerThreads)
		{
			_idleTimeout = idleTimeout;
			_maxWorkerThreads = maxWorkerThreads;
			_minWorkerThreads = minWorkerThreads;
		}

		public string Name { get; set; }

		/// <summary>
		/// Threads running a work item now.
		/// </summary>
		public int InUseThreads
		{
			get { return Thread.VolatileRead(ref _inUseThreads); }
		}

		public void Start()
		{
			lock (_queue)
			{
				while (_threads.Count < _minWorkerThreads)
				{
					StartThread();
				}
			}
		}

		public void QueueWorkItem(WorkItemCallback callback, object state)
		{
			lock (_queue)
			{
				if (_shutdown)
				{
					throw new InvalidOperationException("The thread pool " + Name + " has been shut down.");
				}
				_queue.Enqueue(new KeyValuePair<WorkItemCallback, object>(callback, state));
				if (_idleThreads < _queue.Count && _threads.Count < _maxWorkerThreads)
				{
					StartThread();
				}
				Monitor.Pulse(_queue);
			}
		}

		/// <summary>
		/// Refuses new work; with waitForWorkItems the queued items still run, and the call waits
		/// up to the timeout for the threads to end. Otherwise queued items are dropped.
		/// </summary>
		public void Shutdown(bool waitForWorkItems, TimeSpan timeout)
		{
			Thread[] threads;
			lock (_queue)
			{
				_shutdown = true;
				if (!waitForWorkItems)
				{
					_queue.Clear();
				}
				threads = _threads.ToArray();
				Monitor.PulseAll(_queue);
			}
			if (!waitForWorkItems)
			{
				return;
			}
			DateTime end = DateTime.UtcNow + timeout;
			foreach (Thread thread in threads)
			{
				TimeSpan left = end - DateTime.UtcNow;
				if (left < TimeSpan.Zero || !thread.Join(left))
				{
					_log.WarnFormat("Thread pool {0} did not end its work items within {1}.", Name, timeout);
					return;
				}
			}
		}

		private void StartThread()
		{
			var thread = new Thread(Work) { IsBackground = true, Name = Name + " worker" };
			_threads.Add(thread);
			thread.Start();
		}

		private void Work()
		{
			while (true)
			{
				KeyValuePair<WorkItemCallback, object> item;
				lock (_queue)
				{
					while (_queue.Count == 0)
					{
						if (_shutdown)
						{
							_threads.Remove(Thread.CurrentThread);
							return;
						}
						_idleThreads++;
						bool signalled = Monitor.Wait(_queue, _idleTimeout);
						_idleThreads--;
						if (!signalled && _queue.Count == 0 && _threads.Count > _minWorkerThreads)
						{
							_threads.Remove(Thread.CurrentThread);
							return;
						}
					}
					item = _queue.Dequeue();
					Interlocked.Increment(ref _inUseThreads);
				}
				try
				{
					item.Key(item.Value);
				}
				catch (Exception e)
				{
					_log.Error("Work item of thread pool " + Name + " failed.", e);
				}
				finally
				{
					Interlocked.Decrement(ref _inUseThreads);
				}
			}
		}
	}
}
