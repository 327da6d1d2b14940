/*
 * Keeps a process-wide stack of EventHandler callbacks and runs them when the current AppDomain
 * unloads or the process exits. The static constructor builds the shared lock and the single
 * instance, and that instance's constructor subscribes to both events. AddHandler pushes onto the
 * inherited Stack and SingletonDomainUnload walks it, both under the same lock, so another thread
 * cannot push while the handlers run.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;
using System.Threading;

namespace CrtImplementationDetails
{
    internal class ModuleUninitializer : Stack
    {
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;
        
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // Monitor.Enter sets lockTaken only once the lock is actually held, so the finally
                // releases it only in that case.
                Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
                // Prepares the handler in advance so it can be called from the constrained region
                // of the unload callback.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(ModuleUninitializer.@lock);
            }
        }
        
        [SecurityCritical]
        static ModuleUninitializer()
        {
            ModuleUninitializer.@lock = new object();
            ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
        }
        
        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler subscriber = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += subscriber;
            AppDomain.CurrentDomain.ProcessExit += subscriber;
        }
        
        [SecurityCritical]
        [PrePrepareMethod]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // A Stack enumerates from the top, so handlers run newest first: after adding
                    // A then B, B runs before A. Handlers are never popped, so each raised event
                    // runs every one of them again.
                    while (enumerator.MoveNext())
                    {
                        EventHandler eventHandler = (EventHandler)enumerator.Current;
                        eventHandler(source, arguments);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(ModuleUninitializer.@lock);
            }
        }
    }
}
