/*
 * Wraps a set of Windows performance counters for one category, and optionally one instance. It
 * registers the category when needed, opens writable counters and routes updates through methods
 * keyed by counter name. Initialize checks a registry flag, then runs setup on a thread-pool work
 * item and waits up to a timeout for it. Setup makes sure the category holds every defined counter
 * with the right single- or multi-instance type, recreating it when anything differs, then builds
 * the name-to-counter dictionary and zeroes each value. Update methods skip silently while
 * disabled or uninitialized and log errors instead of throwing. AvgTimeMeasure times a span and
 * reports elapsed ticks to a callback on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Win32;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.Common
{
	internal class PerformanceCounters: IDisposable
	{
		private static readonly Log log = new Log();
		private readonly CounterCreationDataCollection definitions;
		private readonly string categoryName;
		private readonly string instanceName;
		private readonly PerformanceCounterInstanceLifetime lifeTime;
		private bool initialized;
		private bool disposed;
		/// <summary>
		/// Keyed by CounterName; replaced wholesale by InitializeCounters and emptied by Dispose.
		/// </summary>
		private Dictionary<string, PerformanceCounter> counters = new Dictionary<string, PerformanceCounter>();

		/// <summary>
		/// An empty instance name makes setup build a SingleInstance category and leaves each
		/// counter's InstanceName unset.
		/// </summary>
		public PerformanceCounters(string categoryName, CounterCreationDataCollection counters)
			: this(categoryName, counters, string.Empty)
		{
		}

		public PerformanceCounters(string categoryName, CounterCreationDataCollection definitions, string instanceName)
			: this(categoryName, definitions, instanceName, PerformanceCounterInstanceLifetime.Process)
		{
		}

		public PerformanceCounters (string categoryName, CounterCreationDataCollection definitions, string instanceName, 
			PerformanceCounterInstanceLifetime lifeTime)
		{
			// An empty category name is rejected with ArgumentNullException as well; instanceName
			// may be null or empty.
			if (string.IsNullOrEmpty(categoryName))
			{
				throw new ArgumentNullException("categoryName");
			}
			if (definitions == null)
			{
				throw new ArgumentNullException("definitions");
			}
			this.categoryName = categoryName;
			this.instanceName = instanceName;
			this.definitions = definitions;
			this.lifeTime = lifeTime;
		}

		public string CategoryName
		{
			get
			{
				return categoryName;
			}
		}

		public string InstanceName
		{
			get
			{
				return instanceName;
			}
		}

		#region IDisposable implementation

		/// <summary>
		/// Callers may set this, but Initialize overwrites it whenever the registry holds a
		/// parsable value.
		/// </summary>
		public bool Disabled { get; set; }

		public bool Initialize(TimeSpan waitTimeout)
		{
			// The cast keeps whole milliseconds, so 1.5 ms waits 1 ms; a span of -1 ms becomes -1,
			// which WaitOne treats as an infinite wait.
			return Initialize((int)waitTimeout.TotalMilliseconds);
		}

		public bool Initialize(int waitTimeout)
		{
			// An empty tag reads the registry key's default value.
			var disabled = IsDisabled(string.Empty);
			if (disabled.HasValue)
			{
				Disabled = disabled.Value;
			}

			// Returns false both when already initialized and when disabled, so a second call
			// after success also reports false.
			if (initialized || Disabled)
			{
				return false;
			}
			
			var done = new System.Threading.ManualResetEvent(false);
			System.Threading.ThreadPool.QueueUserWorkItem(InitializeCounters, done);
			// If the wait times out this returns false while the work item keeps running; it may
			// still set initialized later, and the counters become active from then on. The work
			// item still sets the event then, so it is closed only when the wait saw it set.
			if (done.WaitOne(waitTimeout))
			{
				done.Close();
			}
			return initialized;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// The disposing flag isn't consulted. Clearing initialized first makes Inactive true, so
		/// later updates return early instead of touching closed counters.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposed)
			{
				return;
			}
			initialized = false;
			disposed = true;
			foreach (var counter in counters.Values)
			{
				counter.Close();
			}
			counters.Clear();
		}

		#endregion

		#region static members
		/// <summary>
		/// Returns true even when the category didn't exist; false only when an exception was
		/// caught and logged.
		/// </summary>
		public static bool Delete(string categoryName)
		{
			try
			{
				if (PerformanceCounterCategory.Exists(categoryName))
				{
					PerformanceCounterCategory.Delete(categoryName);
				}
				return true;
			}
			catch (Exception ex)
			{
				log.Error(string.Format("Can't delete category {0}", categoryName), ex);
			}
			return false;
		}
		#endregion

		#region public methods
		/// <summary>
		/// An unknown name raises KeyNotFoundException inside the try, so it is logged like any
		/// other counter error.
		/// </summary>
		public void Decrement(string counterName)
		{
			if (Inactive)
			{
				return;
			}

			try
			{
				counters[counterName].Decrement();
			}
			catch (Exception ex)
			{
				HandleError(counterName, ex);
			}
		}

		public void Increment(string counterName)
		{
			if (Inactive)
			{
				return;
			}

			try
			{
				counters[counterName].Increment();
			}
			catch (Exception ex)
			{
				HandleError(counterName, ex);
			}
		}

		public void IncrementBy(string counterName, long value)
		{
			if (Inactive)
			{
				return;
			}

			try
			{
				counters[counterName].IncrementBy(value);
			}
			catch (Exception ex)
			{
				HandleError(counterName, ex);
			}
		}

		public void SetValue(string counterName, long value)
		{
			if (Inactive)
			{
				return;
			}

			try
			{
				counters[counterName].RawValue = value;
			}
			catch (Exception ex)
			{
				HandleError(counterName, ex);
			}
		}

		/// <summary>
		/// Returns -1 while inactive, the same as a counter really holding -1. This method has no
		/// handler, so an unknown name throws KeyNotFoundException to the caller.
		/// </summary>
		public long GetValue(string counterName)
		{
			if (Inactive)
			{
				return -1L;
			}
			return counters[counterName].RawValue;
		}
		#endregion

		#region measure of execution time tools
		/// <summary>
		/// When created disabled, no stopwatch exists: Stop returns 0 and Dispose does nothing.
		/// </summary>
		public sealed class AvgTimeMeasure : IDisposable
		{
			private readonly Action<long> invokeOnDispose;
			private Stopwatch watch;

			public AvgTimeMeasure(Action<long> invokeOnDispose, bool disabled)
			{
				if (invokeOnDispose == null)
				{
					throw new ArgumentNullException("invokeOnDispose");
				}
				this.invokeOnDispose = invokeOnDispose;
				if (!disabled)
				{
					watch = Stopwatch.StartNew();
				}
			}

			/// <summary>
			/// Can be called more than once; after the first call it keeps returning the same
			/// count. The count is in Stopwatch ticks, whose length depends on Stopwatch.Frequency.
			/// </summary>
			public long Stop()
			{
				if (watch == null)
				{
					return 0L;
				}
				if (watch.IsRunning)
				{
					watch.Stop();
				}
				return watch.ElapsedTicks;
			}

			#region IDisposable implementation

			public void Dispose()
			{
				if (watch == null)
				{
					return;
				}
				var latestMeasure = Stop();
				invokeOnDispose(latestMeasure);
				// Clearing the watch makes a second Dispose return early, so the callback runs at
				// most once.
				watch = null;
			}
			#endregion
		}

		/// <summary>
		/// Each measure adds its elapsed ticks to the timer counter and 1 to the base counter. For
		/// example, three calls taking 100, 200 and 300 ticks leave 600 and 3, an average of 200.
		/// Disabled is captured when the measure is created.
		/// </summary>
		public AvgTimeMeasure CreateTimeMeasure(string timerCounterName, string baseCounterName)
		{
			return CreateTimeMeasure(n =>
			                         	{
			                         		IncrementBy(timerCounterName, n);
			                         		Increment(baseCounterName);
			                         	}, Disabled);
		}

		public static AvgTimeMeasure CreateTimeMeasure(Action<long> invokeOnDispose, bool disabled)
		{
			return new AvgTimeMeasure(invokeOnDispose, disabled);
		}

		/// <summary>
		/// Returns null when the key or value is missing, the value isn't a string, it doesn't
		/// parse, or reading throws. For example, "True" gives true and "1" gives null.
		/// </summary>
		public static bool? IsDisabled(string tag)
		{
			const string REG_PATH_TO_DISABLE_PERFORMANCE_COUNTERS = @"Software\ValteMex\Orion\PerformanceCounters\";
			using (var key = Registry.LocalMachine.OpenSubKey(REG_PATH_TO_DISABLE_PERFORMANCE_COUNTERS))
			{
				if (key != null)
				{
					try
					{
						var value = key.GetValue(tag, null) as string;
						bool boolean;
						if (bool.TryParse(value, out boolean))
						{
							return boolean;
						}
					}
					catch (Exception)
					{
					}
				}
			}
			return null;
		}

		public static bool IsDisabled(string tag, bool defaultValue)
		{
			var value = IsDisabled(tag);
			if (value.HasValue)
			{
				return value.Value;
			}

			return defaultValue;
		}
		#endregion

		/// <summary>
		/// The check before the lock skips locking once initialized. The check inside the lock
		/// covers an earlier work item whose wait timed out and that is still running alongside a
		/// new one.
		/// </summary>
		private void InitializeCounters(object state)
		{
			try
			{
				if (initialized)
				{
					return;
				}

				lock (definitions)
				{
					if (initialized)
					{
						return;
					}
					

					// Instance-based exactly when an instance name was given. Registration errors
					// are only logged, so a missing counter surfaces below when it is opened.
					EnsurePerformanceCountersRegistered(categoryName, definitions, !string.IsNullOrEmpty(InstanceName));

					counters = new Dictionary<string, PerformanceCounter>();
					// GetPerformanceCounter throws rather than returning null on failure, so one
					// bad counter sends control to the catch and initialized stays false.
					foreach (var pc in CreateInstancePerformanceCounters(categoryName, definitions, instanceName, lifeTime))
					{
						counters.Add(pc.CounterName, pc);
					}
					ResetValues();
					// Set last, so Inactive stays true until the dictionary is complete and
					// zeroed.
					initialized = true;
				}
			}
			catch (Exception ex)
			{
				log.Error(string.Format("Initialization failed {0}/{1}", CategoryName, InstanceName), ex);
			}
			finally
			{
				// ReSharper disable PossibleNullReferenceException
				((System.Threading.EventWaitHandle)state).Set();
				// ReSharper restore PossibleNullReferenceException
			}
		}

		/// <summary>
		/// Each counter is reset separately, so one failure is logged and the rest are still
		/// zeroed.
		/// </summary>
		protected virtual void ResetValues()
		{
			foreach (var counter in counters)
			{
				try
				{
					counter.Value.RawValue = 0;
				}
				catch (Exception ex)
				{
					HandleError(counter.Key, ex);
				}
			}
		}

		private bool Inactive
		{
			get
			{
				return Disabled || !initialized;
			}
		}

		private void HandleError(string counterName, Exception ex)
		{
				log.Error(counterName, ex);
		}

		/// <summary>
		/// Reading RawValue makes the counter bind to its category, counter and instance, so a
		/// missing one fails here rather than on first update. An InvalidOperationException on that
		/// read clears counter first, so the outer handler skips RemoveInstance for that case.
		/// </summary>
		internal static PerformanceCounter GetPerformanceCounter(string category, string counterName, string instanceName,
																 PerformanceCounterInstanceLifetime instanceLifetime)
		{
			PerformanceCounter counter = null;
			try
			{
				counter = new PerformanceCounter
							  {
								  CategoryName = category,
								  CounterName = counterName,
								  ReadOnly = false
							  };

				if (!string.IsNullOrEmpty(instanceName))
				{
					counter.InstanceName = instanceName;
					counter.InstanceLifetime = instanceLifetime;
				}

				try
				{
					var readVal = counter.RawValue;
				}
				catch (InvalidOperationException onEx)
				{
					log.Warn("Error reading counter", onEx);
					counter = null;
					throw;
				}
			}
			catch (Exception ex)
			{
				log.Warn("Error creating counter", ex);

				if (counter != null && !counter.ReadOnly)
				{
					try
					{
						counter.RemoveInstance();
					}
					catch (Exception remEx)
					{
						log.Warn("RemoveInstance failed", remEx);
					}
				}
				counter = null;
				throw;
			}
			return counter;
		}

		internal static PerformanceCounter[] CreateInstancePerformanceCounters(string category,
																			   CounterCreationDataCollection counterDefs,
																			   string instanceName,
																			   PerformanceCounterInstanceLifetime lifeTime)
		{
			// Same length and order as the definitions.
			PerformanceCounter[] counters = new PerformanceCounter[counterDefs.Count];
			for (int i = 0; i < counterDefs.Count; i++)
			{
				PerformanceCounter counter = GetPerformanceCounter(category, counterDefs[i].CounterName, instanceName,
																   lifeTime);
				if (counter == null)
				{
					break;
				}
				counters[i] = counter;
			}
			return counters;
		}

		internal static void EnsurePerformanceCountersRegistered(string categoryName, CounterCreationDataCollection perfCounterDefs)
		{
			EnsurePerformanceCountersRegistered(categoryName, perfCounterDefs, false);
		}

		/// <summary>
		/// Matches the category by exact name. An existing category counts as current only if it
		/// has every defined counter and the matching type; counters beyond the definitions don't
		/// matter. Otherwise it is deleted and created again.
		/// </summary>
		internal static void EnsurePerformanceCountersRegistered(string categoryName, 
		                                                         CounterCreationDataCollection perfCounterDefs, 
		                                                         bool instanceBased)
		{
			try
			{
				bool createCategory = false;
				PerformanceCounterCategory category = null;

				foreach (var cat in PerformanceCounterCategory.GetCategories())
				{
					if (cat.CategoryName == categoryName)
					{
						category = cat;
						break;
					}
				}

				if (category != null)
				{
					foreach (CounterCreationData ccd in perfCounterDefs)
					{
						try
						{
							if (!PerformanceCounterCategory.CounterExists(ccd.CounterName, categoryName))
							{
								createCategory = true;
								break;
							}
						}
						catch (InvalidOperationException)
						{
							createCategory = true;
							break;
						}
					}
					if (category.CategoryType != (instanceBased ? PerformanceCounterCategoryType.MultiInstance : PerformanceCounterCategoryType.SingleInstance))
					{
						createCategory = true;
					}
					if (createCategory)
					{
						PerformanceCounterCategory.Delete(categoryName);
					}
				}
				else
				{
					createCategory = true;
				}

				if (!createCategory)
				{
					return;
				}

				log.Debug("Registering performance counters");
				// With no definitions, a mismatched category is deleted but not recreated.
				if (perfCounterDefs.Count > 0)
				{
					PerformanceCounterCategory.Create(categoryName, string.Empty, instanceBased? PerformanceCounterCategoryType.MultiInstance: PerformanceCounterCategoryType.SingleInstance, perfCounterDefs);
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Failed to ensure performance counters are registered. Performance counter may not be available. Error Message: \"{0}\"", ex.Message);
			}
		}
	}
}
