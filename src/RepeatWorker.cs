/*
 * Runs a caller-supplied action over and over on a background thread and pauses SleepTime
 * milliseconds between runs. Start creates a fresh thread that runs ProcessThread. Stop clears the
 * continueLoop flag that the loop checks, and Dispose just calls Stop. Exceptions thrown by the
 * action are written through the optional LogHelper and the loop keeps going. isRunning makes a
 * second Start or Stop in a row return without effect, and isSleep tells Stop whether the thread
 * is in its pause.
 */
using System;
using System.Threading;

namespace TestLibrary
{
    public class RepeatWorker : IDisposable
    {
        #region Property

        protected ILogHelper logHelper;

        public ILogHelper LogHelper
        {
            get { return logHelper; }
            set { logHelper = value; }
        }

        protected Thread thread;

        public Thread Thread
        {
            get { return thread; }
        }

        /// <summary>
        /// Only the worker thread sets this, and only around its pause between runs; Stop reads it.
        /// </summary>
        protected bool isSleep;

        protected int sleepTime;

        public int SleepTime
        {
            get { return sleepTime; }

            set { sleepTime = value; }
        }

        protected Action<object> workAction;

        public Action<object> WorkAction
        {
            get { return workAction; }

            set { workAction = value; }
        }

        protected object workParameter;

        public object WorkParameter
        {
            get { return workParameter; }

            set { workParameter = value; }
        }

        protected bool isRunning;

        public bool IsRunning
        {
            get { return isRunning; }
        }

        /// <summary>
        /// This is the loop condition for ProcessThread; Stop clears it so the loop ends after the
        /// current run.
        /// </summary>
        protected bool continueLoop = true;

        #endregion Property

        #region Constructor

        /// <summary>
        /// sleepTime is passed to Thread.Sleep in milliseconds, so the default gives one second
        /// between runs.
        /// </summary>
        public RepeatWorker(Action<object> workAction, object workParameter, int sleepTime = 1000)
        {
            this.workAction = workAction;
            this.workParameter = workParameter;
            this.sleepTime = sleepTime;
        }

        #endregion Constructor

        #region Method

        public void Start()
        {
            try
            {
                // A second Start while the worker is running returns without creating another
                // thread.
                if (this.isRunning) return;
                this.isRunning = true;
                this.continueLoop = true;
                this.isSleep = false;

                if (this.thread != null)
                {
                    if (this.thread.IsAlive)
                    {
                        this.thread.Abort();
                    }
                    this.thread = null;
                }

                this.thread = new Thread(this.ProcessThread);
                // A background thread does not keep the process alive once the foreground threads
                // have ended.
                this.thread.IsBackground = true;
                this.thread.Start();
            }
            catch (Exception ex)
            {
                this.isRunning = false;
                logHelper?.WriteErrorLog(ex, "ERROR START FUNCTION");
                throw ex;
            }
        }

        public void Stop()
        {
            try
            {
                if (!this.isRunning) return;
                this.isRunning = false;

                this.continueLoop = false;
                // The half-second wait gives the loop a chance to see the cleared flag before the
                // thread state is checked. A thread still busy in the action is left to finish on
                // its own, and only a thread caught in its pause is ended.
                Thread.Sleep(500);
                if (this.thread != null)
                {
                    if (this.thread.IsAlive)
                    {
                        if (this.isSleep)
                        {
                            this.thread.Abort();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logHelper?.WriteErrorLog(ex, "ERROR STOP FUNCTION");
            }
        }

        public void Dispose()
        {
            this.Stop();
        }

        private void ProcessThread()
        {
            while (this.continueLoop)
            {
                try
                {
                    workAction?.Invoke(workParameter);
                }
                catch (Exception ex)
                {
                    logHelper?.WriteErrorLog(ex, "ERROR WHEN PROCESS THREAD");
                }

                // Checking the flag again after the action lets Stop end the loop without waiting
                // through one more pause.
                if (!this.continueLoop) break;
                this.isSleep = true;
                Thread.Sleep(this.sleepTime);
                this.isSleep = false;
            }
        }

        #endregion
    }
}
