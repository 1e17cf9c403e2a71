/*
 * Runs a delegate on a BackgroundWorker while a busy indicator blocks the UI, then removes the
 * indicator and reports the result or the error. Each Run overload stores its handlers and
 * optional indicator in fields and calls Start, which either adds an element to a grid or shows a
 * window modally. DoWork calls the process or action delegate on a worker thread.
 * RunWorkerCompleted, back on the starting thread, closes the indicator and calls the error or
 * complete handler. The fields persist and each overload sets only the ones it takes, so an
 * instance suits a single run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;


namespace UIUtility.DefaultIndicatorImpl
{
    internal class BackgroundProcess
    {
        delegate void CloseLoadingEventHandler();

        private BackgroundWorker worker;

        private CompleteEventHandler completeEvent;
        private ProcessEventHandler processEvent;
        private ErrorEventHandler errorEvent;
        private Action actionEvent;

        private Grid blockGrid;
        /// <summary>
        /// Chosen in Start: it either removes the grid element or closes the window, matching how
        /// the indicator was shown.
        /// </summary>
        private CloseLoadingEventHandler CloseLoadingEvent;
        private FrameworkElement busyFrameworkElement;
        private Window busyWindow;

        void CloseLoadingGrid()
        {
            if (blockGrid != null && busyFrameworkElement != null)
            {
                // The Contains check lets this run without effect when the element has already
                // been taken out of the grid.
                if (blockGrid.Children.Contains(busyFrameworkElement))
                {
                    blockGrid.Children.Remove(busyFrameworkElement);
                }
            }
        }

        void CloseLoadingWindow()
        {
            if (busyWindow != null)
            {
                // Closing the window ends the ShowDialog call in Start, which then returns the
                // worker.
                busyWindow.Close();
            }
        }

        public BackgroundWorker Run(object values, ProcessEventHandler processHandler, CompleteEventHandler completeHandler, ErrorEventHandler errorHandler, Grid blockGrid, FrameworkElement busyIndicator)
        {
            processEvent = processHandler;
            completeEvent = completeHandler;
            errorEvent = errorHandler;
            this.blockGrid = blockGrid;
            this.busyFrameworkElement = busyIndicator;

            return this.Start(values);
        }

        public BackgroundWorker Run(object values, ProcessEventHandler processHandler, CompleteEventHandler completeHandler, ErrorEventHandler errorHandler, Window busyIndicator)
        {
            processEvent = processHandler;
            completeEvent = completeHandler;
            errorEvent = errorHandler;
            this.busyWindow = busyIndicator;
            return this.Start(values);
        }

        public BackgroundWorker Run(object values, ProcessEventHandler processHandler, CompleteEventHandler completeHandler, ErrorEventHandler errorHandler)
        {
            processEvent = processHandler;
            completeEvent = completeHandler;
            errorEvent = errorHandler;

            return this.Start(values);
        }

        public BackgroundWorker Run(Action action, ErrorEventHandler errorHandler, Grid blockGrid, FrameworkElement busyIndicator)
        {
            actionEvent = action;
            errorEvent = errorHandler;
            this.blockGrid = blockGrid;
            this.busyFrameworkElement = busyIndicator;

            return this.Start(null);
        }

        public BackgroundWorker Run(Action action, ErrorEventHandler errorHandler, Window busyIndicator)
        {
            actionEvent = action;
            errorEvent = errorHandler;
            this.busyWindow = busyIndicator;
            return this.Start(null);
        }

        public BackgroundWorker Run(Action action, ErrorEventHandler errorHandler)
        {
            actionEvent = action;
            errorEvent = errorHandler;

            return this.Start(null);
        }

        BackgroundWorker Start(object values)
        {
            worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);            

            if (blockGrid != null)
            {
                // Spanning 10 rows and columns lets the indicator cover a grid with up to 10 of
                // each; a larger grid leaves its outer cells uncovered.
                Grid.SetRowSpan(busyFrameworkElement, 10);
                Grid.SetColumnSpan(busyFrameworkElement, 10);

                CloseLoadingEvent = CloseLoadingGrid;

                // The element is added before the work starts, so the grid is blocked from the
                // start.
                blockGrid.Children.Add(busyFrameworkElement);
                worker.RunWorkerAsync(values);
            }
            else if (blockGrid == null)
            {
                CloseLoadingEvent = CloseLoadingWindow;
                // The work starts before ShowDialog, which blocks until CloseLoadingWindow closes
                // the window. With no window, this branch only starts the work and returns.
                worker.RunWorkerAsync(values);

                if (busyWindow != null)
                {
                    busyWindow.ShowDialog();
                }
            }
            else
            {
                worker.RunWorkerAsync(values);
            }

            return worker;
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (processEvent != null)
            {
                // The process delegate wins when both delegates are set, and its return value
                // becomes the completion result. The worker catches any exception thrown here and
                // passes it on as e.Error.
                e.Result = processEvent(e.Argument);
            }
            else if (actionEvent != null)
            {
                actionEvent();
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (CloseLoadingEvent != null)
            {
                // The indicator is removed first so the handlers run with the UI unblocked.
                CloseLoadingEvent();
            }

            // 백그라운드 작업 Error
            if (e.Error != null)
            {
                if (errorEvent != null)
                {
                    errorEvent(e.Error);
                }
                // Returning here leaves e.Result unread, because reading it after a failed run
                // throws.
                return;
            }
            else if (completeEvent != null)
            {
                completeEvent(e.Result);
            }     
        }
    }
}
