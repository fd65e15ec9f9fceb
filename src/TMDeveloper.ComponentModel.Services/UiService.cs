/*
 * Declares the UI services that components call to show dialogs, errors and messages and to run
 * work on the UI thread. IUIService inherits IWindowUIService, so an implementation must supply
 * both the Windows Forms dialog members and the WPF hosting members. Most show methods come in
 * overloads that add a message, caption, buttons or a timeout.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows;

using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>Service for showing dialogs and messages to the user</summary>
    public interface IUIService : IWindowUIService
    {
        IDictionary Styles { get; }
        IDictionary StandardValues { get; }
        System.Windows.Forms.IWin32Window GetDialogOwnerWindow();
        DialogResult ShowDialog(object requestor, Form form);
        DialogResult ShowDialog(object requestor, Form form, int timeout);
        DialogResult ShowError(object requestor, Exception ex);
        DialogResult ShowError(object requestor, Exception ex, string message);
        DialogResult ShowError(object requestor, Exception ex, string message, int timeout);
        DialogResult ShowError(object requestor, string message);
        void ShowMessage(object requestor, string message);
        void ShowMessage(object requestor, string message, string caption);
        void ShowMessage(object requestor, string message, string caption, int timeout);
        DialogResult ShowMessage(object requestor, string message, string caption, MessageBoxButtons buttons);
        /// <summary>
        /// Both System.Windows and System.Windows.Forms are imported, and each defines
        /// MessageBoxOptions, so the type is written fully qualified to avoid an ambiguous
        /// reference.
        /// </summary>
        DialogResult ShowMessage(object requestor, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, System.Windows.Forms.MessageBoxOptions options);
        DialogResult ShowMessage(object requestor, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, System.Windows.Forms.MessageBoxOptions options, int timeout);
        object Invoke(Delegate method, object[] args);
        object CreateDialog(object requestor, Type dialogType);
    }

    /// <summary>Service for running code on the UI thread and hosting WPF content in dialogs</summary>
    public interface IWindowUIService
    {
        void SendOnUIThread(object requestor, Action action);
        /// <summary>
        /// This overload returns the function's result, so it cannot return before the function has
        /// run on the UI thread. PostOnUIThread has no return value to wait for.
        /// </summary>
        T SendOnUIThread<T>(object requestor, Func<T> function);
        void PostOnUIThread(object requestor, Action action);
        /// <summary>
        /// FrameworkElement is a WPF type, so these members host WPF content even though the
        /// dialogs above use Windows Forms types.
        /// </summary>
        bool HostInModalDialog(object requestor, FrameworkElement uiElement, string title, bool resizeable);
        void CloseModelDialog(object requestor, FrameworkElement uiElement);
        void HostHtmlInModelDialog(object requestor, FrameworkElement uiElement, Uri uri, string title, bool resizeable);
        void PrintHtmlContentInDialog(object requestor, FrameworkElement uiElement);
        void UpdateHtmlContentInDialog(object requestor, Uri newUri, FrameworkElement uiElement);
    }
}
