/*
 * Runs work on a background worker while a busy overlay covers the given grid, then passes the
 * result or the error back on the calling thread. Without a grid the work runs with no overlay.
 * Each call uses its own BackgroundProcess, since one suits a single run.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using UIUtility.DefaultIndicatorImpl;

namespace UIUtility
{
    public static class BackgroundThread
    {
        private static readonly IBusyIndicator busyIndicator = new DefaultBusyIndicator();

        public static BackgroundWorker Run(object values, Grid blockGrid, ProcessEventHandler processHandler, CompleteEventHandler completeHandler = null, ErrorEventHandler errorHandler = null, FrameworkElement busyElement = null)
        {
            BackgroundProcess process = new BackgroundProcess();
            if (blockGrid == null)
                return process.Run(values, processHandler, completeHandler, errorHandler);
            return process.Run(values, processHandler, completeHandler, errorHandler, blockGrid, busyElement ?? busyIndicator.GetContentIndicator());
        }

        public static BackgroundWorker Run(Action action, Grid blockGrid, ErrorEventHandler errorHandler = null, FrameworkElement busyElement = null)
        {
            BackgroundProcess process = new BackgroundProcess();
            if (blockGrid == null)
                return process.Run(action, errorHandler);
            return process.Run(action, errorHandler, blockGrid, busyElement ?? busyIndicator.GetContentIndicator());
        }
    }
}
