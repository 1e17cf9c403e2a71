/*
 * Runs work on a BackgroundWorker thread while a loading indicator blocks the UI, then hands back
 * the result or the error once the work completes. Each static Run builds a new TaskThreadProcess,
 * which stores the delegates and display options in fields before Start reads them. Start picks
 * one of three modes: a LoadingWait overlay added to the given Grid, a modal LoadingWaitWindow
 * when no grid is given but showWindow is set, or no indicator at all. The completed handler
 * removes the indicator through the close delegate chosen in Start. It then either reports the
 * exception or passes the result to the complete callback.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Utility;
using WpfUtility.Controls;

namespace WpfUtility
{
    public class BackgroundThreadGridHelper
    {
        /// <summary>
        /// Runs on the worker thread with the values given to Run; its return value becomes the
        /// argument of the complete callback.
        /// </summary>
        public delegate object ProcessEventHandler(object values);

        public delegate void CompleteEventHandler(object result);

        /// <summary>
        /// A non-null blockGrid takes precedence, so showWindow and ownerWin only matter when
        /// blockGrid is null. If process throws, complete is not called.
        /// </summary>
        public static void Run(object values, ProcessEventHandler process, CompleteEventHandler complete, Grid blockGrid, bool showWindow = false, Window ownerWin = null, bool errorTopmost = false)
        {
            var bg = new TaskThreadProcess();
            bg.Run(process, blockGrid, values, complete, showWindow, ownerWin, errorTopmost);
        }

        public static void Run(System.Action action, Grid blockGrid, bool showWindow = false, bool errorTopmost = false)
        {
            var bg = new TaskThreadProcess();
            bg.Run(action, blockGrid, showWindow, errorTopmost);
        }

        internal class TaskThreadProcess
        {
            BackgroundWorker worker;

            CompleteEventHandler completeEvent;

            ProcessEventHandler processEvent;

            System.Action actionEvent;

            Grid blockGrid;

            LoadingWait loadingWait = null;

            LoadingWaitWindow loadingWaitWindow = null;

            /// <summary>
            /// Set by Start to the close method that matches the indicator shown; it stays null
            /// when no indicator is used, and the completed handler then skips closing.
            /// </summary>
            CloseLoadingEventHandler CloseLoadingEvent = null;

            bool isShowWindow = false;

            Window ownerWindow;

            bool isErrorTopmost;

            private delegate void CloseLoadingEventHandler();

            private void CloseLoadingGrid()
            {
                if (blockGrid != null && loadingWait != null && blockGrid.Children.Contains(loadingWait))
                {
                    blockGrid.Children.Remove(loadingWait);
                }
            }

            private void CloseLoadingWindow()
            {
                if (loadingWaitWindow != null)
                {
                    loadingWaitWindow.Close();
                }
            }

            public void Run(ProcessEventHandler process, Grid grid, object values = null, CompleteEventHandler complete = null, bool showWindow = false, Window ownerWin = null, bool errorTopmost = false)
            {
                isErrorTopmost = errorTopmost;
                completeEvent = complete;
                processEvent = process;
                blockGrid = grid;
                isShowWindow = showWindow;
                ownerWindow = ownerWin;
                Start(values);
            }

            public void Run(System.Action action, Grid grid = null, bool showWindow = false, bool errorTopmost = false)
            {
                isErrorTopmost = errorTopmost;
                actionEvent = action;
                blockGrid = grid;
                isShowWindow = showWindow;
                Start(null);
            }

            private void Start(object values)
            {
                worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);

                if (blockGrid != null)
                {
                    loadingWait = new LoadingWait();
                    // Spanning 10 rows and columns lets the overlay cover the grid's cells; WPF
                    // clamps a span to the grid's actual row and column count.
                    Grid.SetRowSpan(loadingWait, 10);
                    Grid.SetColumnSpan(loadingWait, 10);
                    CloseLoadingEvent = new CloseLoadingEventHandler(CloseLoadingGrid);
                    blockGrid.Children.Add(loadingWait);
                    worker.RunWorkerAsync(values);
                }
                else if (isShowWindow && blockGrid == null)
                {
                    loadingWaitWindow = new LoadingWaitWindow();
                    if (ownerWindow != null)
                    {
                        loadingWaitWindow.Owner = ownerWindow;
                    }
                    CloseLoadingEvent = new CloseLoadingEventHandler(CloseLoadingWindow);
                    // The worker starts before ShowDialog because ShowDialog blocks here until the
                    // completed handler closes the window, so in this mode Run returns only after
                    // the work has finished.
                    worker.RunWorkerAsync(values);
                    loadingWaitWindow.ShowDialog();
                }
                else
                {
                    worker.RunWorkerAsync(values);
                }
            }

            void Worker_DoWork(object sender, DoWorkEventArgs e)
            {
                if (processEvent != null)
                {
                    // An exception thrown by either delegate is caught by BackgroundWorker and
                    // arrives in e.Error of the completed handler.
                    e.Result = processEvent(e.Argument);
                }
                else if (actionEvent != null)
                {
                    actionEvent();
                }
            }

            void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // The indicator is removed first, so it disappears on failure as well as on
                // success.
                if (CloseLoadingEvent != null)
                {
                    CloseLoadingEvent();
                }
    
                if (e.Error != null)
                {
                    System.Exception error = e.Error;
                    // A MsgException is shown as an error notification with only its message; any
                    // other exception is shown with its stack trace and then logged.
                    if (error is Utility.MsgException)
                    {
                        WpfUtility.Controls.NotifyWindowHelper.Notify(error.Message, WpfUtility.Controls.NotifyTypes.Error, isErrorTopmost);
                    }
                    else
                    {
                        MessageBox.Show(string.Format("Message:{0}\r\nStackTrace:{1}", error.Message, error.StackTrace));
                        LogMgr.Instance.LogException(error);
                    }
                }
                else if (completeEvent != null)
                {
                    completeEvent(e.Result);
                }
            }
        }
    }
}
