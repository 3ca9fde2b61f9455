/*
 * Keeps a process-wide stack of EventHandler delegates and invokes them in turn when the current
 * AppDomain unloads or the process exits. The static constructor creates the shared lock and the
 * single Instance, and the private constructor subscribes OnDomainUnload to both events.
 * RegisterHandler pushes handlers under the lock, and OnDomainUnload walks the stack under the
 * same lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Runtime.ConstrainedExecution;
using System.Security;

namespace EventStacks
{
    internal class ThreadSafeEventStack : Stack
    {
        private static object lockObject;

        internal static ThreadSafeEventStack Instance;

        [SecuritySafeCritical]
        internal void RegisterHandler(EventHandler handler)
        {
            bool lockTaken = false;
            // Marks the following try/finally as a constrained execution region, so the finally
            // that releases the lock is prepared in advance.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // With this overload, lockTaken becomes true only once the lock is held, so the
                // finally exits the monitor only if it was entered.
                Monitor.Enter(lockObject, ref lockTaken);
                // Prepares the handler now, so calling it later inside OnDomainUnload's
                // constrained region does not need to compile it at that point.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        /// <summary>
        /// Runs once per AppDomain before any member is used, so Instance and lockObject exist
        /// before any handler is registered.
        /// </summary>
        [SecurityCritical]
        static ThreadSafeEventStack()
        {
            lockObject = new object();
            Instance = new ThreadSafeEventStack();
        }

        [SecuritySafeCritical]
        private ThreadSafeEventStack()
            : base()
        {
            // One delegate serves both events, so whichever event fires runs every handler on the
            // stack.
            EventHandler cdt = new EventHandler(this.OnDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += cdt;
            AppDomain.CurrentDomain.ProcessExit += cdt;
        }

        [SecurityCritical, PrePrepareMethod]
        private void OnDomainUnload(object sender, EventArgs e)
        {
            IEnumerator enumerator1;
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(lockObject, ref lockTaken);
                enumerator1 = this.GetEnumerator();
                try
                {
                    // A Stack enumerates from top to bottom, so the most recently registered
                    // handler runs first. If a handler throws, the ones below it are skipped, but
                    // the outer finally still releases the lock.
                    while (enumerator1.MoveNext())
                    {
                        ((EventHandler)enumerator1.Current)(sender, e);
                    }
                }
                finally
                {
                    // Same as foreach: the enumerator is disposed only if it implements
                    // IDisposable.
                    IDisposable disposable1 = enumerator1 as IDisposable;
                    if (disposable1 != null)
                    {
                        disposable1.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }
    }
}
