// Stand-in for the test executive's user interface service (not available here): there is no operator,
// so each message is recorded for the host to read and every question is answered OK.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using Agilent.TMDeveloper.ComponentModel;

namespace Agilent.TMDeveloper.Host
{
    public class UIService : IUIService
    {
        public UIService()
        {
            Messages = new List<string>();
            Styles = new Hashtable();
            StandardValues = new Hashtable();
        }

        /// <summary>Every message shown, as "caption: message".</summary>
        public List<string> Messages { get; private set; }
        public IDictionary Styles { get; private set; }
        public IDictionary StandardValues { get; private set; }

        public void ShowMessage(object requestor, string message) { ShowMessage(requestor, message, string.Empty); }
        public void ShowMessage(object requestor, string message, string caption) { Messages.Add(caption + ": " + message); }
        public void ShowMessage(object requestor, string message, string caption, int timeout) { ShowMessage(requestor, message, caption); }
        public DialogResult ShowMessage(object requestor, string message, string caption, MessageBoxButtons buttons) { ShowMessage(requestor, message, caption); return DialogResult.OK; }
        public DialogResult ShowMessage(object requestor, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, System.Windows.Forms.MessageBoxOptions options) { return ShowMessage(requestor, message, caption, buttons); }
        public DialogResult ShowMessage(object requestor, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, System.Windows.Forms.MessageBoxOptions options, int timeout) { return ShowMessage(requestor, message, caption, buttons); }
        public DialogResult ShowError(object requestor, Exception ex) { return ShowError(requestor, ex.Message); }
        public DialogResult ShowError(object requestor, Exception ex, string message) { return ShowError(requestor, message); }
        public DialogResult ShowError(object requestor, Exception ex, string message, int timeout) { return ShowError(requestor, message); }
        public DialogResult ShowError(object requestor, string message) { ShowMessage(requestor, message, "Error"); return DialogResult.OK; }
        public DialogResult ShowDialog(object requestor, Form form) { return DialogResult.OK; }
        public DialogResult ShowDialog(object requestor, Form form, int timeout) { return DialogResult.OK; }
        public IWin32Window GetDialogOwnerWindow() { return null; }
        public object Invoke(Delegate method, object[] args) { return method.DynamicInvoke(args); }
        public object CreateDialog(object requestor, Type dialogType) { return Activator.CreateInstance(dialogType); }
        public void SendOnUIThread(object requestor, Action action) { action(); }
        public T SendOnUIThread<T>(object requestor, Func<T> function) { return function(); }
        public void PostOnUIThread(object requestor, Action action) { action(); }
        public bool HostInModalDialog(object requestor, FrameworkElement uiElement, string title, bool resizeable) { return true; }
        public void CloseModelDialog(object requestor, FrameworkElement uiElement) { }
        public void HostHtmlInModelDialog(object requestor, FrameworkElement uiElement, Uri uri, string title, bool resizeable) { }
        public void PrintHtmlContentInDialog(object requestor, FrameworkElement uiElement) { }
        public void UpdateHtmlContentInDialog(object requestor, Uri newUri, FrameworkElement uiElement) { }
    }
}
