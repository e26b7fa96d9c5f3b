// The phone's stand-in, platform part: what a Xamarin.Forms platform (Android or iOS) gives the
// shared code. A main thread that runs posted work one item at a time, timers, opening a URL
// (printed as "open <url>") and the system resources. Nothing is drawn.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlvoNix.Host
{
    /// <summary>
    /// The phone's main thread. Work posted to it runs in order; an exception that escapes is
    /// printed and the thread goes on. It is idle when nothing is queued, no timer is pending and
    /// no HTTP request is in flight.
    /// </summary>
    public class MainLoop : SynchronizationContext, IDisposable
    {
        static int requestsInFlight;
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int pending;

        static MainLoop()
        {
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                        {
                            Interlocked.Increment(ref requestsInFlight);
                        }
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                        {
                            Interlocked.Decrement(ref requestsInFlight);
                        }
                    }), name => name.StartsWith("System.Net.Http.HttpRequestOut"));
                }
            }));
        }

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        bool IsBusy => Volatile.Read(ref pending) > 0 || Volatile.Read(ref requestsInFlight) > 0;

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.GetType().Name + ": " + ex.Message);
                }
                finally
                {
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            if (!queue.IsAddingCompleted)
            {
                queue.Add((d, state));
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            Invoke(() => d(state));
        }

        /// <summary>
        /// Runs the function on the main thread and returns its result.
        /// </summary>
        public T Invoke<T>(Func<T> function)
        {
            if (IsMainThread)
            {
                return function();
            }
            var result = new TaskCompletionSource<T>();
            Post(_ =>
            {
                try
                {
                    result.SetResult(function());
                }
                catch (Exception ex)
                {
                    result.SetException(ex);
                }
            }, null);
            return result.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action)
        {
            Invoke(() => { action(); return true; });
        }

        /// <summary>
        /// Runs the callback on the main thread after the interval, again while it returns true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Interlocked.Increment(ref pending);
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                Post(__ =>
                {
                    Interlocked.Decrement(ref pending);
                    if (callback())
                    {
                        StartTimer(interval, callback);
                    }
                }, null);
            }, null, interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Waits until the loop has stayed idle for a moment, or the bound has passed.
        /// </summary>
        public bool WaitIdle(TimeSpan bound)
        {
            var watch = Stopwatch.StartNew();
            int quiet = 0;
            while (watch.Elapsed < bound)
            {
                quiet = IsBusy ? 0 : quiet + 1;
                if (quiet >= 3)
                {
                    return true;
                }
                Thread.Sleep(20);
            }
            return false;
        }

        public void Dispose()
        {
            queue.CompleteAdding();
        }

        class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;

            public Observer(Action<T> next)
            {
                this.next = next;
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnNext(T value)
            {
                next(value);
            }
        }
    }

    /// <summary>
    /// Device.PlatformServices for the shared code: the platform name, the main thread, timers and
    /// opening a URL, which is printed and kept in OpenedUrls.
    /// </summary>
    public class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;

        public PlatformServices(string runtimePlatform, MainLoop loop)
        {
            RuntimePlatform = runtimePlatform;
            this.loop = loop;
        }

        public List<string> OpenedUrls { get; } = new List<string>();

        public string RuntimePlatform { get; }

        public bool IsInvokeRequired => !loop.IsMainThread;

        /// <summary>
        /// Always Light in this stub, whereas Xamarin.Forms platforms report the device's current
        /// theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            loop.Post(_ => action(), null);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            loop.StartTimer(interval, callback);
        }

        public void OpenUriAction(Uri uri)
        {
            // The real platforms hand the URI to the system to open; this stub only records and
            // prints it.
            OpenedUrls.Add(uri.ToString());
            Console.WriteLine("open " + uri);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // Every name other than Large and Small gives 14, whereas the real platforms give
            // distinct sizes from their own font metrics.
            return size == NamedSize.Large ? 22 : size == NamedSize.Small ? 12 : 14;
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view measures 0 by 0 here, whereas the platforms measure the native control.
            return new SizeRequest(new Size(0, 0));
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            // The real platforms download the stream; this stub throws.
            throw new NotSupportedException("the phone stand-in loads no images");
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // The real platforms return the app's isolated storage; this stub throws.
            throw new NotSupportedException("the phone stand-in has no isolated storage");
        }

        public Ticker CreateTicker()
        {
            // The real platforms return a ticker that drives animations; this stub throws.
            throw new NotSupportedException("the phone stand-in runs no animations");
        }

        public void QuitApplication()
        {
            Console.WriteLine("quit");
        }
    }

    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
