/*
 * Shows a message box with text, an optional caption and an optional owner window, and returns a
 * nullable bool result.
 */
using System;
using System.Windows;

namespace UIUtility
{
    /// <summary>
    /// 현재 어플리케이션 공통으로 사용하도록 선언
    /// </summary>
    public interface IMessageBoxWrap
    {
        Nullable<bool> Show(string messageBoxText);
        Nullable<bool> Show(string messageBoxText, string caption);
        Nullable<bool> Show(Window owner, string messageBoxText);
        Nullable<bool> Show(Window owner, string messageBoxText, string caption);
    }
}
