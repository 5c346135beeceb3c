/*
 * Runs a list of actions while a small borderless, centered form shows a message. Run uses
 * synchronous mode: once the modal form is shown, a background thread marshals each action onto
 * the UI thread and then closes the form. RunAsync runs the actions on a background thread started
 * before the form appears, and may skip showing the form if the work finishes quickly. A
 * completion event and a lock let the worker and the form's Shown handler close the form in either
 * order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific;

namespace RalraTra.Unified_Core
{
    /// <summary>
    /// Simple entertainment while operator to wait for longer operations.
    /// </summary>
    public class OperatorEntertainment
    {
        /// <summary>
        /// Set once the async worker finishes every action; the Shown handler reads it to detect
        /// work that ended before the form existed.
        /// </summary>
        private readonly EventWaitHandle _workItemListCompleted = new EventWaitHandle(false, EventResetMode.ManualReset);

        private readonly List<Action> _workItems = new List<Action>();

    	/// <summary>
    	/// Only RunAsync sets this; it decides whether the actions run on a worker thread or on the
    	/// UI thread.
    	/// </summary>
    	private bool _asynchronous;

        public OperatorEntertainment(Action workItem)
        {
            _workItems.Add(workItem);
        }

        public OperatorEntertainment(IEnumerable<Action> workItems)
        {
            _workItems.AddRange(workItems);
        }

        public string Text { get; set; }

        public string Title { get; set; }

        public Icon Icon { get; set; }

        /// <summary>
        /// Used only in asynchronous mode: when true, the form is shown only if the actions take
        /// longer than 2000 ms.
        /// </summary>
        public bool AsyncDelayShow { get; set; }

        public void Run()
        {
			Thread thread = null;
			var form = CreateNotificationForm();
			try
			{
				if (_asynchronous)
				{
					thread = new Thread(() => ProcessWorkItemsAsync(form)) { IsBackground = true, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };
					thread.Start();
					// For example, with AsyncDelayShow true and work done in 500 ms, WaitOne
					// returns true and the dialog is never shown.
					if (!AsyncDelayShow || !_workItemListCompleted.WaitOne(2000))
					{
						form.Shown += FormShownAsync;
						form.ShowDialog();
					}
				}
				else
				{
					form.Shown += FormShown;
					form.ShowDialog();
				}
			}
			finally
			{
				// The form is disposed whether or not it was shown.
				if (null != form)
					form.Dispose();
			}
        }

        public void RunAsync()
        {
            _asynchronous = true;
            Run();
        }

        private void FormShown(object sender, EventArgs e)
        {
            var thread = new Thread(() => ProcessWorkItems((Form)sender)) { IsBackground = true, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };
            thread.Start();
        }

        private void FormShownAsync(object sender, EventArgs e)
        {
            // If the worker already finished, it could not close the form because the handle did
            // not exist yet, so the form is closed here.
            if (_workItemListCompleted.WaitOne(1))
            {
                // This lock pairs with the one in ProcessWorkItemsAsync, so the completion check
                // and the close run as one step.
                lock (_workItemListCompleted)
                {
                    if (((Form)sender).IsHandleCreated)
                    {
                        ((Form)sender).BeginInvoke(new Action(((Form)sender).Close));
                    }
                }
            }
        }

        private void ProcessWorkItems(Form form)
        {
            foreach (var workItem in _workItems)
            {
                //Forced to invoke refresh before the operation
            	form.Invoke(new Action(form.Refresh));
                Application.DoEvents();
                // Each action runs on the UI thread through Invoke; the refresh before it lets the
                // label paint first.
                form.Invoke(workItem);
            }
            form.Invoke(new Action(form.Close));
        }

        private void ProcessWorkItemsAsync(Form form)
        {
            foreach (var workItem in _workItems)
            {
                // These actions run on the background thread, so they must not touch controls
                // directly.
                workItem.Invoke();
            }

            _workItemListCompleted.Set();
            lock (_workItemListCompleted)
            {
                if (form.IsHandleCreated)
                {
                    form.BeginInvoke(new Action(form.Close));
                }
            }
        }

        private Form CreateNotificationForm()
        {
            // Title, Icon and Text are read here, so they must be set before Run.
            var form = new Form
                           {
                               FormBorderStyle = FormBorderStyle.None,
                               Width = 300,
                               Height = 50,
                               StartPosition = FormStartPosition.CenterScreen,
                               BackColor = DexisColors.DexisBackColor,
                               ShowInTaskbar = false,
                               Text = Title,
                               Icon = Icon
                           };
            form.Controls.Add(new Label
                                  {
                                      Text = Text,
                                      Dock = DockStyle.Fill,
                                      TextAlign = ContentAlignment.MiddleCenter,
                                      BorderStyle = BorderStyle.FixedSingle
                                  });
            return form;
        }
    }
}
